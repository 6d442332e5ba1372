/*
 * Spawns one random weapon of the configured type at this point's position and rotation, then
 * makes it physical and collidable.
 */
using DZ_RPG_Engine;
using UnityEngine;

public class WeaponSpawnPoint : MonoBehaviour
{
    [SerializeField]
    private WeaponType _type;
    [SerializeField]
    private int _numMin;
    [SerializeField]
    private int _numMax;

    public void Spawn()
    {
        var max = RPGObjectsAsset.Instance.GetWeaponsCount(_type);
        // Nothing spawns when the type has no weapons or _numMin is past the last index.
        if (max <= 0 || max <= _numMin)
        {
            return;
        }
        // Clamps the range to valid indices and stores it back in the field. E.g. with 5 weapons,
        // _numMin 2 and _numMax 8, _numMax becomes 4 and indices 2 to 4 can be picked; the +1
        // below is needed because Random.Range with ints excludes its upper bound.
        if (max <= _numMax)
        {
            _numMax = max - 1;
        }
        if (_numMax < _numMin)
        {
            _numMax = _numMin;
        }

        var rpgObj = RPGObjectsAsset.Instance.GetWeapon(Random.Range(_numMin, _numMax + 1), _type);
        rpgObj.Position = transform.position;
        rpgObj.Orientation = transform.rotation;

        var result = AdapterRPGtoTPC.SpawnerRPGObjects.Spawn(rpgObj);

        var rigidBody = result.ObjTransform.GetComponentInChildren<Rigidbody>();        
        if (rigidBody != null)
        {
            rigidBody.isKinematic = false;
        }
        var collider = result.ObjTransform.GetComponentInChildren<Collider>();
        if(collider != null)
        {
            collider.enabled = true;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // Draws a one-unit yellow line along the point's forward direction so its orientation
        // shows in the editor.
        Gizmos.DrawLine(transform.position, transform.position + transform.forward);
    }
}
