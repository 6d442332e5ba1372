/*
 * Offers a defeated player a revive, paid by a rewarded ad or by gold, or a refusal that ends the
 * battle as lost. A chosen revive restores the character's health and endurance in DoRevive.
 * Update then waits until the stand-up action exists, starts it, raises the revive callbacks and
 * destroys the dialog's parent object. The static fields outlive each dialog, so the gold price
 * and the open count carry over between deaths.
 */
using System;
using AdapterRPGtoTPC;
using UnityEngine;
using UnityEngine.UI;

public class ReviveCharacterDialog : MonoBehaviour
{
    public Action OnRevived = null;

    public static Action OnRevivedStatic = null;

    /// <summary>
    /// Price of the next gold revive; ForGold doubles it after each payment, e.g. 100 then 200 then
    /// 400.
    /// </summary>
    public static int GoldCost;
    public static int ShowedCount = 0;
    public static bool AdAvailible = false;

    public GameObject InAppManagerPrefab;
    
    public Button ForAdsButton;
    public Text GoldCostText;

    private TutorialInitializer _tutInit;
    private bool _tryStanding = false;

    private int _secondsLeft = 6;

    #region Unity Messages

    private void Start()
    {
        // Refreshes the price text when the store closes; removed again in OnDestroy.
        InAppsManager.OnEndManager += UpdateEnoughGold;
        ShowedCount++;
        var mode = "Death_Window_Open_" + (Game.Framework.Systems.PlayerDataManager.GetCurrentAccount().StoryProgress + 1);
        MediatorUnityAnalytics.SendEvent(mode, AnalyticEventOnBtnUp.dictionryForAnalityc);

        UpdateEnoughGold();

        // The ad button appears only when ads were allowed, the device is online and a rewarded
        // video is ready.
        bool availible = AdAvailible && AdsManager.IsInternetConection() && AdsManager.Instance.IsReadyRewardedVideo(PrilaVo.AdvertisingManager.UnityPlacementIDs.rewardedVideo);
        ForAdsButton.gameObject.SetActive(availible);

        // The tutorial is hidden while the dialog is open and re-enabled in OnDestroy.
        _tutInit = FindObjectOfType<TutorialInitializer>();
        if(_tutInit != null)
        {
            _tutInit.gameObject.SetActive(false);
        }
    }

    private void UpdateEnoughGold()
    {
        GoldCostText.text = GoldCost.ToString();
        bool notEnoughGold = GameData.GetGameData().CurrentGold >= GoldCost;
    }

    private void Update()
    {
        if(_tryStanding)
        {
            if (TPC_Controller.TPCStaticActionListner.TPCHuman.Actions.Moving.RagdollToStand != null)
            {
                TPC_Controller.TPCStaticActionListner.TPCHuman.Actions.Moving.RagdollToStand.StartAction(null);
                if(this.OnRevived != null)
                {
                    this.OnRevived();
                }

                if(OnRevivedStatic != null)
                {
                    OnRevivedStatic();
                    Debug.Log("revived");
                }
                Destroy(this.transform.parent.gameObject);
            }
        }
    }
    #endregion

    #region Methods

    public void ForAd()
    {
        var mode = "Death_Window_Ads_" + (Game.Framework.Systems.PlayerDataManager.GetCurrentAccount().StoryProgress + 1) + "_" + ShowedCount;
        MediatorUnityAnalytics.SendEvent(mode, AnalyticEventOnBtnUp.dictionryForAnalityc);

        AdsEventAdapter.ShowRewardedVideo(this.DoRevive, PrilaVo.AdvertisingManager.UnityPlacementIDs.recoveryAfterDeath);
        // Cleared after one use, so later dialogs hide the ad choice until AdAvailible is set
        // again.
        AdAvailible = false;
        this.StopAllCoroutines();
    }

    public void ForGold()
    {
        var enoughGold = GameData.GetGameData().CurrentGold >= GoldCost;

        // Short of gold: records the missing amount and opens the store, leaving the dialog open.
        if(!enoughGold)
        {
            InAppsManager.difficitGold = GoldCost - GameData.GetGameData().CurrentGold;
            InAppsManager.showDificitGoldMessage = true;
            Instantiate(InAppManagerPrefab);
            return;
        }

        // Price as a percentage of the battle's win reward, e.g. 50 of 200 gives 25; GoldForWin
        // must be non-zero, as integer division by zero throws.
        int route = (100 * GoldCost) / BattleGenerator.StaticBattleGenerator.CurrentBattleParams.ResultHandler.GoldForWin;
        var mode = "Death_Window_" + (Game.Framework.Systems.PlayerDataManager.GetCurrentAccount().StoryProgress + 1) + "_Gold_" + route;
        MediatorUnityAnalytics.SendEvent(mode, AnalyticEventOnBtnUp.dictionryForAnalityc);

        // Gold is deducted and saved before the price doubles and the revive starts.
        GameData.GetGameData().CurrentGold -= GoldCost;
        GameData.GetGameData().Save();
        GoldCost *= 2;
        this.DoRevive();
        StopAllCoroutines();
    }

    public void OnRejected()
    {
        var mode = "Death_Window_Close_" + (Game.Framework.Systems.PlayerDataManager.GetCurrentAccount().StoryProgress + 1);
        MediatorUnityAnalytics.SendEvent(mode, AnalyticEventOnBtnUp.dictionryForAnalityc);
        this.Close();
    }

    private void Close()
    {
        // Reports a lost battle with the current frag count, then removes the dialog.
        BattleGenerator.StaticBattleGenerator.Finish(
        new BattleGenerator.BattleResult(BattleGenerator.StaticBattleGenerator.CurrentBattleParams,
        false,
        BattleGenerator.StaticBattleGenerator.CurrentFragsCount));

        Destroy(this.transform.parent.gameObject);
    }

    private void DoRevive()
    {
        var humanChar = AdapterRPGtoTPC.RPGGOTransformsManager
        .GetRPGGO(TPC_Controller.TPCStaticActionListner.TPCHuman.ObjTransform)
        as DZ_RPG_Engine.HumanCharacter;

        humanChar.CurrentHealth = humanChar.MaxHealth;
        humanChar.CurrentEndurence = humanChar.MaxEndurence;
        this._tryStanding = true;
        
        var humanAdapter = TPC_Controller.TPCStaticActionListner.TPCHuman.ObjTransform.GetComponent<HumanAdapter>();
        // The adapter gets an UndeadDelay of 5 along with the refilled stats; standing up happens
        // later in Update.
        humanAdapter.UndeadDelay = 5;
    }

    void OnDestroy()
    {
        if(_tutInit != null)
        {
            _tutInit.gameObject.SetActive(true);
        }

        InAppsManager.OnEndManager -= UpdateEnoughGold;
        AdsEventAdapter.ClearEvent();
    }
    #endregion
}
