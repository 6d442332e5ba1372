/*
 * Booster selection window shown before a story or arena fight. Show and ShowArenaWindow store the
 * fight and close callbacks in static fields, then open the matching prefab: directly in the main
 * menu, or by pushing it on the window stack and switching to the main menu scene. On Start the
 * child buttons learn which mode they log for. Going to the fight turns bought flags into battle
 * multipliers and clears them. Backing out asks for confirmation when boosters were bought, and
 * refunds any arena bet.
 */
using System;
using GladiatorMainMenu;
using UnityEngine;
using UnityEngine.UI;
using GameLibrary;
using BattleGenerator;
using PeldaTia.Game;
using DZ_RPG_Engine;
using system = System;
using GameLibrary.Database;
using PeldaTia;
using ArenaSelectionPanel;

namespace GGBoosters {
	public class BoostersWindow : MonoBehaviour, IBackHandler {
		[SerializeField]	private GameObject	_closePanel;
		[SerializeField]	private bool				_deathmatch;
		private BoosterButtonType _boosterButtonType;
		/// <summary>
		/// Static because Show runs before any window instance exists; the later instance reads
		/// them from its click handlers.
		/// </summary>
		private static system.Action _onGoToFightClick;
		private static system.Action _onCloseClick;

		void Start() {
			if (_deathmatch) {
				_boosterButtonType = BoosterButtonType.Arena;
			} else {
				_boosterButtonType = BoosterButtonType.Tournament;
			}
			foreach (var item in GetComponentsInChildren<BoosterBtn>()) {
				item.BoosterButtonType = _boosterButtonType;
				item.Init();
			}
			foreach (var item in GetComponentsInChildren<BoosterForAdsBtn>()) {
				item.BoosterButtonType = _boosterButtonType;
				item.Init();
			}
		}

		public static void Show( system.Action onGoToFightClick, system.Action onCloseClick = null ) {
			_onCloseClick = onCloseClick;
			_onGoToFightClick = onGoToFightClick;
			if ( MainMenuManager.Inst == null ) {
				MainMenuManager.WindowPrefubsStack.Push( Resources.Load<RectTransform>( "Boosters\\CanvasBoosters" ) );
				SceneSwitcher.SwitchScene( Scene.MainMenu );
			} else {
				MainMenuManager.Inst.ShowWindow( Resources.Load<RectTransform>( "Boosters\\CanvasBoosters" ) );
			}			
		}

		//per arena
		public static void ShowArenaWindow( system.Action onGoToFightClick, system.Action onCloseClick = null ) {
			_onCloseClick = onCloseClick;
			_onGoToFightClick = onGoToFightClick;
			if ( MainMenuManager.Inst == null ) {
				MainMenuManager.WindowPrefubsStack.Push( Resources.Load<RectTransform>( "Boosters\\CanvasBoostersArena" ) );
				SceneSwitcher.SwitchScene( Scene.MainMenu );
			} else {
				MainMenuManager.Inst.ShowWindow( Resources.Load<RectTransform>( "Boosters\\CanvasBoostersArena" ) );
			}
		}

		/// <summary>
		/// The values 1.2 and 1.5 are read by BoostersControllerOnSingleBtl in the battle; the
		/// flags are cleared afterwards, so each purchase covers one fight.
		/// </summary>
		public void GoToFightInvoke() {
			if( BuyedBoosters.IsBuyed( BoostersTypes.attack ) )
				BoostersControllerOnSingleBtl.AttackMultiplier = 1.2f;
			if( BuyedBoosters.IsBuyed( BoostersTypes.block ) )
				BoostersControllerOnSingleBtl.BlockMultiplier = 1.5f;
			BuyedBoosters.SetBuyed( BoostersTypes.attack, false );
			BuyedBoosters.SetBuyed( BoostersTypes.block, false );
			// Removes the queued window prefab, if any, before starting the fight.
			if( MainMenuManager.WindowPrefubsStack != null && MainMenuManager.WindowPrefubsStack.Count > 0 ) {
				MainMenuManager.WindowPrefubsStack.Pop();
			}
			if( _onGoToFightClick != null )
				_onGoToFightClick();
		}

		public void OnClickBackButton() {
            MainMenuManager.Inst.ShowPrevWindow();
        }

		/// <summary>
		/// With a booster bought, the first back only shows the confirm panel and returns false; a
		/// second back while it is open runs the close callback and refunds the bet. Without
		/// boosters, only the close callback runs. Returns true only when a menu manager exists;
		/// otherwise, in the bought case, the window destroys itself.
		/// </summary>
		public bool Back () {
			if( BuyedBoosters.IsBuyed( BoostersTypes.attack ) || BuyedBoosters.IsBuyed( BoostersTypes.block ) ) {
				if( !_closePanel.activeSelf ) {
					_closePanel.SetActive( true );
					return false;
				} else {
					if( _onCloseClick != null )
						_onCloseClick();
                    ReturnGold();
                    if (MainMenuManager.Inst == null)
						Destroy( gameObject );
					return MainMenuManager.Inst != null;
				}
			}
			if( _onCloseClick != null )
				_onCloseClick();
			return MainMenuManager.Inst != null;
		}

		/// <summary>
		/// Refunds the bet, then closes: the window is destroyed outright without a menu manager,
		/// otherwise the menu is forced back one window.
		/// </summary>
		public void DestroyWindow() {
			ReturnGold();
            if (MainMenuManager.Inst == null) {
				Destroy( gameObject );
			} else {
				MainMenuManager.Inst.ForcePrevWindow();
			}
		}

		void OnCancel( bool result ) {
			
		}

		private int demandedGold = 0;

        private void ReturnGold()
        {
            // Refunds the chosen arena's configured bet; zeroing CurrentBet first keeps a second
            // call from paying again.
            if (DMSettings.CurrentBet > 0)
            {
                DMSettings.CurrentBet = 0;
                GameData.GetGameData().CurrentGold += DMAsset.Instance.ArenaConfigurations[DMSettings.ChosenArenaIndex].Bet;
                GameData.GetGameData().Save();
            }
        }
    }
}
