/*
 * Drives a collapsible message panel with LeanTween. Showing a message grows the panel from its
 * minimum size, first vertically and then horizontally, and reveals the text. After a hold time it
 * shrinks back in reverse order and leaves only the show-message button, which replays the
 * animation. The progress of each axis is kept in two time fields, so an interrupted tween resumes
 * from the current size instead of restarting. All tweens are attached to this game object, so
 * CancelAnimations stops the growth, the hold timer and the shrink together.
 */
using System;
using PeldaTia;
using UnityEngine;
using UnityEngine.UI;

namespace NorvoLor
{
    public class MessagePanelController : MonoBehaviour
    {
        [SerializeField]
        private Text messageText;
        [SerializeField]
        private Button showMessageButton;
        [SerializeField]
        private Transform topPosition;
        [SerializeField]
        private Transform bottomPosition;
        [SerializeField]
        private Vector2 minPanelSize;
        [SerializeField]
        private Vector2 maxPanelSize;

        /// <summary>
        /// Full durations, in seconds, of the vertical and horizontal growth phases.
        /// </summary>
        private float appearingVerticalTime = 0.3f;
        private float appearingHorizontalTime = 0.7f;

        private Image[] images;
        private Text[] texts;

        /// <summary>
        /// Seconds of each phase already covered; dividing by the full duration gives the current
        /// size fraction on that axis, shared by the appear and disappear paths.
        /// </summary>
        private float currentAppearingVerticalTime;
        private float currentAppearingHorizontalTime;

        private RectTransform rectTransform;

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            showMessageButton.onClick.AddListener(StartAppearingAnimation);

            // Starts collapsed at minPanelSize.
            SetSize(0, 0);
        }

        public void SetPosition(MessageBoxPositionType positionType)
        {
            switch (positionType)
            {
                case MessageBoxPositionType.bottom:
                    transform.localPosition = bottomPosition.localPosition;
                    break;
                case MessageBoxPositionType.top:
                    transform.localPosition = topPosition.localPosition;
                    break;
                // Keeps whatever position the panel already has.
                case MessageBoxPositionType.custom:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(positionType.ToString(), positionType, null);
            }
        }

        public void SetMessage(string messageKey)
        {
            // An empty key hides the panel. The text is set before StartAppearingAnimation because
            // the hold time is chosen from its length.
            if (messageKey != string.Empty)
            {
                this.gameObject.SetActive(true);
                messageText.text = XLocalization.Get(messageKey);
                StartAppearingAnimation();
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        private void StartAppearingAnimation()
        {
            CancelAnimations();

            gameObject.SetActive(true);
            messageText.gameObject.SetActive(false);
            showMessageButton.gameObject.SetActive(false);

            // Started after the cancel above, so the hold time always counts from the latest show.
            StartDisappearingDownCounter();

            // Resumes rather than restarts, tweening from fraction current/total to 1 over the
            // remaining time. Example: cancelled halfway through the 0.3 s vertical phase, it
            // tweens 0.5 to 1 over 0.15 s. When the panel is already fully open, both durations
            // come out as zero.
            LeanTween.value(this.gameObject, (float x) => OnVerticalAppearingAnimationUpdate(x), currentAppearingVerticalTime / appearingVerticalTime, 1, appearingVerticalTime - currentAppearingVerticalTime)
                .setIgnoreTimeScale(true).setOnComplete(() => {
                LeanTween.value(this.gameObject, (float x) => OnHorizontalAppearingAnimationUpdate(x), currentAppearingHorizontalTime / appearingHorizontalTime, 1, appearingHorizontalTime - currentAppearingHorizontalTime)
                    .setIgnoreTimeScale(true).setEaseInOutCubic().setOnComplete(() =>
                    {
                        messageText.gameObject.SetActive(true);
                    });
            });
        }

        private void OnVerticalAppearingAnimationUpdate(float value)
        {
            SetSize(currentAppearingHorizontalTime / appearingHorizontalTime, value);
            currentAppearingVerticalTime = appearingVerticalTime * value;
        }

        private void OnHorizontalAppearingAnimationUpdate(float value)
        {
            SetSize(value, currentAppearingVerticalTime / appearingVerticalTime);
            currentAppearingHorizontalTime = appearingHorizontalTime * value;
        }

        private void SetSize(float xPercent, float yPercent)
        {
            // Linear between min and max on each axis. For example, min (100,40), max (500,200)
            // and fractions (0.5,1) give (300,200).
            rectTransform.sizeDelta = minPanelSize + new Vector2((maxPanelSize.x - minPanelSize.x) * xPercent, (maxPanelSize.y - minPanelSize.y) * yPercent);
        }

        private void StartDisappearingDownCounter()
        {
            // Messages longer than 75 characters stay 10 seconds and shorter ones 5, counted in
            // real time.
            float staythetime = messageText.text.Length > 75 ? 10 : 5;
            LeanTween.value(this.gameObject, (float x) => { }, 0, 1, staythetime)
                .setIgnoreTimeScale(true).setOnComplete(StartDisappearingAnimation);
        }

        private void StartDisappearingAnimation()
        {
            CancelAnimations();
            
            messageText.gameObject.SetActive(false);

            // Shrinks horizontally, then vertically, each over the seconds already spent growing
            // on that axis, so a half-grown panel closes in half the time.
            LeanTween.value(this.gameObject, (float x) => OnHorizontalAppearingAnimationUpdate(x), currentAppearingHorizontalTime / appearingHorizontalTime, 0, currentAppearingHorizontalTime)
                .setIgnoreTimeScale(true).setEaseInOutCubic().setOnComplete(() => {
                    LeanTween.value(this.gameObject, (float x) => OnVerticalAppearingAnimationUpdate(x), currentAppearingVerticalTime / appearingVerticalTime, 0, currentAppearingVerticalTime)
                        .setIgnoreTimeScale(true).setOnComplete(() =>
                        {
                            showMessageButton.gameObject.SetActive(true);
                            // Deactivating triggers OnDisable, which cancels any tweens left on
                            // this object.
                            gameObject.SetActive(false);
                        });
                });
        }

        private void SetAlpha(float value)
        {
            if (images == null)
            {
                images = GetComponentsInChildren<Image>();
            }

            if (texts == null)
            {
                texts = GetComponentsInChildren<Text>();
            }
            
            foreach (Image image in images)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, value);
            }

            foreach (Text text in texts)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, value);
            }
        }

        private void CancelAnimations()
        {
            LeanTween.cancel(this.gameObject);
        }

        void OnDisable()
        {
            CancelAnimations();
        }
    }
}
