/*
 * Sets up a tutorial fight when the scene starts. It initializes the TutorialController, spawns a
 * player and an opponent whose equipment depends on the controller's FightIndex, and then starts
 * the tutorial. Spawning happens before StartTutorial so the first step can find both fighters.
 * Each opponent has its AICharacterAdapter disabled and a TutorialAi added, which steps reach
 * through TutorialStep's opponentAi. When the tutorial ends, the battle is finished through
 * StaticBattleGenerator.
 */
using AdapterRPGtoTPC;
using BattleGenerator;
using DZ_RPG_Engine;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using PeldaTia.Framework.Data.Properties;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using TPC_Controller.UI;
using TPC_Controller.UnitaryOperation;
using UnityEngine;
using Weapon = DZ_RPG_Engine.Weapon;

namespace NorvoLor
{
    public class TutorialSpawnSystem : MonoBehaviour
    {
        [SerializeField] private Transform _playerSpawnPoint;
        [SerializeField] private Transform _enemieSpawnPoint;
        private TutorialController controller;
        private HumanCharacter opponent;

        private float endOffset = 1f;

        /// <summary>
        /// Runs only for tutorial battles or when no battle parameters exist. If InitTutorial finds
        /// no profile, nothing is spawned and no tutorial starts.
        /// </summary>
        void Start()
        {
            if (StaticBattleGenerator.CurrentBattleParams is BattleTutorial || StaticBattleGenerator.CurrentBattleParams == null)
            {
                controller = FindObjectOfType<TutorialController>();
                controller.InitTutorial();
                if (controller.TutorialProfile == null)
                {
                    return;
                }
                controller.TutorialEnded += OnTutorialEnded;
                SpawnPlayer();
                SpawnEnemy();
                controller.StartTutorial();
            }
        }

        /// <summary>
        /// Detaches the handler, then reports the result with a BattleTutorial whose customId of -1
        /// does not pass InitTutorial's non-negative check.
        /// </summary>
        private void OnTutorialEnded(TutorialProfile profile)
        {
            controller.TutorialEnded -= OnTutorialEnded;
            StaticBattleGenerator.Finish(new BattleResult(new BattleTutorial(-1), true, 1));
        }

        /// <summary>
        /// FightIndex 0 gets the first-fight loadout. Every other value, including -1, gets the
        /// second-fight loadout with a shield.
        /// </summary>
        void SpawnPlayer()
        {
            switch (controller.FightIndex)
            {
                case 0:
                    SpawnPlayerFirstFight();
                    break;
                default:
                    SpawnPlayerSecondFight();
                    break;
            }
        }
        
        private void SpawnPlayerFirstFight()
        {
            var player = new HumanCharacter(_playerSpawnPoint.position, _playerSpawnPoint.rotation);
            RPGGameObject weapon = null;
            // Keeps the last one-handed sword in purchase order. The weapon stays null if the
            // player owns none.
            foreach (var item in GameData.GetGameData().GetPurchasedItems())
            {
                if (item is Weapon && (item as Weapon).Weapon_Type == WeaponType.OneHandSword)
                {
                    weapon = item;
                }
            }

            player.ClosedOnHuman.TryCarryObject(CarringType.RightHand, weapon);
            player.ControlledByPlayer = true;
            player.FractionMask = (int) FractionMask.Player;
            // Only the first fight sets the player's MaxEndurence, to 5.
            player.MaxEndurence = 5f;

            SpawnerRPGObjects.Spawn(player);
        }
        
        private void SpawnPlayerSecondFight()
        {
            var player = new HumanCharacter(_playerSpawnPoint.position, _playerSpawnPoint.rotation);
            RPGGameObject weapon = null;
            foreach (var item in GameData.GetGameData().GetPurchasedItems())
            {
                if (item is Weapon && (item as Weapon).Weapon_Type == WeaponType.OneHandSword)
                {
                    weapon = item;
                }
            }

            player.ClosedOnHuman.TryCarryObject(CarringType.RightHand, weapon);
            player.ClosedOnHuman.TryCarryObject(CarringType.Shield, RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.Shield));
            player.ControlledByPlayer = true;
            player.FractionMask = (int) FractionMask.Player;

