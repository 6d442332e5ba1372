/*
 * Renders one arena card in the death-match list from an ArenaConfiguration: glory gain and loss,
 * bet, net reward, arena art and an optional energy-drop chance. It then keeps the glory counter,
 * hint and lock image in step with gold and glory changes. Init must run before Start, because
 * Start reads the config for the title and subscribes the events that call UpdateCard. Meeting the
 * glory threshold on a config not yet marked Unlocked plays a chain-breaking animation once and
 * sets that flag on the config object.
 */
using System;
using System.Collections;
using GG_Audio;
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;

public class DeathmatchCard : MonoBehaviour
{
	[SerializeField] private Text _arenaTitleText;
	[SerializeField] private Text _gloryText;
	[SerializeField] private Text _winGloryText;
	[SerializeField] private Text _loseGloryText;
	[SerializeField] private Text _betText;
	[SerializeField] private Text _rewardText;
	[SerializeField] private Image _arenaImage;
	[SerializeField] private Image _lockArenaImage;
	[SerializeField] private Text _hintText;
	[SerializeField] private GameObject _lockAnimContainer;

    [SerializeField]
    private RectTransform line;
    [SerializeField]
    private RectTransform arenaEnergyDropPanel;
    [SerializeField]
    private Text arenaEnergyChanceDropText;
    [SerializeField]
    private Color astrologyColor;

	private ArenaConfiguration _config;

	public ArenaConfiguration Config
	{
		get { return _config; }
	}

	public void Init(ArenaConfiguration config)
	{
        _config = config;
		// The displayed win glory is the config value plus 5. The reward label is net of the bet:
		// Reward 500 with Bet 200 shows 300.
		_winGloryText.text = (_config.AddGloryForWin + 5).ToString();
		_loseGloryText.text = _config.RemoveGloryForLose.ToString();
		_betText.text = _config.Bet.ToString();
        _rewardText.text = (_config.Reward - _config.Bet).ToString();
		_arenaImage.sprite = _config.ArenaSprite;
		_lockArenaImage.sprite = _config.ArenaLockSprite;

        // The energy chance replaces the divider line only when tournaments are available and the
        // chance is positive; an astrology booster shows 100% in its own colour.
        if (PlayerDataManager.IsTournamentAvailable() && config.energyRewardChance > 0)
        {
            this.arenaEnergyDropPanel.gameObject.SetActive(true);
            this.line.gameObject.SetActive(false);
            if (PlayerDataManager.GetBoosterProperty(PeldaTia.BoosterType.AstrologyBooster).Count > 0)
            {
                this.arenaEnergyChanceDropText.text = "100%";
                this.arenaEnergyChanceDropText.color = this.astrologyColor;
            }
            else
            {
                // energyRewardChance is a fraction, so 0.25 formats as 25%.
                this.arenaEnergyChanceDropText.text = String.Format("{0:F0}%", _config.energyRewardChance * 100);
            }
        }
        else
        {
            this.arenaEnergyDropPanel.gameObject.SetActive(false);
            this.line.gameObject.SetActive(true);
        }

        UpdateCard(GameData.GetGameData().CurrentGold);
	}

	private void Start()
	{
		_arenaTitleText.text = XLocalization.Get(_config.ArenaName);
		GameData.OnGoldChanged += UpdateCard;
		GameData.OnArenaGloryChanged += OnArenaGloryChanged;

		_lockAnimContainer.SetActive(false);
	}

	private void OnArenaGloryChanged(int oldValue, int newValue)
	{
		UpdateCard(GameData.GetGameData().CurrentGold);
	}

	private void OnDestroy()
	{
		GameData.OnGoldChanged -= UpdateCard;
		GameData.OnArenaGloryChanged -= OnArenaGloryChanged;
	}

	private void UpdateCard(int gold)
	{
		// Progress is capped for display: 1200 glory with MaxGloryProgress 1000 shows 1000/1000.
		var currGlory = Mathf.Clamp(PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint, 0, _config.MaxGloryProgress);
		_gloryText.text = $"{currGlory.ToString()}/{_config.MaxGloryProgress.ToString()}";

		if (GameData.GetGameData().CurrentGold < _config.Bet)
		{
			_hintText.gameObject.SetActive(true);
			_hintText.text = XLocalization.Get("DMCardBuyButtonHint");
		}
		else
		{
			_hintText.gameObject.SetActive(false);
		}

		//блокировка арены
		if (PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint >= _config.NeedGlory)
		{
			_lockArenaImage.gameObject.SetActive(false);
		}
		else
		{
			// A locked card replaces the gold hint with the missing glory, substituted for $N$:
			// NeedGlory 300 with 120 glory shows 180.
			_lockArenaImage.gameObject.SetActive(true);
			_hintText.gameObject.SetActive(true);
			_hintText.text = XLocalization.Get("DMCardNotEnoughGloryHint").Replace("$N$", (_config.NeedGlory - PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint).ToString());
		}

		//анимация цепей
		if (PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint >= _config.NeedGlory && !_config.Unlocked)
		{
			StartCoroutine(UnlockAnim());

			// Setting the flag on the config keeps the animation from replaying, and anything else
			// holding the same config object sees the change.
			_config.Unlocked = true;
		}
	}

	IEnumerator UnlockAnim()
	{
		// Shows the lock for a quarter second, then swaps it for loose chain pieces that are
		// hidden again after five seconds.
		_lockArenaImage.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.25f);

		_lockArenaImage.gameObject.SetActive(false);
		_lockAnimContainer.SetActive(true);

		AudioEffectAsset.Inst.Play(AudioEffectsTypes.breakChain);

		foreach (Transform child in _lockAnimContainer.transform)
		{
			// The z of insideUnitSphere is dropped when it becomes a 2D force, so each piece gets
			// an impulse of up to 100 in x and y.
			child.GetComponent<Rigidbody2D>().AddForce(UnityEngine.Random.insideUnitSphere * 100, ForceMode2D.Impulse);
		}

		yield return new WaitForSeconds(5f);

		_lockAnimContainer.SetActive(false);
	}


	private void OnDisable()
	{
		// Clears the shared gold shortfall whenever a card is disabled.
		InAppsManager.difficitGold = 0;
	}
}
