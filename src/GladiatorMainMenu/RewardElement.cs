/*
 * Shows one reward entry, an icon with an amount, and animates it sliding down into place while it
 * fades in. The Init overloads fill it from a shop item index, an item profile or a currency
 * reward; item rewards always show an amount of 1. SetAnimationValue clamps its input to 0..1,
 * raises both parts by (1 - value) times animationHeight above their resting positions, and sets
 * alpha to value. For example, 0.25 puts them 75 units up at 25% opacity.
 */
using Game.Framework.Systems;
using PeldaTia.Framework.Data.Profiles.Items;
using PeldaTia.Framework.Data.Properties;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu
{
    public class RewardElement : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [SerializeField] private Text amountText;

        private Vector3 iconInitialLocalPosition;
        private Vector3 amountTextInitialLocalPosition;
        private float animationHeight = 100;

        /// <summary>
        /// Resting positions are captured once here, and every animation offset is relative to
        /// them.
        /// </summary>
        private void Awake()
        {
            iconInitialLocalPosition = icon.transform.localPosition;
            amountTextInitialLocalPosition = amountText.transform.localPosition;
        }

        public void Init(int indexShopAsset)
        {
            icon.sprite = ItemManagerAsset.Instance.GetItemAt(indexShopAsset).Icon;
            amountText.text = "1";
        }

        public void Init(ItemProfileBase itemProfileBase)
        {
            icon.sprite = itemProfileBase.GetSprite();
            amountText.text = "1";
        }

        public void Init(CurrencyProperty currencyProperty)
        {
            var currencyProfile = PlayerDataManager.GetCurrencyProfile(currencyProperty.Type);
            icon.sprite = currencyProfile.GetSprite();
            amountText.text = currencyProperty.Amount.ToString();
        }

        public void SetAnimationValue(float value)
        {
            value = Mathf.Clamp01(value);

            icon.transform.localPosition = iconInitialLocalPosition + Vector3.up * animationHeight * (1 - value);
            amountText.transform.localPosition = amountTextInitialLocalPosition + Vector3.up * animationHeight * (1 - value);

            SetAlpha(icon, value);
            SetAlpha(amountText, value);
        }

        /// <summary>
        /// Only alpha is replaced; the existing RGB tint is kept.
        /// </summary>
        private void SetAlpha(Text text, float alpha)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
        }

        private void SetAlpha(Image image, float alpha)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
        }
    }
}
