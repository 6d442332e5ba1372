/*
 * Runs the arena death-match selection screen: one card per configured arena in a scroller,
 * command buttons that switch between fight, buy and ad entry, and the launch of a battle pitting
 * the boosted player against five generated bots. Selection state lives in PlayerPrefs (current
 * arena, last arena, last seen glory). Static fields carry the outcome data that OnFail and
 * OnVictory use: CurrentBet, CurrentGloryPenalty, CurrentGloryReward and ChosenArenaIndex. A paid
 * start deducts the bet and passes through the booster window before StartA1, while an ad start
 * skips both. Gold, glory and scroller selection events re-run UpdateCommandButtons until the
 * object is destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using BattleGenerator;
using DZ_RPG_Engine;
using GGBoosters;
using GG_Windows;
using GG_Windows.Types;
using Game.Framework.Systems;
using GladiatorMainMenu;
using PrilaVo.AdvertisingManager;
using PrilaVo.UnityAnalytics;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using Tutorial;
using UI;
using UnityEngine;
using UnityEngine.UI;

public partial class DMSettings : MonoBehaviour
{
    [SerializeField] private DeathmatchCard _cardPrefab;
    [SerializeField] private RectTransform _cardContainer;
    [SerializeField] private Button _backButton;
    [SerializeField] private Button startDmButton;
    [SerializeField] private Button buyButton;

    [SerializeField] private Button adsPassButton;

    /// <summary>
    /// Stored in PlayerPrefs, so it survives restarts. Start overwrites it with the highest
    /// unlocked arena, then may pull it back to LastArenaIndex.
    /// </summary>
    public static int CurrentArenaIndex
    {
        get { return PlayerPrefs.GetInt("DMCurrentArenaIndex", 0); }
        set { PlayerPrefs.SetInt("DMCurrentArenaIndex", value); }
    }

    /// <summary>
    /// The arena the player last entered. It is written on every start, and again in the private
    /// Start as arena - 1, which is the same id.
    /// </summary>
    public static int LastArenaIndex
    {
        get { return PlayerPrefs.GetInt("DMLastArenaIndex", 0); }
        set { PlayerPrefs.SetInt("DMLastArenaIndex", value); }
    }

    /// <summary>
    /// Static hand-off to code that runs after the battle; OnFail and OnVictory reset CurrentBet to
    /// 0.
    /// </summary>
    public static int CurrentBet;
    public static int CurrentGloryPenalty;
    public static int CurrentGloryReward;

    [SerializeField] private Animator _flagAnimator;

    private bool _needFlagAnimation;

    /// <summary>
    /// Glory seen on the previous visit. Comparing it with the highest met threshold detects an
    /// arena unlocked since then.
    /// </summary>
    public static int LastGloryCount
    {
        get { return PlayerPrefs.GetInt("LastGloryCount", 0); }
        set { PlayerPrefs.SetInt("LastGloryCount", value); }
    }

    [SerializeField] private RectTransform _hint;
    [SerializeField] private Button _hintButton;

    void Start()
    {
        var arenaConfigs = DMAsset.Instance.ArenaConfigurations;
        int targetGlory = 0;

        // Every config whose NeedGlory the player meets overwrites the selection, so the last met
        // one in list order wins. Example: with 150 glory and thresholds 0, 100, 300, the second
        // arena is selected and targetGlory becomes 100.
        for (int i = 0; i < arenaConfigs.Count; i++)
        {
            var card = Instantiate<DeathmatchCard>(_cardPrefab, _cardContainer);
            // Resets the scale after parenting the card into the layout container.
            card.transform.localScale = Vector3.one;
            card.Init(arenaConfigs[i]);

            if (PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint >= arenaConfigs[i].NeedGlory)
            {
                CurrentArenaIndex = arenaConfigs[i].ArenaId;
                targetGlory = arenaConfigs[i].NeedGlory;
            }
        }

        _backButton.onClick.AddListener(() => MainMenuManager.Inst.ShowPrevWindow());
        _hintButton.onClick.AddListener(ShowHint);
        _hint.gameObject.SetActive(false);

        // A met threshold above the last seen glory means a new arena opened. In that case the
        // flag animation plays and the selection stays on the new arena.
        if (PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint >= targetGlory && targetGlory > LastGloryCount)
        {
            FirstLaunch = true;
        }

        if (!FirstLaunch)
        {
            // Otherwise the selection falls back to the arena played last, if that arena is lower
            // than the highest unlocked one.
            if (LastArenaIndex < CurrentArenaIndex)
                CurrentArenaIndex = LastArenaIndex;
        }
        else
        {
            FirstLaunch = false;
            _flagAnimator.SetBool("Animate", true);
        }

        // Saved after the check so the same unlock is not animated again on the next visit.
        LastGloryCount = PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint;


        // Scrolls before UpdateCommandButtons, which reads SelectedArena from the scroller.
        scroller.ForceScrollTo(CurrentArenaIndex);

        UpdateCommandButtons();
        startDmButton.onClick.AddListener(StartDmButton_OnClick);
        buyButton.onClick.AddListener(BuyButton_OnClick);
        adsPassButton.onClick.AddListener(AdsPassButtonOnClick);

        // These handlers are removed in OnDestroy rather than OnDisable, so a hidden screen keeps
        // updating its buttons.
        GameData.OnGoldChanged += UpdateCommandButtons;
        GameData.OnArenaGloryChanged += OnArenaGloryChanged;
        scroller.SelectionChanged += UpdateCommandButtons;
    }

    private void OnArenaGloryChanged(int oldValue, int newValue)
    {
        UpdateCommandButtons(GameData.GetGameData().CurrentGold);
    }

    private void OnDestroy()
    {
        GameData.OnGoldChanged -= UpdateCommandButtons;
        GameData.OnArenaGloryChanged -= OnArenaGloryChanged;
        scroller.SelectionChanged -= UpdateCommandButtons;
    }

    private void BuyButton_OnClick()
    {
        CheckEnoughGold();
    }

    /// <summary>
    /// Publishes the gold shortfall for the selected arena to InAppsManager; a bet of 300 with 120
    /// gold gives 180.
    /// </summary>
    private void CheckEnoughGold()
    {
        bool enoughGold = GameData.GetGameData().CurrentGold >= SelectedArena.Config.Bet;

        if (enoughGold)
        {
            InAppsManager.difficitGold = 0;
        }
        else
        {
            InAppsManager.difficitGold = SelectedArena.Config.Bet - GameData.GetGameData().CurrentGold;
        }
    }

    private void AdsPassButtonOnClick()
    {
        // The ad route starts the selected arena without paying the bet and without the booster
        // window.
        AdsManager.Instance.ShowRewardedVideo(OnCompleteAds, UnityPlacementIDs.noMoneyDM);
    }

    void OnCompleteAds()
    {
        LastArenaIndex = SelectedArena.Config.ArenaId;
        ChosenArenaIndex = SelectedArena.Config.ArenaId;
        // ChosenArenaIndex is also used as a list index into ArenaConfigurations, so arena ids
        // must match list positions.
        CurrentBet = DMAsset.Instance.ArenaConfigurations[ChosenArenaIndex].Bet;
        StartA1(SelectedArena.Config.ArenaId);
    }

    private void StartDmButton_OnClick()
    {
        // Repeats the glory lock check that UpdateCommandButtons uses to hide the buttons.
        if (PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint >= SelectedArena.Config.NeedGlory)
        {
            LastArenaIndex = SelectedArena.Config.ArenaId;
            ChosenArenaIndex = SelectedArena.Config.ArenaId;
            CurrentBet = DMAsset.Instance.ArenaConfigurations[ChosenArenaIndex].Bet;
            // The bet is paid and saved before the booster window opens. The id is copied into a
            // local so the callback starts the arena that was selected at click time.
            GameData.GetGameData().CurrentGold -= DMAsset.Instance.ArenaConfigurations[ChosenArenaIndex].Bet;
            GameData.GetGameData().Save();
            var arenaId = SelectedArena.Config.ArenaId;
            BoostersWindow.ShowArenaWindow(() => StartA1(arenaId), null);
        }
    }

    /// <summary>
    /// Builds five bots for the arena and passes arenaId + 1 as the battle's arena number, so arena
    /// id 0 plays as arena 1.
    /// </summary>
    public void StartA1(int arenaId)
    {
        HumanCharacter[] bots = new HumanCharacter[5];

        bots = ArenaBotGenerator.GenerateAll(bots, arenaId);

        Start(DMAsset.Instance.ArenaConfigurations[arenaId], bots, arenaId + 1);
    }

    private void Start(ArenaConfiguration config, HumanCharacter[] bots, int arena)
    {

        var chars = new List<HumanCharacter>();
        // Works on a copy of the main character, so booster bonuses change only this battle's
        // fighter.
        var playerChar = DressingRoom.GetCopyMainCharacter();

        // Each active booster of a type applies in turn to the previous result, so stacked
        // boosters compound in list order.
        foreach (var strengthBooster in PlayerDataManager.GetBoosterProperty(BoosterType.StrengthBooster))
        {
            playerChar.MaxSterngth =
                strengthBooster.BoosterProfile.BoosterModel.GetBoostValue(playerChar.MaxSterngth);
        }

        foreach (var healthBooster in PlayerDataManager.GetBoosterProperty(BoosterType.HealthBooster))
        {
            playerChar.MaxHealth = healthBooster.BoosterProfile.BoosterModel.GetBoostValue(playerChar.MaxHealth);
        }

        foreach (var enduranceBooster in PlayerDataManager.GetBoosterProperty(BoosterType.EnduranceBooster))
        {
            playerChar.MaxEndurence =
                enduranceBooster.BoosterProfile.BoosterModel.GetBoostValue(playerChar.MaxEndurence);
        }

        foreach (var armorBooster in PlayerDataManager.GetBoosterProperty(BoosterType.Armor))
        {
            playerChar.MaxPassiveBlock = armorBooster.BoosterProfile.BoosterModel.GetBoostValue(playerChar.MaxPassiveBlock);
        }

        chars.Add(playerChar);


        chars.AddRange(bots);

        // The player is at index 0 and the bots follow. The result handler gets the bet as its
        // reward base with multiplier 1, while luck boosters are attached to the battle rather
        // than the character.
        var battle = new BattleGenerator.BattleSPDeathMatch(arena,
            new BattleResultHandler(config.Bet, 0, 1, 0, false), chars.ToArray());
        battle.BoosterProfiles = PlayerDataManager.GetBoosterProperty(BoosterType.LuckBooster);

        // arena - 1 converts the 1-based battle arena back to the config id.
        LastArenaIndex = arena - 1;
        CurrentBet = config.Bet;

        CurrentGloryPenalty = config.RemoveGloryForLose;
        CurrentGloryReward = config.AddGloryForWin;

        StaticBattleGenerator.Start(battle);
    }

    private void UpdateCommandButtons()
    {
        // Without enough gold, buy replaces fight, and the ad entry is offered only on arena id 0
        // when a rewarded video is ready.
        if (GameData.GetGameData().CurrentGold < SelectedArena.Config.Bet)
        {
            startDmButton.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(true);

            var adsIsAvailable =
                AdsManager.Instance.IsReadyRewardedVideo(UnityPlacementIDs.noMoneyDM);

            adsPassButton.gameObject.SetActive(adsIsAvailable && SelectedArena.Config.ArenaId == 0);
        }
        else
        {
            startDmButton.gameObject.SetActive(true);
            buyButton.gameObject.SetActive(false);
            adsPassButton.gameObject.SetActive(false);
        }

        // Locked arenas hide all three buttons, overriding the gold branch above.
        if (PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint >= SelectedArena.Config.NeedGlory)
        {
        }
        else
        {
            buyButton.gameObject.SetActive(false);
            adsPassButton.gameObject.SetActive(false);
            startDmButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Overload matching the gold-changed event signature; the amount is ignored and all state is
    /// reread.
    /// </summary>
    private void UpdateCommandButtons(int gold)
    {
        UpdateCommandButtons();
    }

    private void Update()
    {
        // Any key or mouse press closes the hint opened by the hint button.
        if (Input.anyKeyDown)
        {
            CloseHint();
        }
    }
}
