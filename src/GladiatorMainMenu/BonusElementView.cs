/*
 * Displays one tournament bonus card and reports when the player picks it. BonusPanel supplies the
 * profile through Init and listens to OnSelected. A card stays selected, scaled to 1.1, until
 * Deselect resets it, and clicks in between are ignored. Colors and the amount backdrop follow the
 * bonus's target type. SetAlpha fades the card's Text and Image components for the panel's appear
 * animation.
 */
using PeldaTia;
using System;
using Game.Framework.Systems;
using BattleGenerator;
using DZ_RPG_Engine;
using PeldaTia.Framework.Data.Maps.Items;
using PeldaTia.Framework.Data.Models.Items;
using PeldaTia.Framework.Data.Profiles.Items;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu
{
    public class BonusElementView : MonoBehaviour
    {
        private TournamentBonusProfile profile;

        [SerializeField] private Image bonusCardImage;
        [SerializeField] private Text bonusCardText;
        [SerializeField] private Button selectButton;
        /// <summary>
        /// Self-targeted bonuses use the first color and sprite below, Others-targeted bonuses the
        /// second.
        /// </summary>
        [SerializeField] private Color selfBonusColor;
        [SerializeField] private Color enemyBonusColor;
        [SerializeField] private Image amountBackImage;
        [SerializeField] private Text amountText;
        [SerializeField] private Sprite selfBonusAmountBack;
        [SerializeField] private Sprite enemyBonusAmountBack;

        private bool selected;
        /// <summary>
        /// Cached once in Awake from this object and its active children; components activated or
        /// added later are not faded by SetAlpha.
        /// </summary>
        private Text[] texts;
        private Image[] images;

        public event Action<BonusElementView> OnSelected;

        public TournamentBonusProfile Profile
        {
            get { return profile; }
        }

        void Awake()
        {
            InitFields();
            InitCommandButtons();
        }

        private void InitFields()
        {
            texts = GetComponentsInChildren<Text>();
            images = GetComponentsInChildren<Image>();
        }

        private void InitCommandButtons()
        {
            // The button is optional; a card without one can never raise OnSelected.
            if (selectButton == null)
            {
                return;
            }
            selectButton.onClick.AddListener(Select);
        }

        private void Select()
        {
            if (selected)
            {
                return;
            }

            // The card is marked selected before the event is raised, so a repeat click triggered
            // from a handler is ignored.
            selected = true;
            if (OnSelected != null)
            {
                OnSelected(this);
            }

            LaunchSelectAnimation();
        }

        private void LaunchSelectAnimation()
        {
            transform.localScale = Vector3.one * 1.1f;
        }

        public void Init(TournamentBonusProfile profile)
        {
            // Passing null keeps the previous visuals, because UpdateView returns early on a null
            // profile.
            this.profile = profile;

            UpdateView();
        }

        private void UpdateView()
        {
            if (profile == null)
            {
                return;
            }

            UpdateCardImage();
            UpdateCardText();
            UpdateAmountBack();
            UpdateAmount();
        }

        private void UpdateCardImage()
        {
            bonusCardImage.sprite = profile.GetSprite(PeldaTia.Framework.Data.Properties.SpriteUsageTypes.Big);
        }

        private void UpdateCardText()
        {
            bonusCardText.text = XLocalize.XLocalization.Get(profile.Description);
            // Target types other than SelfPlayer and Others keep whatever color the text already
            // had.
            if (profile.TournamentBonusModel.TargetType == TargetType.SelfPlayer)
            {
                bonusCardText.color = selfBonusColor;
            }
            if (profile.TournamentBonusModel.TargetType == TargetType.Others)
            {
                bonusCardText.color = enemyBonusColor;
            }
        }

        private void UpdateAmountBack()
        {
            if (amountBackImage == null)
            {
                return;
            }
            if (profile.TournamentBonusModel.TargetType == TargetType.SelfPlayer)
            {
                amountBackImage.sprite = selfBonusAmountBack;
            }
            if (profile.TournamentBonusModel.TargetType == TargetType.Others)
            {
                amountBackImage.sprite = enemyBonusAmountBack;
            }
        }

        private void UpdateAmount()
        {
            if (amountText == null) { return; }
            // Shows the current tournament user's accumulated amount for this card's target and
            // stat, not a value stored on the card. The amount is truncated to an int and shown
            // without sign, e.g. -7.6 shows as 7.
            int amount = (int)PlayerDataManager.GetCurrentTournamentUser().GetBonusAmount(
                profile.TournamentBonusModel.TargetType,
                profile.TournamentBonusModel.StatType);
            amountText.text = Math.Abs(amount).ToString();
            if (profile.TournamentBonusModel.TargetType == TargetType.SelfPlayer)
            {
                amountText.color = selfBonusColor;
            }
            if (profile.TournamentBonusModel.TargetType == TargetType.Others)
            {
                amountText.color = enemyBonusColor;
            }
        }

        public void Deselect()
        {
            selected = false;
            CancelSelectAnimations();
        }

        private void CancelSelectAnimations()
        {
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Only alpha changes; the RGB set by UpdateCardText and UpdateAmount is kept.
        /// </summary>
        public void SetAlpha(float value)
        {
            if (texts != null)
            {
                foreach (var item in texts)
                {
                    item.color = new Color(item.color.r, item.color.g, item.color.b, value);
                }
            }
            if (images != null)
            {
                foreach (var item in images)
                {
                    item.color = new Color(item.color.r, item.color.g, item.color.b, value);
                }
            }
        }
    }
}
