/*
 * Runs the league-reward chest screen shown after a win. Start decides whether a reward is due,
 * fills the hidden reward panel and applies the reward at once, or else hands back to the victory
 * panel through GameEndController. Clicking open chains unscaled LeanTween phases: a growing
 * shake, a swap to the open sprite, a shrink back, and a slide whose midpoint launches a star and
 * fades in the rewards. The take button then appears and leads to the new-league panel.
 */
using BattleGenerator;
using Game.Framework.Systems;
using GladiatorMainMenu;
using PeldaTia.Framework.Data.Properties;
using PeldaTia.Framework.Data.Profiles;
using PeldaTia.Framework.Data.Profiles.Items;
using UnityEngine;
using UnityEngine.UI;

public class UiControllerPanelLeagueReward : MonoBehaviour
{
    [SerializeField] private Transform rewardPanel;
    [SerializeField] private RectTransform rewardContainer;
    [SerializeField] private RewardElement prefabReward;

    private StoryLeagueProfile leagueProfile;
    private RewardProfile rewardProfile;

    [SerializeField] private Button openButton;
    [SerializeField] private Button takeButton;

    /// <summary>
    /// Guards OpenBoxClick so the sequence starts only once; Reset clears it.
    /// </summary>
    private bool launchedAnimation;

    /// <summary>
    /// The button that the fade callback is working on; it is set when a fade starts and cleared
    /// when that fade ends.
    /// </summary>
    private Button targetButton;


    [Header("Animation settings")]
    [SerializeField]
    private Image chestImage;

    [SerializeField]
    private Transform chestShine;

    /// <summary>
    /// Captured when the animation starts, so each phase offsets from the chest's resting position
    /// instead of accumulating.
    /// </summary>
    private Vector3 initialChestLocalPosition;
    private Vector3 initialChestShineLocalPosition;

    [SerializeField]
    private float openingAnimationAngle = 30f;

    /// <summary>
    /// Number of half-swings in the pre-opening shake.
    /// </summary>
    [SerializeField]
    private int openingFrames = 3;

    [SerializeField]
    private float preopeningTime = 2f;

    [SerializeField]
    private float openingScale = 1.4f;

    [SerializeField]
    private float openingTime = 1f;

    [SerializeField]
    private Vector3 openingAnimationOffset;

    [SerializeField]
    private float slideToLeftAnimationTime = 1f;

    [SerializeField]
    private Transform leftBoxPosition;

    [SerializeField]
    private float starAnimationStartNormalized = 0.5f;

    private bool usedStarAnimation;

    [SerializeField]
    private Image starImage;

    [SerializeField]
    private ParticleSystem starTrailParticle;

    /// <summary>
    /// Holds the star's world position despite its name; it is captured when the star animation
    /// starts.
    /// </summary>
    private Vector3 starInitialLocalPosition;

    [SerializeField]
    private float starSpeed = 100;

    private Image[] rewardImages;
    private Text[] rewardTexts;

    // Start is called before the first frame update
    void Start()
    {
        openButton.onClick.AddListener(OpenBoxClick);
        takeButton.onClick.AddListener(ShowNewLeaguePanel);
        takeButton.gameObject.SetActive(false);
        rewardPanel.gameObject.SetActive(false);


        // Tutorial
        if (StaticBattleGenerator.LastResult.StartParams != null &&
            StaticBattleGenerator.LastResult.StartParams.Type == BattleStartParamsType.Tutorial)
        {
            // The tutorial reward comes only once in-league tutorial progress has reached the
            // fight count; for example, progress 3 of 5 goes straight back to the victory panel.
            if (PlayerDataManager.GetTutorialProgressInLeague() >= PlayerDataManager.GetTutorialCountFight())
            {
                leagueProfile = PlayerDataManager.GetTutorialLeagueProfile();
                if (leagueProfile != null)
                {
                    rewardProfile = leagueProfile.StoryLeagueModel.RewardProfile;
                }
                else
                {
                    ShowVictoryPanel();
                    return;
                }

                foreach (var currencyProperty in rewardProfile.RewardModel.CurrencyReward)
                {
                    var element = Instantiate(prefabReward, rewardContainer);
                    element.Init(currencyProperty);
                }

                // The reward is applied when the screen starts, not when the chest is opened.
                PlayerDataManagerExtended.ApplyRewardProfile(rewardProfile);
            }
            else
            {
                ShowVictoryPanel();
            }


            return;
        }


        // A reward is due only when the last win moved the player into another league. For
        // example, if step 9 maps to league index 0 and step 10 to index 1, progress 10 rewards
        // the league of step 9.
        if (PlayerDataManager.GetLeagueIndexByProgress(PlayerDataManager.GetCurrentAccount().StoryProgress - 1) !=
            PlayerDataManager.GetLeagueIndexByProgress(PlayerDataManager.GetCurrentAccount().StoryProgress))
        {
            leagueProfile = PlayerDataManager.GetLeagueByProgress(PlayerDataManager.GetCurrentAccount().StoryProgress -
                                                                  1);
            if (leagueProfile != null)
            {
                rewardProfile = leagueProfile.StoryLeagueModel.RewardProfile;
            }
            else
            {
                // Falls back to the main story reward when no league profile exists for the
                // previous step.
                rewardProfile = PlayerDataManager.GetMainStory().StoryModel.RewardProfile;
            }

            foreach (var currencyProperty in rewardProfile.RewardModel.CurrencyReward)
            {
                var element = Instantiate(prefabReward, rewardContainer);
                element.Init(currencyProperty);
            }

            PlayerDataManagerExtended.ApplyRewardProfile(rewardProfile);
        }
        else
        {
            ShowVictoryPanel();
        }
    }


