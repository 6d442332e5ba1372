/*
 * Displays a reward popup loaded from Resources. It creates one RewardElement per reward item id
 * and per currency reward, plays a staggered appear animation, and when the reward is claimed
 * fades out and destroys itself. ShowRewardWindow instantiates the prefab, stores it in the static
 * instance field and calls Init. Init wires the buttons, sets the texts, spawns the elements and
 * starts the appear tween. The appearingAnimation flag is shared by the tween's completion, the
 * skip button and Back, so the finishing step takes effect once. Claiming disables input and
 * decorative graphics before all elements tween from visible to hidden together.
 */
using System.Collections.Generic;
using PeldaTia;
using PeldaTia.Framework.Data.Profiles.Items;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu
{
    public class TournamentRewardWindow : MonoBehaviour, IBackHandler
    {
        public static TournamentRewardWindow instance;

        [SerializeField] private Image[] excessGraphics;
        [SerializeField] private GameObject[] excessGameObjects;
        [SerializeField] private Button completeAnimationButton;
        [SerializeField] private Button getButton;

        [SerializeField] private RectTransform rewardContainer1;
        [SerializeField] private RectTransform rewardContainer2;
        [SerializeField] private RewardElement rewardElementPrefab;

        [SerializeField] private Text placeText;
        [SerializeField] private Text descriptionText;

        /// <summary>
        /// Resources path of the window prefab.
        /// </summary>
        private static string rewardWindowResourceFolder = "TournamentRewardWindow";

        private bool appearingAnimation;
        private List<RewardElement> rewardElements = new List<RewardElement>();
        /// <summary>
        /// Seconds between the start of one element's appear animation and the next;
        /// GetRewardAppearingTime uses it as well.
        /// </summary>
        private float animationElementDelay = 0.5f;

        public static TournamentRewardWindow ShowRewardWindow(RewardProfile rewardProfile)
        {
            var sourceObject = Resources.Load<TournamentRewardWindow>(rewardWindowResourceFolder);
            instance = Instantiate(sourceObject);
            instance.Init(rewardProfile);
            return instance;
        }

        private void Init(RewardProfile rewardProfile)
        {
            InitCommandButtons();
            InitTexts(rewardProfile);
            InitReward(rewardProfile);

            LaunchRewardAppearingAnimation();
        }

        private void InitCommandButtons()
        {
            completeAnimationButton.onClick.AddListener(FastFinishRewardAppearing);
            getButton.onClick.AddListener(OnClickGetRewardButton);
        }

        /// <summary>
        /// For Tournament2 and Arena, Description holds the place: it is shown as is and also
        /// substituted for "{[place]}" in a localized template. For any other source, the place
        /// shows "1" and Description is used as a localization key.
        /// </summary>
        private void InitTexts(RewardProfile rewardProfile)
        {
            if(rewardProfile.RewardModel.RewardSource == RewardSource.Tournament2)
            {
                placeText.text = rewardProfile.Description;
                descriptionText.text = XLocalization.Get("Tournament2@place").Replace("{[place]}", rewardProfile.Description);
            }
            else if(rewardProfile.RewardModel.RewardSource == RewardSource.Arena)
            {
                placeText.text = rewardProfile.Description;
                descriptionText.text = XLocalization.Get("Arena@place").Replace("{[place]}", rewardProfile.Description);
            }
            else 
            {
                placeText.text = "1";
                descriptionText.text = XLocalization.Get(rewardProfile.Description);
            }
        }

        /// <summary>
        /// Items are counted first, then currency rewards. The first four elements go to
        /// rewardContainer1 and the rest to rewardContainer2, which is shown only when there are
        /// more than four. With 3 items and 2 currencies, the second currency goes to
        /// rewardContainer2.
        /// </summary>
        private void InitReward(RewardProfile rewardProfile)
        {
            var elementsAmount = 0;
            foreach (int rewardItemId in rewardProfile.RewardModel.ItemsIds)
            {
                elementsAmount++;
                RectTransform container = elementsAmount <= 4 ? rewardContainer1 : rewardContainer2;

                var spawnedRewardElement = Instantiate(rewardElementPrefab, container);
                spawnedRewardElement.Init(rewardItemId);
                rewardElements.Add(spawnedRewardElement);
            }

            foreach (var currencyReward in rewardProfile.RewardModel.CurrencyReward)
            {
                elementsAmount++;
                RectTransform container = elementsAmount <= 4 ? rewardContainer1 : rewardContainer2;

                var spawnedRewardElement = Instantiate(rewardElementPrefab, container);
                spawnedRewardElement.Init(currencyReward);
                rewardElements.Add(spawnedRewardElement);
            }

            rewardContainer2.gameObject.SetActive(elementsAmount > 4);
        }

        /// <summary>
        /// The last element starts after (count - 1) delays and then needs one second to go from 0
        /// to 1. For example, 5 elements take 4 * 0.5 + 1 = 3 seconds.
        /// </summary>
        private float GetRewardAppearingTime()
        {
            return (rewardElements.Count - 1) * animationElementDelay + 1f;
        }
        
        /// <summary>
        /// The value is tweened from 0 to the total time over that same number of seconds, so it
        /// equals the elapsed seconds. The call with 0 hides every element before the first frame.
        /// Ignoring time scale keeps the tween running while the game is paused.
        /// </summary>
        private void LaunchRewardAppearingAnimation()
        {
            float rewardAppearingTime = GetRewardAppearingTime();
            appearingAnimation = true;

            OnAppearingAnimationUpdate(0);
            LeanTween.value(gameObject, OnAppearingAnimationUpdate, 0, rewardAppearingTime, rewardAppearingTime)
                .setIgnoreTimeScale(true).setOnComplete(FastFinishRewardAppearing);
        }

        /// <summary>
        /// Element i lags by i * delay and is clamped later, so at 1.5 s element 2 receives 0.5 and
        /// element 4 receives 0 (clamped from -0.5).
        /// </summary>
        private void OnAppearingAnimationUpdate(float value)
        {
            for (int i = 0; i < rewardElements.Count; i++)
            {
                rewardElements[i].SetAnimationValue(value - i * animationElementDelay);
            }
            Debug.Log("Animation update with " + value);
        }

        /// <summary>
        /// Jumps every element to its final, fully visible state. The flag is cleared before the
        /// cancel, so a completion callback fired by cancelling returns at the guard.
        /// </summary>
        private void FastFinishRewardAppearing()
        {
            if (!appearingAnimation)
                return;

            OnAppearingAnimationUpdate(GetRewardAppearingTime());
            appearingAnimation = false;
            LeanTween.cancel(gameObject, true);
            completeAnimationButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Input and decorative graphics are turned off before the fade, so nothing can be clicked
        /// again while the window disappears.
        /// </summary>
        private void OnClickGetRewardButton()
        {
            DisableRaycasting();
            DisableExcessRendering();
            LaunchRewardDisappearingAnimation();
        }

        private void DisableRaycasting()
        {
            GraphicRaycaster graphicRaycaster = GetComponent<GraphicRaycaster>();
            if (graphicRaycaster != null)
            {
                graphicRaycaster.enabled = false;
            }
        }

        private void DisableExcessRendering()
        {
            foreach (var currentGraphics in excessGraphics)
            {
                currentGraphics.enabled = false;
            }
            foreach (var gObject in excessGameObjects)
            {
                gObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// All elements fade and rise together from 1 to 0 over one second, and then the window
        /// destroys itself.
        /// </summary>
        private void LaunchRewardDisappearingAnimation()
        {
            LeanTween.value(gameObject, OnDisappearingAnimationUpdate, 1, 0, 1)
                .setIgnoreTimeScale(true).setOnComplete(Destroy);
        }

        private void OnDisappearingAnimationUpdate(float value)
        {
            for (int i = 0; i < rewardElements.Count; i++)
            {
                rewardElements[i].SetAnimationValue(value);
            }
        }

        /// <summary>
        /// Parameterless wrapper so it can be passed to setOnComplete.
        /// </summary>
        private void Destroy()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// While the appear animation is running, the first Back only skips it and returns false;
        /// after that, Back claims the reward and returns true.
        /// </summary>
        public bool Back()
        {
            if (appearingAnimation)
            {
                FastFinishRewardAppearing();
                return false;
            }
            OnClickGetRewardButton();
            return true;
        }

        /// <summary>
        /// Stops any tweens still running on this object so they do not touch destroyed elements.
        /// </summary>
        private void OnDestroy()
        {
            LeanTween.cancel(gameObject);
        }  
    }
}
