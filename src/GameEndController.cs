/*
 * Shows the end-of-battle UI. It subscribes to the battle generator's finish event, blocks
 * pausing, registers a time-scale limit and, one second later, builds the matching panel as a
 * child of its own transform. Reward panels later call back through the static Instance, and
 * ShowVictoryPanel or ShowNewLeaguePanel replace those children. Win, Dead and EndBattleRoyal all
 * hide the _hideOnEnd objects and may offer a lower quality level after slow single-player
 * matches; only Win may also open the rate-app dialog.
 */
using System.Collections.Generic;
using DZ_RPG_Engine;
using Game.Framework.Systems;
using UnityEngine;
using BattleGenerator;
using DZTimeScale;
using PeldaTia;
using Random = UnityEngine.Random;

public class GameEndController : MonoBehaviour
{
    [SerializeField] private Transform _vctrPanelPrefub;
    [SerializeField] private Transform _deadPanelPrefub;
    [SerializeField] private Transform _pausePanelPrefub;
    [SerializeField] private Transform rewardLeaguePrefab;
    [SerializeField] private Transform newItemLeague;
    [SerializeField] private Transform endBattleRoyalPanel1;
    [SerializeField] private Transform endBattleRoyalPanel2;
    [SerializeField] private Transform pauseBattleRoyal;
    private Transform _pausePanel;
    public GameObject RateAppDialogPrefab;


    [SerializeField] private GameObject[] _hideOnEnd = new GameObject[0];

    private HumanCharacter _userChar;

    private bool _isGameEnded = false;

    private TimeScaleLimit _scaleLimit;

    /// <summary>
    /// Set by the first controller to Start and cleared in its OnDestroy; a later instance removes
    /// its own component instead.
    /// </summary>
    private static GameEndController instance;

    /// <summary>
    /// Static, so the quality prompt appears at most once per app run, across scenes and controller
    /// instances.
    /// </summary>
    private static bool _fpsChecked;

    public static GameEndController Instance
    {
        get { return instance; }
    }


    private void Start()
    {
        StaticBattleGenerator.OnFinish += OnFinish;
        if (instance == null) instance = this;
        else Destroy(this);
    }

    public void TogglePause()
    {
        if (_isGameEnded)
        {
            return;
        }

        // After Destroy, Unity's overloaded null check makes _pausePanel compare equal to null, so
        // the next toggle instantiates a fresh panel of the type matching the current battle.
        if (_pausePanel == null)
        {
            if (StaticBattleGenerator.CurrentBattleParams.Type == BattleStartParamsType.BattleRoyal)
            {
                _pausePanel = Instantiate(pauseBattleRoyal, transform);
            }
            else
            {
                _pausePanel = Instantiate(_pausePanelPrefub, transform);
            }
        }
        else
        {
            Destroy(_pausePanel.gameObject);
        }
    }

    void OnFinish(BattleResult result)
    {
        // Set first so that TogglePause stops opening or closing pause panels once the battle has
        // ended.
        _isGameEnded = true;


        _scaleLimit = new TimeScaleLimit(0.3f);
        TimeScaleManager.Add(_scaleLimit);


        // Invoke finds the method by its name string after a delay in scaled time, so renaming
        // EndBattleRoyal, Win or Dead breaks these calls.
        if (result.StartParams is BattleRoyalStartParams)
        {
            Invoke("EndBattleRoyal", 1.0f);
        }
        else if (result.IsPlayerAlive)
        {
            Invoke("Win", 1.0f);
        }
        else
        {
            Invoke("Dead", 1.0f);
        }

        // Unsubscribed here so this handler runs once per controller.
        StaticBattleGenerator.OnFinish -= OnFinish;
    }

    void OnDestroy()
    {
        TimeScaleManager.Remove(_scaleLimit);
        StaticBattleGenerator.OnFinish -= OnFinish;
        if (instance == this) instance = null;
    }