    // Переход обратно на VictiryPanel
    public void ShowVictoryPanel()
    {
        GameEndController.Instance.ShowVictoryPanel();
    }


    public void ShowNewLeaguePanel()
    {
        GameEndController.Instance.ShowNewLeaguePanel();
    }


    public void OpenBoxClick()
    {
        if (launchedAnimation)
        {
            return;
        }
        ShowRewardAnimation();
        HideButton(openButton);
        launchedAnimation = true;
    }

    private void HideButton(Button button)
    {
        targetButton = button;
        // Fades alpha from 1 to 0 over one second in unscaled time, then deactivates the button.
        LeanTween.value(this.gameObject, OnHideAnimationUpdate, 1, 0, 1f)
            .setIgnoreTimeScale(true)
            .setOnComplete(() =>
            {
                button.gameObject.SetActive(false);
                targetButton = null;
            });
    }

    private void OnHideAnimationUpdate(float value)
    {
        // Reads the shared targetButton field, so this works only while a fade has set it.
        SetAlpha(value, targetButton.image);
    }

    private void SetAlpha(float alpha, Image image)
    {
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
    }

    private void SetAlpha(float alpha, Text text)
    {
        text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
    }

    private void RevealButton(Button button)
    {
        targetButton = button;
        // Alpha is set to 0 before activating, so the button never shows a frame at full opacity.
        OnHideAnimationUpdate(0);
        button.gameObject.SetActive(true);
        LeanTween.value(this.gameObject, OnHideAnimationUpdate, 0, 1, 1f)
            .setIgnoreTimeScale(true)
            .setOnComplete(() =>
            {
                targetButton = null;
            });
    }


    [ContextMenu("ShowRewardAnimation")]
    private void ShowRewardAnimation()
    {
        initialChestLocalPosition = chestImage.transform.localPosition;
        initialChestShineLocalPosition = chestShine.transform.localPosition;

        LeanTween.value(this.gameObject, OnPreOpenAnimationUpdate, 0, 1, preopeningTime)
            .setIgnoreTimeScale(true)
            .setEaseInOutSine()
            .setOnComplete(OpenChestAnimation);
    }

    private void OnPreOpenAnimationUpdate(float value)
    {
        // With openingFrames 3 and angle 30, the sine argument spans 0 to 3π. The tilt peaks at
        // -30° at value 1/6 and +30° at 1/2, and returns to 0° at the end.
        var angle = -Mathf.Sin(value * Mathf.PI * openingFrames) * openingAnimationAngle;
        // Scale grows linearly from 1 to openingScale (1.4 by default), while the offset grows
        // from zero to openingAnimationOffset.
        var scale = 1 + value * (openingScale - 1);
        var offset = openingAnimationOffset * value;

        var chestTransform = chestImage.transform;
        chestTransform.localRotation = Quaternion.Euler(0, 0, angle);
        chestTransform.localScale = Vector3.one * scale;
        chestTransform.localPosition = initialChestLocalPosition + offset;
    }

    private void OpenChestAnimation()
    {
        if(leagueProfile !=null)
        {
            chestImage.sprite = leagueProfile.GetSprite(SpriteUsageTypes.BoxOpen);
        }
        else
        {
            chestImage.sprite = PlayerDataManager.GetMainStory().GetSprite(SpriteUsageTypes.BoxOpen);
        }
        

        LeanTween.value(this.gameObject, OnOpenAnimationUpdate, 0, 1, openingTime)
            .setIgnoreTimeScale(true)
            .setEaseInOutSine()
            .setOnComplete(SlideToLeftAnimation);
    }

