/*
 * Spawns a child copy of _prefub at this object's position and rotation on each enable, and
 * destroys that copy on disable.
 */
using UnityEngine;

public class LoadRectPrefubAtPoint : UnityEngine.MonoBehaviour
{

    [SerializeField]
    RectTransform _prefub;
    Transform _inst;

    private void OnEnable()
    {
        _inst =Instantiate(_prefub, transform.position, transform.rotation, transform);
    }

    private void OnDisable()
    {
        Destroy(_inst.gameObject);
    }
}