            SpawnerRPGObjects.Spawn(player);
        }    

        /// <summary>
        /// Only FightIndex 0, 1 and 2 spawn an opponent. Any other value leaves opponent unset and
        /// the scene without one.
        /// </summary>
        void SpawnEnemy()
        {
            switch (controller.FightIndex)
            {
                case 0:
                    SpawnEnemyFirstFight();
                    break;
                
                case 1:
                    SpawnEnemySecondFight();
                    break;

                case 2:
                    SpawnEnemyThirdFight();
                    break;
            }
        }

        private void SpawnEnemyFirstFight()
        {
            opponent = new HumanCharacter(_enemieSpawnPoint.position, _enemieSpawnPoint.rotation, 5);
            opponent.ClosedOnHuman.TryCarryObject(CarringType.RightHand, RPGObjectsAsset.Instance.GetWeapon(3, WeaponType.OneHandSword));
            opponent.MaxSterngth = 5f;
            opponent.FractionMask = (int) FractionMask.Enemy;
            var rpgHuman = SpawnerRPGObjects.Spawn(opponent);
            var adapter = rpgHuman.ObjTransform.GetComponent<AICharacterAdapter>();
            // The regular AI adapter is disabled and a TutorialAi component is added in its place;
            // tutorial steps look that component up on the opponent.
            adapter.enabled = false;
            rpgHuman.ObjTransform.gameObject.AddComponent<TutorialAi>();
        }
        
        /// <summary>
        /// Same as the first fight's opponent plus a shield, passive block and an AI level mask.
        /// </summary>
        private void SpawnEnemySecondFight()
        {
            opponent = new HumanCharacter(_enemieSpawnPoint.position, _enemieSpawnPoint.rotation, 5);
            opponent.ClosedOnHuman.TryCarryObject(CarringType.RightHand, RPGObjectsAsset.Instance.GetWeapon(3, WeaponType.OneHandSword));
            opponent.ClosedOnHuman.TryCarryObject(CarringType.Shield, RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.Shield));
            opponent.MaxSterngth = 5f;
            opponent.FractionMask = (int) FractionMask.Enemy;
            opponent.MaxPassiveBlock = 1f;
            opponent.AILevelMask = (int)(AIType.Stupid | AIType.Clever);
            InteractiveObject rpgHuman = SpawnerRPGObjects.Spawn(opponent);
            var adapter = rpgHuman.ObjTransform.GetComponent<AICharacterAdapter>();
            adapter.enabled = false;
            rpgHuman.ObjTransform.gameObject.AddComponent<TutorialAi>();
        }    
        
        /// <summary>
        /// Same sword and shield as the second fight, without the passive block or AI mask
        /// settings.
        /// </summary>
        private void SpawnEnemyThirdFight()
        {
            opponent = new HumanCharacter(_enemieSpawnPoint.position, _enemieSpawnPoint.rotation, 5);
            opponent.ClosedOnHuman.TryCarryObject(CarringType.RightHand, RPGObjectsAsset.Instance.GetWeapon(3, WeaponType.OneHandSword));
            opponent.ClosedOnHuman.TryCarryObject(CarringType.Shield, RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.Shield));
            opponent.MaxSterngth = 5f;
            opponent.FractionMask = (int) FractionMask.Enemy;
            InteractiveObject rpgHuman = SpawnerRPGObjects.Spawn(opponent);
            var adapter = rpgHuman.ObjTransform.GetComponent<AICharacterAdapter>();
            adapter.enabled = false;
            rpgHuman.ObjTransform.gameObject.AddComponent<TutorialAi>();
        }
    }
}
