/*
 * Applies purchased attack and block boosters to the player for one battle. BoostersWindow sets
 * the static multipliers before the fight. At Start this component copies them and resets the
 * statics to 1, then polls once a second until it finds the player-controlled human. From then on,
 * every attack and block interaction the player has or starts is scaled, and a minimum armor block
 * is guaranteed.
 */
using AdapterRPGtoTPC;
using DZ_RPG_Engine;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace GGBoosters {
	public class BoostersControllerOnSingleBtl : MonoBehaviour {
		private HumanCharacter _playerHum;
		private static float _attackMultiplier = 1.0f;
		public static float AttackMultiplier {
			get { return BoostersControllerOnSingleBtl._attackMultiplier; }
			set { BoostersControllerOnSingleBtl._attackMultiplier = value; }
		}
		private static float _blockMultiplier = 1.0f;
		public static float BlockMultiplier {
			get { return BoostersControllerOnSingleBtl._blockMultiplier; }
			set { BoostersControllerOnSingleBtl._blockMultiplier = value; }
		}
		private float _activeAttackMultiplier = 1.0f;
		private float _activeBlockMultiplier = 1.0f;
		// Use this for initialization
		void Start () {
			// Nothing was bought, so the component removes itself and nothing is scaled.
			if( AttackMultiplier == 1.0f && BlockMultiplier == 1.0f ) {
				Destroy( this );
				return;
			}
			AcceptBoosters();
			// The player may not exist yet; polling stops once it is found.
			InvokeRepeating( "SearchPlayer", 1.0f, 1.0f );
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		void SearchPlayer() {
			foreach ( var item in RPGGOTransformsManager.GetAllRPG() ) {
				if( item is HumanCharacter ) {
					HumanCharacter hum = item as HumanCharacter;
					if( hum.ControlledByPlayer ) {
						_playerHum = hum;
						( InteractiveObject.Get( RPGGOTransformsManager.GetTransform( _playerHum )) as Human ).OnAddActiveInteraction += OnAddInteraction;
						foreach ( var inter in InteractiveObject.Get( RPGGOTransformsManager.GetTransform( _playerHum ) ).ActiveInteractions ) {
							OnAddInteraction( inter );
						}
						AddArmorBlockIfNeed( InteractiveObject.Get(RPGGOTransformsManager.GetTransform( _playerHum )) as Human );
						CancelInvoke("SearchPlayer");
						return;
					}
				}
			}
		}

		/// <summary>
		/// Resetting the statics makes a boost last one battle only; a later battle starts at 1
		/// unless the statics are set again.
		/// </summary>
		void AcceptBoosters() {
			_activeAttackMultiplier = AttackMultiplier;
			_activeBlockMultiplier = BlockMultiplier;
			AttackMultiplier = 1.0f;
			BlockMultiplier = 1.0f;
		}

		void OnDestroy() {
			if( _playerHum != null ) {
				if( RPGGOTransformsManager.GetTransform( _playerHum ) != null ) {
					if( InteractiveObject.Get( RPGGOTransformsManager.GetTransform( _playerHum ) ) != null ) {
						( InteractiveObject.Get( RPGGOTransformsManager.GetTransform( _playerHum ) ) as Human ).OnAddActiveInteraction -= OnAddInteraction;
					}
				}
			}
		}

		void OnAddInteraction( Interaction interaction ) {
			AttackInteraction attInt = interaction as AttackInteraction;
			if( attInt != null ) {
				// For example, PowerMultiplier 1 with the 1.2 attack boost becomes 1.2.
				attInt.PowerMultiplier *= _activeAttackMultiplier;
				return;
			}
			BlockInteraction blockInt = interaction as BlockInteraction;
			if( blockInt != null ) {
				blockInt.Multiplier *= _activeBlockMultiplier;
				return;
			}
		}

		/// <summary>
		/// Uses the first block interaction that has armor, taking power times multiplier, for
		/// example 0.2 × 1.5 = 0.3. If that is below 0.5, or no such block exists, a new block
		/// interaction is started with armor built from the gap, here 0.2.
		/// </summary>
		void AddArmorBlockIfNeed( Human hum ) {
			float maxMult = 0.0f;
			foreach ( var item in hum.ActiveInteractions ) {
				BlockInteraction blockInt = item as BlockInteraction;
				if( blockInt != null ) {
					if( blockInt.ClothArmor != null ) {
						if ( blockInt.ClothArmor.BlockPower * blockInt.Multiplier > maxMult ) {
							maxMult = blockInt.ClothArmor.BlockPower * blockInt.Multiplier;		
						}
						break;
					}
				}
			}
			if( maxMult < 0.5f ) {
				new BlockInteraction( hum, new ClothArmor( 0, 0.5f - maxMult ) ).Start();
			}
		}
	}
}