    private void OnOpenAnimationUpdate(float value)
    {
        // Reverses the pre-open growth: at value 0 the chest keeps the end scale and offset, and
        // at 1 it is back to scale 1 at its resting position. Rotation stays at the 0° the shake
        // ended on.
        var scale = 1 + (1 - value) * (openingScale - 1);
        var offset = openingAnimationOffset * (1 - value);

        var chestTransform = chestImage.transform;
        chestTransform.localScale = Vector3.one * scale;
        chestTransform.localPosition = initialChestLocalPosition + offset;
    }

    private void SlideToLeftAnimation()
    {
        // Ease-out-back overshoots, so the value briefly exceeds 1 and the shine passes
        // leftBoxPosition before settling there.
        LeanTween.value(this.gameObject, OnSlideToLeftAnimationUpdate, 0, 1, slideToLeftAnimationTime)
            .setIgnoreTimeScale(true)
            .setEaseOutBack();
    }

    private void OnSlideToLeftAnimationUpdate(float value)
    {
        chestShine.localPosition = initialChestShineLocalPosition - value *
            (initialChestShineLocalPosition - leftBoxPosition.localPosition);
        // Fires once per run, when the eased value first passes starAnimationStartNormalized (just
        // after 0.5 by default).
        if(!usedStarAnimation && starAnimationStartNormalized < value)
        {
            StartStarAnimation();
            usedStarAnimation = true;
        }
    }

    /// <summary>
    /// Puts the chest, star and buttons back to their state before opening, and clears
    /// launchedAnimation so the sequence can run again.
    /// </summary>
    private void Reset()
    {
        chestShine.localPosition = initialChestShineLocalPosition;
        chestImage.transform.localPosition = initialChestLocalPosition;
        if(leagueProfile != null)
        {
            chestImage.sprite = leagueProfile.GetSprite(SpriteUsageTypes.Box);
        }
        else
        {
            chestImage.sprite = PlayerDataManager.GetMainStory().GetSprite(SpriteUsageTypes.Box);
        }
        
        chestImage.transform.rotation = Quaternion.identity;
        chestImage.transform.localScale = Vector3.one;
        usedStarAnimation = false;

        starImage.transform.position = starInitialLocalPosition;
        starTrailParticle.Stop();
        starImage.gameObject.SetActive(false);

        openButton.gameObject.SetActive(true);
        SetAlpha(1f, openButton.image);
        takeButton.gameObject.SetActive(false);
        rewardPanel.gameObject.SetActive(false);
        launchedAnimation = false;
    }


    private void StartStarAnimation()
    {
        starInitialLocalPosition = starImage.transform.position;
        starTrailParticle.Play();
        starImage.gameObject.SetActive(true);

        // The star moves right by starSpeed units over one second (50 units at halfway with the
        // default 100) and hides when done.
        LeanTween.value(this.gameObject, OnStarAnimationUpdate, 0, 1, 1f)
            .setIgnoreTimeScale(true)
            .setOnComplete(()=>{ starImage.gameObject.SetActive(false); });

        // The reward reveal starts together with the star, not after it.
        AppearRewardAnimation();
    }
    
    private void OnStarAnimationUpdate(float value)
    {
        starImage.transform.position = starInitialLocalPosition + Vector3.right * value * starSpeed;
    }

    private void AppearRewardAnimation()
    {
        // Cached for the fade callback, which runs on every tween update.
        rewardImages = rewardPanel.GetComponentsInChildren<Image>();
        rewardTexts = rewardPanel.GetComponentsInChildren<Text>();

        OnAppearRewardAnimationUpdate(0);

        rewardPanel.gameObject.SetActive(true);
        LeanTween.value(this.gameObject, OnAppearRewardAnimationUpdate, 0, 1, 1f)
            .setIgnoreTimeScale(true)
            .setOnComplete(()=>{RevealButton(takeButton);});
    }
    
    private void OnAppearRewardAnimationUpdate(float value)
    {
        foreach (var rewardImage in rewardImages)
        {
            SetAlpha(value, rewardImage);
        }

        foreach(var text in rewardTexts)
        {
            SetAlpha(value, text);
        }
    }

    private void OnDisable()
    {
        // Cancels every tween on this object, so no callback touches the buttons or rewards after
        // the panel is disabled.
        LeanTween.cancel(this.gameObject);
    }
}