    void Win()
    {
        // Shows the reward panel when the result handler reports positive GameProgress or the
        // battle was a tutorial. Otherwise, or without a recorded result, it shows the plain
        // victory panel.
        if (StaticBattleGenerator.LastResult != null && StaticBattleGenerator.LastResult.StartParams != null)
        {
            /// если есть прогресс переходим в окно для трат
            if (StaticBattleGenerator.LastResult.StartParams.ResultHandler.GameProgress > 0 ||
                StaticBattleGenerator.LastResult.StartParams.Type == BattleStartParamsType.Tutorial)
            {
                Instantiate(rewardLeaguePrefab, transform);
            }
            else
            {
                /// оставил как для бэка
                Instantiate(_vctrPanelPrefub, transform);
            }
        }
        else
        {
            Instantiate(_vctrPanelPrefub, transform);
        }


        foreach (var objToHide in _hideOnEnd)
        {
            objToHide.SetActive(false);
        }

        CheckTooHighQuality();
        ShowRateAppIfNeeded();
    }

    void Dead()
    {
        Instantiate(_deadPanelPrefub, transform);
        foreach (var objToHide in _hideOnEnd)
        {
            objToHide.SetActive(false);
        }

        CheckTooHighQuality();
    }

    // В конце/середине боя рояля
    void EndBattleRoyal()
    {
        // Weekly and daily tournaments each get their own panel; any other type shows none, yet
        // the end objects are still hidden.
        if (PlayerDataManager.GetProfileTournament().TournamentSettingsModel.TournamentType == TournamentType.Weekly)
        {
            Instantiate(endBattleRoyalPanel1, transform);
        }

        if (PlayerDataManager.GetProfileTournament().TournamentSettingsModel.TournamentType == TournamentType.Daily)
        {
            Instantiate(endBattleRoyalPanel2, transform);
        }

        foreach (var objToHide in _hideOnEnd)
        {
            objToHide.SetActive(false);
        }

        CheckTooHighQuality();
    }

    static void CheckTooHighQuality()
    {
        if (StaticBattleGenerator.LastResult.StartParams is BattleSPCommandMatchParams ||
            StaticBattleGenerator.LastResult.StartParams is BattleSPDeathMatch)
        {
            // Skips when quality is already level 0, when the FPS watcher has no data, or when the
            // player was already asked this run.
            if (QualitySettings.GetQualityLevel() == 0 || !FpsWatcher.Availible || _fpsChecked) return;
            // Both must hold: for example, a second-min of 15 with an average of 25 shows no
            // prompt.
            if (FpsWatcher.SecondMinFps < 18 && FpsWatcher.AverageFps < 22)
            {
                _fpsChecked = true;
                MessagesManager.ShowDialog(XLocalization.Get("qualityLowerTitle"),
                    XLocalization.Get("qualityLowerText"), XLocalization.Get("confirm"), XLocalization.Get("cancel"),
                    delegate(bool agreed)
                    {
                        if (agreed)
                        {
                            // Confirming lowers SavedQualitySetting by one and applies that level
                            // at once.
                            QualitySettingsParam.SavedQualitySetting--;
                            QualitySettings.SetQualityLevel(QualitySettingsParam.SavedQualitySetting);
                        }
                    });
            }
        }
    }

    // Переход обратно на VictiryPanel
    public void ShowVictoryPanel()
    {
        // Clears every child, including the panel that called this; Destroy runs at end of frame,
        // so the caller finishes its current method first.
        foreach (Transform children in transform)
        {
            Destroy(children.gameObject);
        }

        Instantiate(_vctrPanelPrefub, transform);
    }

    public void ShowNewLeaguePanel()
    {
        foreach (Transform children in transform)
        {
            Destroy(children.gameObject);
        }

        Instantiate(newItemLeague, transform);
    }

    void ShowRateAppIfNeeded()
    {
        // Once AppRated is stored as 1, the dialog never shows again.
        if (PlayerPrefs.GetInt("AppRated", 0) == 1)
        {
            return;
        }

        var isCommandMatch = StaticBattleGenerator.LastResult.StartParams != null &&
                             StaticBattleGenerator.LastResult.StartParams.Type == BattleStartParamsType.CommandMatch;

        // Matches when StoryProgress equals either remote value; the defaults 14 and 20 apply when
        // Remote Settings has no such key.
        bool progress1 =
            PlayerDataManager.GetCurrentAccount().StoryProgress == RemoteSettings.GetInt("RateAppBattle1", 14) ||
            PlayerDataManager.GetCurrentAccount().StoryProgress == RemoteSettings.GetInt("RateAppBattle2", 20);

        if (progress1 && isCommandMatch)
        {
            // Instantiated without a parent, so clearing this controller's children does not
            // remove it.
            Instantiate(RateAppDialogPrefab);
        }
    }
}
