/*
 * Runs a team match. For each team in the parameters, it places every member on this object's
 * child group for that team and gives the whole team one fraction number. Members of teams without
 * the player are counted as enemies. The kill handler lowers the enemy count for deaths outside
 * the player's fraction and raises the frag count for kills by the player; the player's death or
 * the enemy count reaching zero sets _isMatchComleteted. Update then waits _deleyConstFinish
 * seconds and calls Finish, which decides between a win, a loss and a revive dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using DZ_RPG_Engine;
using TPC_Controller.DZInteractiveObject;
using TPC_Controller;

namespace BattleGenerator
{
    public class CommandMathSpawnSystem : MonoBehaviour
    {
        /// <summary>
        /// Fraction number of the team being spawned; team k (counting from 0) gets k+1 and spawn
        /// group child k.
        /// </summary>
        private int _fractionIndex = 1;

        private Dictionary<Transform, HumanCharacter> _spawnedWariors = new Dictionary<Transform, HumanCharacter>();
        /// <summary>
        /// Set when the match should end; Update turns it into a delayed Finish call, and the
        /// revive callback can clear it.
        /// </summary>
        private bool _isMatchComleteted;
        private int _playerFraction = 1;
        /// <summary>
        /// Countdown in seconds before Finish; it is held at _deleyConstFinish while the match is
        /// running.
        /// </summary>
        private float _delayBeforeFinish = 1f;
        private const float _deleyConstFinish = 1f;
        
        public GameObject ReviveDialogPrefab;

        void Start()
        {
            if (StaticBattleGenerator.CurrentBattleParams.Type == BattleStartParamsType.CommandMatch)
            {
                StaticBattleGenerator.CurrentFragsCount = 0;
                StaticBattleGenerator.CurrentEnemiesCount = 0;
                var currentBattle = StaticBattleGenerator.CurrentBattleParams as BattleSPCommandMatchParams;
                StaticBattleGenerator.CurrentEnemiesCount = 0;
                foreach (var frac in currentBattle.Wariors)
                {
                    int index_in_command = 0;
                    // Counts team members until the player is found, then becomes -1 and stays
                    // there, so only teams without the player add to the enemy count. E.g. a
                    // 3-member enemy team ends at 3, and the player's team ends at -1.
                    int fraction_friend = 0;
                    foreach (var hum in frac)
                    {

                        if (fraction_friend >= 0) fraction_friend++;
                        if (hum.ControlledByPlayer)
                        {
                            fraction_friend = -1;
                            _playerFraction = _fractionIndex;
                        }
                        int fracIndex = 0;
                        fracIndex = _fractionIndex - 1;
                        // Extra teams share the last spawn group, and extra members share that
                        // group's last point.
                        if (fracIndex >= this.transform.childCount)
                        {
                            fracIndex = this.transform.childCount - 1;
                        }
                        if (index_in_command >= this.transform.GetChild(fracIndex).childCount)
                        {
                            index_in_command = this.transform.GetChild(fracIndex).childCount - 1;
                        }
                        SpawnCharacterInRandomPoint(hum, this.transform.GetChild(fracIndex).GetChild(index_in_command), _fractionIndex);
                        index_in_command++;

                    }
                    if (fraction_friend > 0)
                    {
                        StaticBattleGenerator.CurrentEnemiesCount += fraction_friend;
                    }
                    _fractionIndex++;
                }
                AdapterRPGtoTPC.HumanAdapter.OnKillingHum += OnHumKilling;
            }
        }

        private void OnDestroy()
        {
            AdapterRPGtoTPC.HumanAdapter.OnKillingHum -= OnHumKilling;
        }

        private void OnHumKilling(HumanCharacter source, HumanCharacter hum)
        {

            var chrSpitRoot = AdapterRPGtoTPC.RPGGOTransformsManager.GetTransform(hum);
            if (chrSpitRoot == null)
            {
                return;
            }
            _spawnedWariors.Remove(chrSpitRoot);

            // The player's death only flags the end; whether it becomes a loss or a revive is
            // decided in Finish after the delay.
            if (hum.ControlledByPlayer && !_isMatchComleteted)
            {
                _isMatchComleteted = true;
                return;
            }

            if (source.ControlledByPlayer)
            {
                StaticBattleGenerator.CurrentFragsCount++;
            }

            // The player's teammates share _playerFraction, so their deaths leave the enemy count
            // unchanged.
            if (hum.FractionMask != _playerFraction)
            {
                StaticBattleGenerator.CurrentEnemiesCount--;
            }
            if (StaticBattleGenerator.CurrentEnemiesCount <= 0 && !_isMatchComleteted)
            {
                _isMatchComleteted = true;
            };
        }

        private void Update()
        {
            if (_isMatchComleteted)
            {
                // The > 0 guard makes Finish run once per countdown: afterwards the delay stays at
                // or below zero until the match is marked running again, which resets it.
                if (_delayBeforeFinish > 0)
                {
                    _delayBeforeFinish -= Time.deltaTime;
                    if (_delayBeforeFinish <= 0)
                    {
                        Finish();
                    }
                }
            }
            else
            {
                _delayBeforeFinish = _deleyConstFinish;
            }
        }

        private void Finish()
        {
            // Reads the player's character back from its scene transform to check whether it is
            // alive at finish time.
            var hum = AdapterRPGtoTPC.RPGGOTransformsManager.GetRPGGO(TPCStaticActionListner.TPCHuman.ObjTransform) as HumanCharacter;

            if (hum.CurrentHealth <= 0)
            {
                // With positive game progress a dead player gets a revive dialog instead of a
                // loss; the flag stays set and the countdown stays spent, so nothing more happens
                // until OnRevived runs.
                if (StaticBattleGenerator.CurrentBattleParams.ResultHandler.GameProgress>0) {
                    var reviveDialogContainer = Instantiate(ReviveDialogPrefab);
  
                    var reviveDialog = reviveDialogContainer.GetComponentInChildren<ReviveCharacterDialog>();
                    reviveDialog.OnRevived = () =>
                    {
                        // Clearing the flag makes Update reset the delay. If all enemies are
                        // already gone, the flag is set again with a fresh delay, and Finish runs
                        // again about a second later.
                        _isMatchComleteted = false;
                        if (StaticBattleGenerator.CurrentEnemiesCount<=0)
                        {
                            _isMatchComleteted = true;
                            _delayBeforeFinish = _deleyConstFinish;
                        }
                    };
                }
                else
                {
                    StaticBattleGenerator.Finish(new BattleResult(StaticBattleGenerator.CurrentBattleParams, false, StaticBattleGenerator.CurrentFragsCount));
                }
                
            }
            else
            {
                // Reaching Finish with the player alive means the enemy count hit zero, so the
                // battle ends as a win.
                StaticBattleGenerator.Finish(new BattleResult(StaticBattleGenerator.CurrentBattleParams, true, StaticBattleGenerator.CurrentFragsCount));
            }

        }

        /// <summary>
        /// Places the character on the given point with full health and endurance under the team's
        /// fraction, then spawns it and records its transform.
        /// </summary>
        private void SpawnCharacterInRandomPoint(HumanCharacter humChar, Transform spawnPoint, int fraction)
        {
            Transform _point = spawnPoint;

            humChar.FractionMask = fraction;

            humChar.Position = _point.position;
            humChar.Orientation = _point.rotation;
            humChar.CurrentHealth = humChar.MaxHealth;
            humChar.CurrentEndurence = humChar.MaxEndurence;

            var result = AdapterRPGtoTPC.SpawnerRPGObjects.Spawn(humChar);
            _spawnedWariors.Add(result.ObjTransform, humChar);
        }
    }
}
