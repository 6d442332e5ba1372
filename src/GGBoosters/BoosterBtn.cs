/*
 * Drives a buy button for one battle booster paid in gold. The price is half the current battle's
 * gold reward, recomputed on every gold change. One of three child groups is shown: bought,
 * affordable, or short of gold. A click either opens the in-app store with the shortfall, or
 * deducts the price, saves, marks the booster bought in BuyedBoosters, logs analytics and
 * refreshes the view.
 */
using System.Collections.Generic;
using BattleGenerator;
using PeldaTia.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GGBoosters {
public class BoosterBtn : MonoBehaviour, IPointerClickHandler {
	[SerializeField] private GameObject	_needBuyGroup;
	[SerializeField] private GameObject	_needGoldGroup;
	[SerializeField] private GameObject	_completedGroup;
	[SerializeField] private BoostersTypes	_bType;
	[SerializeField] private BoosterButtonType _boosterButtonType;
	/// <summary>
	/// Store prefab instantiated when the player cannot afford the booster.
	/// </summary>
	[SerializeField] private GameObject _inapsStore;
	private int _price;
	public BoosterButtonType BoosterButtonType {
		get { return _boosterButtonType; }
		set { _boosterButtonType = value; }
	}
	public int Price {
		get { return _price; }
	}

	void Awake () {
        // Subscribed in Awake and removed in OnDestroy, so a destroyed button is not refreshed.
        GameData.OnGoldChanged +=OnGoldChanged;
		Init ();
	}
    void OnDestroy()
    {
        GameData.OnGoldChanged -= OnGoldChanged;
    }
    void OnGoldChanged(int gold)
    {
        Init();
    }

	public void OnPointerClick( PointerEventData eventData )
	{
		if (BuyedBoosters.IsBuyed (_bType))
			return;
		if (_price > GameData.GetGameData().CurrentGold)
		{
            // Passes the missing amount to the store; for example, a price of 50 with 30 gold
            // sends 20.
            InAppsManager.difficitGold =  _price - GameData.GetGameData().CurrentGold;
            InAppsManager.showDificitGoldMessage = true;
            GameObject.Instantiate(_inapsStore);
			return;
		}
		GameData.Unload ();
		GameData.GetGameData ().CurrentGold -= _price;
		GameData.GetGameData().Save();
		BuyedBoosters.SetBuyed (_bType);
		// Arena purchases are logged with the chosen arena index, others with the current story
		// battle index; any type other than attack is logged as armor.
		if (_boosterButtonType == BoosterButtonType.Arena) {
			if (_bType == BoostersTypes.attack)
				MediatorUnityAnalytics.SendEvent ("Boost_Strength_Arena_Gold_" + DMSettings.ChosenArenaIndex, new Dictionary<string, object> ());
			else
				MediatorUnityAnalytics.SendEvent ("Boost_Armor_Arena_Gold_" + DMSettings.ChosenArenaIndex, new Dictionary<string, object> ());
		} else {
			if (_bType == BoostersTypes.attack) {
				MediatorUnityAnalytics.SendEvent ("Boost_Strength_Story_Gold_" + TournamentAdapterStatic.GetCurrentBattleIndex (), new Dictionary<string, object> ());
			} else {
				MediatorUnityAnalytics.SendEvent ("Boost_Armor_Story_Gold_" + TournamentAdapterStatic.GetCurrentBattleIndex (), new Dictionary<string, object> ());
			}
		}
		Init ();
	}

	/// <summary>
	/// Same display logic as Init but with a given price; the next gold change runs Init and
	/// replaces this price.
	/// </summary>
	public void SetPrice( int price ) {
		_price = price;
		if( BuyedBoosters.IsBuyed( _bType ) ) {
			_needBuyGroup.SetActive (false);
			_completedGroup.SetActive (true);
			_needGoldGroup.SetActive( false );
		} else {
			_needBuyGroup.SetActive (true);
			_completedGroup.SetActive (false);
			_needGoldGroup.SetActive( false );
			if (_price > GameData.GetGameData ().CurrentGold) {
				_needBuyGroup.SetActive (false);
				_completedGroup.SetActive (false);
				_needGoldGroup.SetActive( true );
			}
		}
	}

	public void Init () {
		// Integer half of the reward; for example, 101 gives 50.
		_price = TournamentAdapterStatic.GetCurrentBattle ( 0 ).StoryFightModel.GoldReward / 2;
		if( BuyedBoosters.IsBuyed( _bType ) ) {
		_needBuyGroup.SetActive (false);
			_completedGroup.SetActive (true);
			_needGoldGroup.SetActive( false );
		} else {
			_needBuyGroup.SetActive (true);
			_completedGroup.SetActive (false);
			_needGoldGroup.SetActive( false );
            // Short of gold overrides the buy group, so exactly one group stays active.
            if (_price > GameData.GetGameData().CurrentGold)
            {
                _needBuyGroup.SetActive(false);
                _completedGroup.SetActive(false);
                _needGoldGroup.SetActive(true);
            }
        }
	}
}
}
