/*
 * Spawns the saved main character at this object's position and rotation when the scene starts,
 * marked as the player's faction and at full health. It then gives the first head bone that has a
 * Rigidbody the Player tag.
 */
using UnityEngine;

public class PlayerSpawnPoint : MonoBehaviour
{
    private void Start()
    {
        Spawn(GameData.GetGameData().MainCharacter);
    }

    public void Spawn(DZ_RPG_Engine.HumanCharacter humanData)
    {
        humanData.FractionMask = (int) DZ_RPG_Engine.RPGConsts.FractionMasks.Player;
        humanData.Position = this.transform.position;
        humanData.Orientation = this.transform.rotation;

        humanData.CurrentHealth = humanData.MaxHealth;

        var obj = AdapterRPGtoTPC.SpawnerRPGObjects.Spawn(humanData);
        var allchilds = obj.ObjTransform.parent.GetComponentsInChildren<Transform>();
        foreach (var ch in allchilds)
        {
            if (ch.name == "mixamorig:Head" && ch.GetComponent<Rigidbody>() != null)
            {
                ch.gameObject.tag = "Player";
                break;
            }
        }
    }

    private void Update()
    {
    }
}
