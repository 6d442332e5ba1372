/*
 * Tracks stat upgrades the player has queued but not yet paid for: a count per stat, their summed
 * gold cost, and the gold left after that cost. CharacterParamsSetting buttons call the Update
 * counter methods with a step's price and read Residue to decide whether a step is affordable.
 * ConfirmPurchaseStat deducts the gold, saves and raises OnParameterUpgraded, while
 * CancelPurchaseStat clears the queue and raises OnCancelEvent. The last enabled card is published
 * as Instance, which those buttons use. While an in-app purchase window is open the game data is
 * unloaded, and the pending steps are added back when it closes.
 */
using System;
using UnityEngine.UI;

public class CharacterParamsCard : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Static, so subscribers outlive any one card. It is raised only after a confirmed purchase
    /// has been saved.
    /// </summary>
    public static System.Action OnParameterUpgraded;


    public delegate void OnCancelDelegate();

    public event OnCancelDelegate OnCancelEvent;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _totalCard;
    [UnityEngine.SerializeField]
    private Text _healthCounterText;
    [UnityEngine.SerializeField]
    private Text _strengthCounterText;
    [UnityEngine.SerializeField]
    private Text _enduranceCounterText;
    [UnityEngine.SerializeField]
    private Text _totalText;

    /// <summary>
    /// Pending steps per stat. Each step matches one point that the setting button has already
    /// written into the character's stat.
    /// </summary>
    private int _healthCounter = 0;
    private int _strengthCounter = 0;
    private int _enduranceCounter = 0;
    /// <summary>
    /// Sum of the prices passed to the Update methods. _residue is current gold minus this sum, so
    /// 500 gold with 100 pending leaves 400.
    /// </summary>
    private int _totalGold = 0;
    private int _residue;

    public static CharacterParamsCard Instance;

    public int Residue
    {
        get { return _residue; }
    }

    private void OnEnable()
    {
        Instance = this;
        // Counters and the total are not reset here, so a queue left from an earlier enable
        // carries over and the residue is computed against it.
        _totalText.text = string.Empty + _totalGold;
        _residue = GameData.GetGameData().CurrentGold - _totalGold;
        _healthCounterText.gameObject.SetActive(false);
        _strengthCounterText.gameObject.SetActive(false);
        _enduranceCounterText.gameObject.SetActive(false);
        _totalCard.SetActive(false);

        // The camera switch runs 0.1 s after enabling. Invoke finds SetCamera by its name, so
        // renaming that method silently stops the call.
        Invoke("SetCamera", 0.1f);

        InAppsManager.OnStartManager += OnInappWindowOpened;
        InAppsManager.OnEndManager += OnInappWindowClosed;
    }

    private void SetCamera()
    {
        ArmoryMenuCameraController.Instance.OnCharStatMenu();
    }

    private void OnDisable()
    {

        InAppsManager.OnStartManager -= OnInappWindowOpened;
        InAppsManager.OnEndManager -= OnInappWindowClosed;
    }

    private void OnInappWindowOpened()
    {
        // Drops the loaded game data while the purchase window is open. OnInappWindowClosed then
        // works on whatever GetGameData returns afterwards.
        GameData.Unload();
    }

    private void OnInappWindowClosed()
    {
        // Recomputes the residue from the gold held after the purchase, then adds the pending
        // steps onto the stats of the data now returned so the queued upgrades stay applied.
        _residue = GameData.GetGameData().CurrentGold - _totalGold;
        GameData.GetGameData().MainCharacter.MaxHealth += _healthCounter;
        GameData.GetGameData().MainCharacter.MaxSterngth += _strengthCounter;
        GameData.GetGameData().MainCharacter.MaxEndurence += _enduranceCounter;
    }

    /// <summary>
    /// Queues one health step costing addedGold, with no affordability check;
    /// CharacterParamsSetting calls it only in its Availible state. The counter shows steps times
    /// 10 to match the ×10 health display, so 3 steps show 30.
    /// </summary>
    public void UpdateHealthCounter(int addedGold)
    {
        _totalCard.SetActive(true);
        _healthCounter++;
        _totalGold += addedGold;
        _residue -= addedGold;
        _totalText.text = string.Empty + _totalGold;
        _healthCounterText.gameObject.SetActive(true) ;
        _healthCounterText.text = string.Empty + _healthCounter * 10;
    }

    /// <summary>
    /// Works like UpdateHealthCounter, but the counter text shows the raw number of steps.
    /// </summary>
    public void UpdateStrengthCounter(int addedGold)
    {
        _totalCard.SetActive(true);
        _strengthCounter++;
        _totalGold += addedGold;
        _residue -= addedGold;
        _totalText.text = string.Empty + _totalGold;
        _strengthCounterText.gameObject.SetActive(true);
        _strengthCounterText.text = string.Empty + _strengthCounter;

    }

    public void UpdateEnduranceCounter(int addedGold)
    {
        _totalCard.SetActive(true);
        _enduranceCounter++;
        _totalGold += addedGold;
        _residue -= addedGold;
        _totalText.text = string.Empty + _totalGold;
        _enduranceCounterText.gameObject.SetActive(true);
        _enduranceCounterText.text = string.Empty + _enduranceCounter;
    }

    /// <summary>
    /// Character stats already include the pending steps. Each loop reports one analytics event per
    /// step, with the level that step reached, oldest step first.
    /// </summary>
    public void ConfirmPurchaseStat()
    {
        for (int i = _healthCounter; i > 0; i--)
        {
            // Example: MaxHealth 15 with 2 pending steps sends Upgrade_HP_14 then Upgrade_HP_15.
            MediatorUnityAnalytics.SendEvent("Upgrade_HP_" + (GameData.GetGameData().MainCharacter.MaxHealth - i + 1), AnalyticEventOnBtnUp.dictionryForAnalityc);
        }


        for (int i = _strengthCounter; i > 0; i--)
        {
            MediatorUnityAnalytics.SendEvent("Upgrade_ST_" + (GameData.GetGameData().MainCharacter.MaxSterngth - i + 1), AnalyticEventOnBtnUp.dictionryForAnalityc);
        }

        for (int i = _enduranceCounter; i > 0; i--)
        {
            MediatorUnityAnalytics.SendEvent("Upgrade_EN_" + (GameData.GetGameData().MainCharacter.MaxEndurence - i + 1), AnalyticEventOnBtnUp.dictionryForAnalityc);
        }

        _healthCounter = 0;
        _strengthCounter = 0;
        _enduranceCounter = 0;
        // Gold is deducted and saved only here; the stat points themselves were written earlier by
        // the setting buttons.
        GameData.GetGameData().CurrentGold -= _totalGold;
        GameData.GetGameData().Save();
        _totalGold = 0;
        // Nothing is pending now, so all current gold is available.
        _residue = GameData.GetGameData().CurrentGold;
        _totalText.text = string.Empty + _totalGold;

        _healthCounterText.gameObject.SetActive(false);
        _strengthCounterText.gameObject.SetActive(false);
        _enduranceCounterText.gameObject.SetActive(false);
        _totalCard.SetActive(false);

        if (OnParameterUpgraded != null)
        {
            OnParameterUpgraded();
        }
    }

    public void CancelPurchaseStat()
    {
        // Clears the queue and its display without charging gold. This method does not roll back
        // the stat values; OnCancelEvent lets listeners redraw them.
        _healthCounter = 0;
        _strengthCounter = 0;
        _enduranceCounter = 0;
        _totalGold = 0;
        _residue = GameData.GetGameData().CurrentGold;
        _totalText.text = string.Empty + _totalGold;
        _healthCounterText.gameObject.SetActive(false);
        _strengthCounterText.gameObject.SetActive(false);
        _enduranceCounterText.gameObject.SetActive(false);
        StaticCharacterCustomizator.Unload();

        OnCancelEvent?.Invoke();

        _totalCard.SetActive(false);
    }

    void OnDestroy()
    {
        // Destroying the card without confirming discards the pending queue, so it is not charged
        // later.
        CancelPurchaseStat();
    }
}
