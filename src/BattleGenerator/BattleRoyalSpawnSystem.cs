/*
 * Sets up a battle-royal round when the current battle parameters are of that type. It resets the
 * frag and enemy counters, spawns weapons at every weapon point and then places every warrior on
 * its own spawn point, and listens for kills. Each spawned warrior's transform is kept in
 * _spawnedWariors, and the kill handler shrinks it. The round ends as a loss when the player dies,
 * or as a win once all warriors have been spawned and one entry is left. The spawn loop and the
 * win test both read _warriorIndex, which SpawnCharacter advances once per warrior.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using DZ_RPG_Engine;
using TPC_Controller.DZInteractiveObject;

namespace BattleGenerator
{
    public class BattleRoyalSpawnSystem : MonoBehaviour
    {
        [SerializeField]
        private Transform spawnPoints;
        [SerializeField]
        private Transform weaponSpawnPoints;
        [SerializeField]
        private NickNameOverHead nickPrefab;
        private int _fractionIndex = 1;

        /// <summary>
        /// Spawned warriors keyed by their scene transform, which is what the kill handler gets
        /// back from GetTransform; Add throws if a transform repeats.
        /// </summary>
        private Dictionary<Transform,HumanCharacter> _spawnedWariors = new Dictionary<Transform, HumanCharacter>();
        /// <summary>
        /// Counts the warriors spawned so far and is also the index of the next warrior to spawn.
        /// </summary>
        private int _warriorIndex;

        private const float _spawnMinimumDistance = 10f;
        private int randomAddition;

        void Start()
        {
            if (StaticBattleGenerator.CurrentBattleParams.Type == BattleStartParamsType.BattleRoyal)
            {
                StaticBattleGenerator.CurrentFragsCount  = 0;
                // Every warrior except one counts as an enemy, e.g. 8 warriors give 7.
                StaticBattleGenerator.CurrentEnemiesCount = (StaticBattleGenerator.CurrentBattleParams as BattleSPDeathMatch).Warriors.Length-1;
                SpawnAll();
                AdapterRPGtoTPC.HumanAdapter.OnKillingHum += OnHumKilling;
            }
        }

        void OnDestroy()
        {
            // Removing a handler that was never added does nothing for a C# event, so this is
            // harmless when Start skipped the subscription.
            AdapterRPGtoTPC.HumanAdapter.OnKillingHum -= OnHumKilling;
        }

        private void SpawnAll()
        {
            SpawnWeapon();
            SpawnCharacters();
        }

        private void SpawnCharacters()
        {
            var spawnLength = ((BattleSPDeathMatch)StaticBattleGenerator.CurrentBattleParams).Warriors.Length;
            // Random shift in [0, spawnLength) that rotates which warrior gets which point: with 4
            // warriors and a shift of 3, warriors 0 to 3 get points 3, 0, 1, 2, so each point is
            // used once. spawnPoints needs at least that many children.
            randomAddition = Random.Range(0, spawnLength);
            for (int i = 0; i < ((BattleSPDeathMatch)StaticBattleGenerator.CurrentBattleParams).Warriors.Length; i++)
            {
                // The loop counter only counts iterations; the warrior comes from _warriorIndex,
                // which SpawnCharacter increments, so warriors are taken in order from index 0.
                SpawnCharacter(((BattleSPDeathMatch)StaticBattleGenerator.CurrentBattleParams).Warriors[_warriorIndex], (_warriorIndex+randomAddition)% spawnLength);
            }
        }

        private void SpawnCharacter(HumanCharacter humChar, int index)
        {
            var spawnPoint = spawnPoints.GetChild(index);
            // Each warrior gets its own fraction number starting at 1, so no two spawned warriors
            // share a fraction.
            humChar.FractionMask = _fractionIndex;
            _fractionIndex++;
            humChar.Position = spawnPoint.position;
            humChar.Orientation = spawnPoint.rotation;
            humChar.CurrentHealth = humChar.MaxHealth;
            humChar.CurrentEndurence = humChar.MaxEndurence;
            // The seven additions below sum to 0x7F (127), which sets the low seven bits.
            humChar.AILevelMask = 0;
            humChar.AILevelMask += 0x1;
            humChar.AILevelMask += 0x2;
            humChar.AILevelMask += 0x4;
            humChar.AILevelMask += 0x8;
            humChar.AILevelMask += 0x10;
            humChar.AILevelMask += 0x20;
            humChar.AILevelMask += 0x40;

            var result = AdapterRPGtoTPC.SpawnerRPGObjects.Spawn(humChar);
            // Only non-player warriors get a nickname label, which then follows the character by
            // itself.
            if (!humChar.ControlledByPlayer)
            {
                var nick = Instantiate(nickPrefab);
                nick.Init(humChar);
            }

            _spawnedWariors.Add(result.ObjTransform, humChar);
            _warriorIndex++;
        }

        private void SpawnWeapon()
        {
            foreach (var item in weaponSpawnPoints.GetComponentsInChildren<WeaponSpawnPoint>())
            {
                item.Spawn();
            }
        }

        private bool IsAcceptableSpawnPoint(Transform spawnPoint)
        {
            foreach (var item in _spawnedWariors)
            {
                if (Vector3.Distance(item.Key.position, spawnPoint.position) < _spawnMinimumDistance)
                {
                    return false;
                }
            }
            return true;
        }

        private void OnHumKilling(HumanCharacter source, HumanCharacter hum)
        {            
            // Victims with no known transform are ignored before any counter changes.
            var chrSpitRoot = AdapterRPGtoTPC.RPGGOTransformsManager.GetTransform(hum);
            if (chrSpitRoot == null)
            {
                return;
            }

            if (hum.ControlledByPlayer)
            {
                // The player's death ends the round as a loss that keeps the frags earned so far.
                StaticBattleGenerator.Finish(new BattleRoyaleResult(StaticBattleGenerator.CurrentBattleParams, false, StaticBattleGenerator.CurrentFragsCount));
                return;
            }

            _spawnedWariors.Remove(chrSpitRoot);
            StaticBattleGenerator.CurrentEnemiesCount--;

            if (source.ControlledByPlayer)
            {
                StaticBattleGenerator.CurrentFragsCount++;
            }

            // A win needs one remaining warrior and every warrior in the parameters already
            // spawned; the type check runs first, so the cast below is only reached for
            // battle-royal parameters.
            if (_spawnedWariors.Count == 1 &&
                StaticBattleGenerator.CurrentBattleParams.Type == BattleStartParamsType.BattleRoyal &&
                _warriorIndex >= (StaticBattleGenerator.CurrentBattleParams as BattleSPDeathMatch).Warriors.Length
                )
            {
                StaticBattleGenerator.Finish(new BattleRoyaleResult(StaticBattleGenerator.CurrentBattleParams, true, StaticBattleGenerator.CurrentFragsCount));                
            }
        }        

    }
}
