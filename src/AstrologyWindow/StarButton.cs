/*
 * A single clickable star in a constellation. Start wires the attached Button's click to Select,
 * which raises Selected with this star. SetStatus stores a quest status and redraws the fire
 * image. The index field is set in the inspector, and ConstellationPanel reads it as the star's
 * position in its constellation.
 */
using System;
using PeldaTia;
using UnityEngine;
using UnityEngine.UI;

namespace AstrologyWindow
{
    public class StarButton : MonoBehaviour
    {
        [SerializeField]
        public int index;
        [SerializeField]
        private Image starFireImage;
        [SerializeField]
        private Sprite passedSprite;
        [SerializeField]
        private Sprite currentSprite;

        private DailyQuestStatusType status;

        public event Action<StarButton> Selected;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(Select);
        }

        public void SetStatus(DailyQuestStatusType status)
        {
            this.status = status;
            UpdateView();
        }

        public void Select()
        {
            Selected?.Invoke(this);
        }

        /// <summary>
        /// Completed and Rewarded are the only statuses that show the fire image, using the current
        /// and passed sprites. None, InProgress and Unknown hide it, and any other value throws.
        /// </summary>
        private void UpdateView()
        {
            switch (status)
            {
                case DailyQuestStatusType.None:
                case DailyQuestStatusType.InProgress:
                    starFireImage.gameObject.SetActive(false);
                    break;
                case DailyQuestStatusType.Completed:
                    starFireImage.gameObject.SetActive(true);
                    starFireImage.sprite = currentSprite;
                    break;
                case DailyQuestStatusType.Rewarded:
                    starFireImage.gameObject.SetActive(true);
                    starFireImage.sprite = passedSprite;
                    break;
                case DailyQuestStatusType.Unknown:
                    starFireImage.gameObject.SetActive(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
