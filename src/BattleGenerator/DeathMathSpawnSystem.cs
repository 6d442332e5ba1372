/*
 * Runs a free-for-all match in which warriors join over time. The first warrior spawns at once,
 * and then TrySpawn runs every second and adds the next warrior with a chance that shrinks as more
 * warriors are alive. Each warrior goes to a random child point of this object at least 10 units
 * from every live warrior and gets its own fraction. When the player dies, a revive dialog opens
 * if there is game progress; otherwise the match ends in a loss. The last survivor, once all
 * warriors have joined, ends the match in a win. With zero progress, both outcomes adjust glory
 * through DMSettings and PlayerDataManager before saving.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using DZ_RPG_Engine;
using TPC_Controller.DZInteractiveObject;
using TPC_Controller;
using Game.Framework.Systems;

namespace BattleGenerator
{
    public class DeathMathSpawnSystem : MonoBehaviour
    {
        private int _fractionIndex = 1;

        /// <summary>
        /// Live warriors keyed by scene transform; the entry count drives both the spawn chance and
        /// the win test, and the keys' current positions drive the spacing check.
        /// </summary>
        private Dictionary<Transform,HumanCharacter> _spawnedWariors = new Dictionary<Transform, HumanCharacter>();
        /// <summary>
        /// Index of the next warrior to spawn; it only advances when a spawn succeeds.
        /// </summary>
        private int _warriorIndex;

        private const float _spawnMinimumDistance = 10f;
        public GameObject ReviveDialogPrefab;

        void Start()
        {
            if (StaticBattleGenerator.CurrentBattleParams.Type == BattleStartParamsType.DeathMatch)
            {
               
                SpawnCharacterInRandomPoint((StaticBattleGenerator.CurrentBattleParams as BattleSPDeathMatch).Warriors[0]);
                StaticBattleGenerator.CurrentFragsCount  = 0;
                StaticBattleGenerator.CurrentEnemiesCount = (StaticBattleGenerator.CurrentBattleParams as BattleSPDeathMatch).Warriors.Length-1;
                // The first TrySpawn call comes after 2 seconds and then repeats every second;
                // TrySpawn stops spawning by itself once every warrior is placed.
                InvokeRepeating("TrySpawn", 2, 1f);
                AdapterRPGtoTPC.HumanAdapter.OnKillingHum += OnHumKilling;
            }
        }

        void OnDestroy()
        {
            AdapterRPGtoTPC.HumanAdapter.OnKillingHum -= OnHumKilling;
        }

        private void ShowReviveDialog()
        {
            var reviveDialogContainer = Instantiate(ReviveDialogPrefab);

        }

        private void OnHumKilling(HumanCharacter source, HumanCharacter hum)
        {
            Transform chrSpitRoot;            

            chrSpitRoot = AdapterRPGtoTPC.RPGGOTransformsManager.GetTransform(hum);
            if (chrSpitRoot == null)
            {
                return;
            }

            if (hum.ControlledByPlayer)
            {
                if (StaticBattleGenerator.CurrentBattleParams.ResultHandler.GameProgress > 0)
                {
                    // Delayed by a second; on this path the match neither ends nor saves.
                    Invoke("ShowReviveDialog", 1f);
                }
                else
                {
                    // Unload runs before any glory or gold change, and Save runs only after
                    // Finish.
                    GameData.Unload();
                    if (StaticBattleGenerator.CurrentBattleParams.ResultHandler.GameProgress == 0)
                    {
                        DMSettings.OnFail();
                        // The penalty can push points below zero, so they are clamped to 0 right
                        // after.
                        PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint -= DMSettings.CurrentGloryPenalty;

                        if (PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint < 0)
                        {
                            PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint = 0;
                        }
                        if(GameData.GetGameData().CurrentGold<0)
                            GameData.GetGameData().CurrentGold=0;
                    }
                    StaticBattleGenerator.Finish(new BattleResult(StaticBattleGenerator.CurrentBattleParams, false, StaticBattleGenerator.CurrentFragsCount));
                    GameData.GetGameData().Save();
                }
                return;
            }

            _spawnedWariors.Remove(chrSpitRoot);
            StaticBattleGenerator.CurrentEnemiesCount--;

            if (source.ControlledByPlayer)
            {
                StaticBattleGenerator.CurrentFragsCount++;
            }

            // Win test: one live warrior and every warrior already spawned, so no more can join.
            if (_spawnedWariors.Count == 1 && 
                StaticBattleGenerator.CurrentBattleParams is BattleSPDeathMatch &&
                _warriorIndex >= (StaticBattleGenerator.CurrentBattleParams as BattleSPDeathMatch).Warriors.Length
                )
            {
                GameData.Unload();
                if (StaticBattleGenerator.CurrentBattleParams.ResultHandler.GameProgress == 0)
                {
                    //  Add glory
                    DMSettings.OnVictory();
                    // Adds the reward plus one point per player kill, e.g. a reward of 10 with 4
                    // frags adds 14.
                    PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint += DMSettings.CurrentGloryReward + StaticBattleGenerator.CurrentFragsCount;
                    if (GameData.GetGameData().CurrentGold < 0)
                        GameData.GetGameData().CurrentGold = 0;
                }                    
                StaticBattleGenerator.Finish(new BattleResult(StaticBattleGenerator.CurrentBattleParams, true, StaticBattleGenerator.CurrentFragsCount));
                GameData.GetGameData().Save();
            }
        }

        private void TrySpawn()
        {
            if (StaticBattleGenerator.CurrentBattleParams is BattleSPDeathMatch == false)
            {
                return;
            }
            if (((BattleSPDeathMatch)StaticBattleGenerator.CurrentBattleParams).Warriors.Length <= _warriorIndex)
            {
                return;
            }

            // With n live warriors the chance is (1 - (n-1)/3) cubed. n=1 gives 1, n=2 gives 8/27
            // (about 0.30) and n=3 gives 1/27 (about 0.04). n=4 gives 0, which passes only when
            // Random.Range returns exactly 0, and n>=5 gives a negative value that never passes.
            var tryResurectionChance = 1- (_spawnedWariors.Count - 1) / 3f;
            // Multiplies the value by its own square, which cubes it.
            tryResurectionChance *= tryResurectionChance*tryResurectionChance;
            if(Random.Range(0f,1f) <= tryResurectionChance)
            {
                SpawnCharacterInRandomPoint(((BattleSPDeathMatch)StaticBattleGenerator.CurrentBattleParams).Warriors[_warriorIndex]);
            }
        }

        private void SpawnCharacterInRandomPoint(HumanCharacter humChar)
        {
            Transform _point;
            int iterCount = 0;
            // Tests up to 11 random children, with repeats possible. The 12th pick returns before
            // it is checked, which leaves the warrior unspawned and _warriorIndex unchanged, so
            // the next TrySpawn tries the same warrior again.
            do
            {
                _point = this.transform.GetChild(Random.Range(0, this.transform.childCount));
                if (iterCount++ > 10)
                {
                    return;
                }
            }
            while (IsAcceptableSpawnPoint(_point) == false);


            // Fractions go only to warriors that actually spawn, starting at 1.
            humChar.FractionMask = _fractionIndex;
            _fractionIndex++;

            humChar.Position = _point.position;
            humChar.Orientation = _point.rotation;
            humChar.CurrentHealth = humChar.MaxHealth;
            humChar.CurrentEndurence = humChar.MaxEndurence;

            var result = AdapterRPGtoTPC.SpawnerRPGObjects.Spawn(humChar);
            _spawnedWariors.Add(result.ObjTransform, humChar);
            _warriorIndex++;
        }

        /// <summary>
        /// Rejects a point if any live warrior stands closer than _spawnMinimumDistance; with no
        /// warriors every point passes.
        /// </summary>
        private bool IsAcceptableSpawnPoint(Transform spawnPoint)
        {
            foreach (var item in _spawnedWariors)
            {
                if(Vector3.Distance(item.Key.position, spawnPoint.position) < _spawnMinimumDistance)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
