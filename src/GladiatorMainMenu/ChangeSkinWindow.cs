/*
 * Lets the player preview, buy and apply colour reskins for the main character, for a selected
 * cloth armor, or for a weapon, which uses the shield reskin type. Init takes the selected object
 * and builds one ChangeSkinItemView per shop profile of the matching reskin type. It then grants
 * any profiles priced at zero and calls UpdateView, which refreshes the item views, the buttons,
 * the cost texts and the live material colours. Selecting an item creates a new AccountReskinModel
 * that drives the preview. Buying takes the currency and unlocks the profile; accepting calls
 * RemoveAvailableReskin for the profile and then stores the model through PlayerDataManager and
 * saves.
 */
using System;
using System.Collections.Generic;
using AdapterRPGtoTPC;
using DZ_RPG_Engine;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using UiManager;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Object = UnityEngine.Object;

namespace GladiatorMainMenu
{
    public class ChangeSkinWindow : UiManageablePanel
    {
        /// <summary>
        /// Instantiated once per skin profile under skinItemsContainer by InitAvailableSkinItems.
        /// </summary>
        [SerializeField] private ChangeSkinItemView changeSkinItemPrefab;
        /// <summary>
        /// Only one frame instance is ever created, on the first selection; after that it is moved
        /// onto whichever item is selected.
        /// </summary>
        [SerializeField] private RectTransform selectionFramePrefab;
        [SerializeField] private RectTransform skinItemsContainer;

        [SerializeField] private Button acceptSkinButton;
        [SerializeField] private Button buySkinButton;

        [SerializeField] private RectTransform costPanel;
        [SerializeField] private Text costText;
        [SerializeField] private Text deficitText;
        [SerializeField] private Image currencyImage;

        /// <summary>
        /// Static so it outlives this panel instance: Init writes it, and Start reuses it when the
        /// window becomes active without Init having been called.
        /// </summary>
        private static RPGGameObject previousObject;
        
        /// <summary>
        /// Filled by InitAvailableSkinItems; UpdateView refreshes every entry and OnDisable
        /// unsubscribes from every entry.
        /// </summary>
        private readonly List<ChangeSkinItemView> availableSkinItems = new List<ChangeSkinItemView>();

        private Transform human;
        private HumanCharacter humanCharacter;

        private RectTransform selectionFrameInstance;
        /// <summary>
        /// Its runtime type (HumanCharacter, ClothArmor or Weapon) chooses the reskin type, the
        /// header, which renderer is recoloured and how the baseline reskin is stored.
        /// </summary>
        private RPGGameObject selectedObject;
        /// <summary>
        /// The renderer recoloured by UpdateSkinRenderer: the child named "body" or "cloth" on the
        /// character, or the first Renderer under the shield.
        /// </summary>
        private Renderer selectedObjectRenderer;
        /// <summary>
        /// Preview model for the selected profile. It stays null until an item is selected, and
        /// while it is null UpdateSkinRenderer does nothing.
        /// </summary>
        private AccountReskinModel currentSkinModel;

        private ChangeSkinItemView selectedSkinItemView;
        /// <summary>
        /// Set only at the end of an Init that received a selected item, so Start does not
        /// initialise the panel a second time.
        /// </summary>
        private bool inited;

        /// <summary>
        /// Caches the main character's transform on first use. The Unity null check also treats a
        /// destroyed transform as null, so it is looked up again.
        /// </summary>
        private Transform Human
        {
            get
            {
                if (human == null)
                {
                    human = RPGGOTransformsManager.GetTransform(HumanCharacter);
                }
                return human;
            }
        }

        /// <summary>
        /// Cached main character, read from GameData the first time it is needed.
        /// </summary>
        private HumanCharacter HumanCharacter
        {
            get
            {
                if (humanCharacter == null)
                {
                    humanCharacter = GameData.GetGameData().MainCharacter;
                }
                return humanCharacter;
            }
        }

        private void Awake()
        {
            InitCommandButtons();
        }

        /// <summary>
        /// Start runs after Awake. If nothing has called Init yet, it falls back to the last
        /// selected object. When that object is null, Init returns early and inited stays false.
        /// </summary>
        private void Start()
        {
            if (inited == false)
            {
                Init(new UiPanelArgs{selectedItem = previousObject});
            }
        }

        /// <summary>
        /// Listeners are added once, in Awake, so opening the window again does not add them a
        /// second time.
        /// </summary>
        private void InitCommandButtons()
        {
            acceptSkinButton.onClick.AddListener(RequestAcceptSkin);
            buySkinButton.onClick.AddListener(BuySkin);
        }

        /// <summary>
        /// Unlimited skins are applied at once. Any other skin first asks for confirmation in a
        /// localized yes/no dialog, and AcceptSkin runs only if the player answers yes.
        /// </summary>
        private void RequestAcceptSkin()
        {
            if(selectedSkinItemView.IsUnlimited())
            {
                AcceptSkin();
            }
            else
            {
                MessagesManager.ShowDialog(string.Empty,
               XLocalization.Get("confirm_paint"),
               XLocalization.Get("GdprWithdrawYes"),
               XLocalization.Get("GdprWithdrawNo"),
               accept =>
               {
                   if (accept)
                   {
                       AcceptSkin();
                   }
               });
            }
        }

        /// <summary>
        /// Cloth and weapon reskins get the item's Appearance as TargetId, which ties the stored
        /// reskin to that specific item look. Character reskins keep the target value given when
        /// the model was created. The model is stored and saved before the views refresh, so
        /// SkinIsCurrentlyUsed already sees the new state and the accept button hides.
        /// </summary>
        private void AcceptSkin()
        {
            PlayerDataManager.RemoveAvailableReskin(selectedSkinItemView.SkinProfile.Id);

            if ((selectedObject is ClothArmor) || (selectedObject is Weapon))
            {
                currentSkinModel.TargetId = selectedObject.Appearance;
            }

            PlayerDataManager.SetReskinCharacter(currentSkinModel);
            PlayerDataManager.SaveProgress();
            selectedSkinItemView.UpdateView();
            UpdateView();
        }

        /// <summary>
        /// Does nothing when no item is selected or the skin is already owned. The unlock is
        /// recorded first, and it is unlimited only for character skins. Gold is taken from
        /// GameData; the character customizer is unloaded before the gold changes and the object is
        /// dressed again afterwards. Diamond and Ether are taken from the account, and any other
        /// currency throws. After refreshing, the method goes straight on to RequestAcceptSkin, so
        /// a purchase flows into applying the skin (with confirmation for limited skins).
        /// </summary>
        private void BuySkin()
        {
            if (selectedSkinItemView == null || selectedSkinItemView.IsAvailable())
            {
                return;
            }

            bool unlimited = selectedObject is HumanCharacter;
            PlayerDataManager.AddAvailableReskin(selectedSkinItemView.SkinProfile.Id, unlimited);
            PlayerDataManager.SaveProgress();
            var currency = selectedSkinItemView.SkinProfile.ReskinShopModel.Currency;
            var price = selectedSkinItemView.SkinProfile.ReskinShopModel.Price;

            switch (currency)
            {
                case Currency.Gold:
                    StaticCharacterCustomizator.Unload();
                    GameData.GetGameData().CurrentGold -= price;
                    GameData.GetGameData().Save();
                    StaticCharacterCustomizator.ClothObject(this.selectedObject);
                    break;

                case Currency.Diamond:
                    PlayerDataManager.GetCurrentAccount().RemoveCurrency(Currency.Diamond, price);
                    break;

                case Currency.Ether:
                    PlayerDataManager.GetCurrentAccount().RemoveCurrency(Currency.Ether, price);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            selectedSkinItemView.UpdateView();
            UpdateView();

            RequestAcceptSkin();
        }

        /// <summary>
        /// A null argument or null selectedItem leaves the panel untouched, and base.Init is not
        /// called either. The order matters: the item views must exist before GiveFreeSkins walks
        /// them and before UpdateView refreshes them.
        /// </summary>
        public override void Init(UiPanelArgs arguments)
        {
            if (arguments == null || arguments.selectedItem == null)
                return;

            base.Init(arguments);

            selectedObject = arguments.selectedItem;
            previousObject = selectedObject;

            if ((selectedObject is Weapon) || (selectedObject is ClothArmor))
            {
                // Weapons and armor are put on the character so the preview shows the item being
                // reskinned.
                StaticCharacterCustomizator.ClothObject(this.selectedObject);
            }

            InitAvailableSkinItems();
            GiveFreeSkins();
            FixHeader();
            UpdateView();
            inited = true;
        }

        /// <summary>
        /// Only cloth armor changes the header title key. Characters and weapons keep whatever
        /// header is already shown.
        /// </summary>
        private void FixHeader()
        {
            if (selectedObject is HumanCharacter)
            {
                return;
            }

            if (selectedObject is ClothArmor)
            {
                MainMenuManager.Inst.SetHeaderTitle("ReskinWindowArmor");
                return;
            }
        }
        
        /// <summary>
        /// Maps the selected object to a reskin type, and a Weapon maps to the Shield type. Any
        /// other object keeps the sentinel value, so no item views are created and the buttons stay
        /// hidden.
        /// </summary>
        private void InitAvailableSkinItems()
        {
            ReskinType reskinType = (ReskinType)1000; //Invalid type
            if (selectedObject is HumanCharacter)
            {
                reskinType = ReskinType.Character;
            }

            if (selectedObject is ClothArmor)
            {
                reskinType = ReskinType.Cloth;
            }

            if (selectedObject is Weapon)
            {
                reskinType = ReskinType.Shield;
            }

            if ((int)reskinType == 1000)
            {
                return;
            }

            // Each profile gets its own view, subscribed to its selection event and kept for later
            // refreshes.
            var skinProfiles = PlayerDataManager.GetReskinShopProfiles(reskinType);

            foreach (var skinProfile in skinProfiles)
            {
                var skinItemView = Instantiate(changeSkinItemPrefab, skinItemsContainer);
                skinItemView.Init(skinProfile);
                SubscribeToSkinItem(skinItemView);

                availableSkinItems.Add(skinItemView);
            }
        }

        /// <summary>
        /// Every profile priced at zero or less that is not yet owned is unlocked without charge.
        /// The unlock is unlimited only for character skins. Progress is saved even when nothing
        /// was unlocked.
        /// </summary>
        private void GiveFreeSkins()
        {
            bool unlimited = selectedObject is HumanCharacter;
            foreach (var skinItem in availableSkinItems)
            {
                bool isFree = skinItem.SkinProfile.ReskinShopModel.Price <= 0;
                if (skinItem.IsAvailable() == false && isFree)
                {
                    PlayerDataManager.AddAvailableReskin(skinItem.SkinProfile.Id, isFree && unlimited);
                }
            }
            PlayerDataManager.SaveProgress();
        }

        private void SubscribeToSkinItem(ChangeSkinItemView skinItemView)
        {
            skinItemView.OnSelected += OnSelectedSkinItem;
        }

        /// <summary>
        /// Clicking the item that is already selected does nothing. A different item gets a new
        /// preview model built from its shop model, with -1 as the second argument.
        /// </summary>
        private void OnSelectedSkinItem(ChangeSkinItemView newSelectedItem)
        {
            if (selectedSkinItemView != newSelectedItem)
            {
                currentSkinModel = new AccountReskinModel(newSelectedItem.SkinProfile.ReskinShopModel, -1);

                Select(newSelectedItem);
                UpdateView();
            }
        }

        /// <summary>
        /// Deselects the previous item and hides the frame before marking the new one. Passing null
        /// clears the selection.
        /// </summary>
        private void Select(ChangeSkinItemView newSelectedItem)
        {
            if (selectedSkinItemView != null)
            {
                selectedSkinItemView.SetSelected(false);
                SetSelectionFrame(null);
            }

            selectedSkinItemView = newSelectedItem;
            if (selectedSkinItemView != null)
            {
                selectedSkinItemView.SetSelected(true);
                SetSelectionFrame(selectedSkinItemView);
            }
        }

        /// <summary>
        /// The frame is created under the first selected item. After that it is reparented;
        /// SetParent keeps the world position by default, so the saved localPosition is put back to
        /// keep the same offset inside the new item. A null item hides the frame.
        /// </summary>
        private void SetSelectionFrame(ChangeSkinItemView newSelectedItem)
        {
            if (selectionFrameInstance == null)
            {
                if (newSelectedItem == null)
                {
                    return;
                }
                selectionFrameInstance = Instantiate(selectionFramePrefab, newSelectedItem.transform);
            }
            else
            {
                if (newSelectedItem == null)
                {
                    selectionFrameInstance.gameObject.SetActive(false);
                }
                else
                {
                    var localPosition = selectionFrameInstance.localPosition;
                    selectionFrameInstance.SetParent(newSelectedItem.transform);
                    selectionFrameInstance.localPosition = localPosition;
                    selectionFrameInstance.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// All item views refresh first, then the buttons and texts, which read ownership state,
        /// and last the 3D preview colours.
        /// </summary>
        private void UpdateView()
        {
            foreach (var skinItemView in availableSkinItems)
            {
                skinItemView.UpdateView();
            }

            UpdateCommandButtons();
            UpdateTexts();
            UpdateSkinRenderer();
        }

        /// <summary>
        /// With nothing selected, both buttons are hidden. Accept shows only for an owned skin that
        /// is not already in use. Buy shows for a skin that is not owned, but it is clickable only
        /// when the balance covers the price. For example, a 500 gold skin with 300 gold shows a
        /// disabled buy button.
        /// </summary>
        private void UpdateCommandButtons()
        {
            if (selectedSkinItemView == null)
            {
                acceptSkinButton.gameObject.SetActive(false);
                buySkinButton.gameObject.SetActive(false);
                return;
            }

            bool isAvailable = selectedSkinItemView.IsAvailable();
            bool skinIsCurrentlyUsed = SkinIsCurrentlyUsed();

            //Handeling the "Accept button"
            acceptSkinButton.gameObject.SetActive(isAvailable && !skinIsCurrentlyUsed);

            //Handeling the "Buy Button"
            buySkinButton.gameObject.SetActive(isAvailable == false);

            //Checking if we have the cuurecox for it, else we disable the button (works only for buying)
            var currency = selectedSkinItemView.SkinProfile.ReskinShopModel.Currency;
            var price = selectedSkinItemView.SkinProfile.ReskinShopModel.Price;
            bool canBuyIt = false;

            switch (currency)
            {
                case Currency.Gold:
                    canBuyIt = GameData.GetGameData().CurrentGold >= price;
                    break;

                case Currency.Diamond:
                    canBuyIt = PlayerDataManager.GetCurrentAccount().IsEnoughCurrency(Currency.Diamond, price);
                    break;

                case Currency.Ether:
                    canBuyIt = PlayerDataManager.GetCurrentAccount().IsEnoughCurrency(Currency.Ether, price);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            buySkinButton.interactable = canBuyIt;
        }

        /// <summary>
        /// The cost panel shows only for a selected skin that is not owned. costText shows when the
        /// player can afford it and deficitText when they cannot; both show the same price, next to
        /// the currency icon from its profile.
        /// </summary>
        private void UpdateTexts()
        {
            bool isUnavailable = selectedSkinItemView != null && selectedSkinItemView.IsAvailable() == false;
            costPanel.gameObject.SetActive(isUnavailable);

            if (isUnavailable)
            {
                var currency = selectedSkinItemView.SkinProfile.ReskinShopModel.Currency;
                var price = selectedSkinItemView.SkinProfile.ReskinShopModel.Price;
                bool canAfford = false;

                switch (currency)
                {
                    case Currency.Gold:
                        canAfford = GameData.GetGameData().CurrentGold >= price;
                        break;

                    case Currency.Diamond:
                        canAfford = PlayerDataManager.GetCurrentAccount().IsEnoughCurrency(Currency.Diamond, price);
                        break;

                    case Currency.Ether:
                        canAfford = PlayerDataManager.GetCurrentAccount().IsEnoughCurrency(Currency.Ether, price);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                costText.gameObject.SetActive(canAfford);
                deficitText.gameObject.SetActive(canAfford == false);

                currencyImage.sprite = PlayerDataManager.GetCurrencyProfile(currency).GetSprite();

                costText.text = selectedSkinItemView.SkinProfile.ReskinShopModel.Price.ToString();
                deficitText.text = selectedSkinItemView.SkinProfile.ReskinShopModel.Price.ToString();
            }
        }

        /// <summary>
        /// Applies the preview model's colours to the live character materials. In each branch it
        /// stores the current look as a baseline reskin the first time one is missing, so the
        /// original colour is never lost.
        /// </summary>
        private void UpdateSkinRenderer()
        {
            if (currentSkinModel == null)
            {
                return;
            }

            if (selectedObject is HumanCharacter)
            {
                // Inactive children are included, and the first SkinnedMeshRenderer named "body"
                // becomes the target.
                var renderers = Human.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                foreach (var currentRenderer in renderers)
                {
                    if (currentRenderer.gameObject.name != "body")
                        continue;

                    selectedObjectRenderer = currentRenderer;
                    break;
                }

                // Forcing the first time, when we have no character reskin registrated, to save the current one to the available ones
                if (PlayerDataManager.GetReskinCharacter() == null && selectedObjectRenderer.material.HasProperty("_Color"))
                {
                    var initialCharacterReskin = new AccountReskinModel
                    {
                        ReskinType = ReskinType.Character,
                        CharacterColor = selectedObjectRenderer.material.GetColor("_Color")
                    };
                    
                    PlayerDataManager.SetReskinCharacter(initialCharacterReskin);
                    PlayerDataManager.SaveProgress();
                }

                // Each shader property is written only if the material has it, so materials
                // without _Color or _HueS are left unchanged.
                if (selectedObjectRenderer.material.HasProperty("_Color"))
                {
                    selectedObjectRenderer.material.SetColor("_Color", currentSkinModel.CharacterColor);
                }

                if (selectedObjectRenderer.material.HasProperty("_HueS"))
                {
                    selectedObjectRenderer.material.SetFloat("_HueS", currentSkinModel.ClothColor);
                }
            }
            else if (selectedObject is ClothArmor)
            {
                // The cloth branch targets the renderer named "cloth". Its baseline is stored per
                // Appearance from the current _HueS value, through the same SetReskinCharacter
                // call but with the Cloth type.
                var renderers = Human.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                foreach (var currentRenderer in renderers)
                {
                    if (currentRenderer.gameObject.name != "cloth")
                        continue;

                    selectedObjectRenderer = currentRenderer;
                    break;
                }

                if (PlayerDataManager.GetReskinCloth(selectedObject.Appearance) == null  && selectedObjectRenderer.material.HasProperty("_HueS"))
                {
                    var initialClothReskin = new AccountReskinModel
                    {
                        ReskinType = ReskinType.Cloth,
                        ClothColor = selectedObjectRenderer.material.GetFloat("_HueS"),
                        TargetId = selectedObject.Appearance
                    };

                    PlayerDataManager.SetReskinCharacter(initialClothReskin);
                    PlayerDataManager.SaveProgress();
                }

                if (selectedObjectRenderer.material.HasProperty("_Color"))
                {
                    selectedObjectRenderer.material.SetColor("_Color", currentSkinModel.CharacterColor);
                }
              
                if (selectedObjectRenderer.material.HasProperty("_HueS"))
                {
                    selectedObjectRenderer.material.SetFloat("_HueS", currentSkinModel.ClothColor);
                }

                // The current helmet gets the same _HueS, so it keeps matching the recoloured
                // cloth.
                var helmetController = Human.GetComponentInChildren<HelmetController>();
                if (helmetController != null)
                {
                    var helmet = helmetController.CurrentHelmet;
                    if (helmet != null)
                    {
                        var helmetMeshRenderer = helmet.GetComponent<MeshRenderer>();
                        helmetMeshRenderer.material.SetFloat("_HueS", currentSkinModel.ClothColor);
                    }
                }
            }
            else if (selectedObject is Weapon)
            {
                // Getting the shield
                var shieldCarredObject = HumanCharacter.ClosedOnHuman.AllCarringObjects.Find(x =>
                {
                    var weapon = x.CarredRPGGameObject as Weapon;
                    return weapon != null && weapon.Weapon_Type == WeaponType.TypeShield;
                });

                // The shield is the first carried object that is a Weapon of TypeShield. Its first
                // child Renderer is recoloured, and only through _HueS.
                var shieldTransform = RPGGOTransformsManager.GetTransform(shieldCarredObject.CarredRPGGameObject);
                selectedObjectRenderer = shieldTransform.GetComponentInChildren<Renderer>();

                // Forcing the first time, when we have no shield reskin registrated, to save the current one to the available ones
                if (PlayerDataManager.GetReskinShield(selectedObject.Appearance) == null && selectedObjectRenderer.material.HasProperty("_HueS"))
                {
                    // Shield baseline, stored per Appearance like cloth but with the Shield type.
                    var initialShieldReskin = new AccountReskinModel
                    {
                        ReskinType = ReskinType.Shield,
                        ClothColor = selectedObjectRenderer.material.GetFloat("_HueS"),
                        TargetId = selectedObject.Appearance
                    };

                    PlayerDataManager.SetReskinCharacter(initialShieldReskin);
                    PlayerDataManager.SaveProgress();
                }

                if (selectedObjectRenderer.material.HasProperty("_HueS"))
                {
                    selectedObjectRenderer.material.SetFloat("_HueS", currentSkinModel.ClothColor);
                }
            }
        }

        private void UnsubscribeToSkinItem(ChangeSkinItemView skinItemView)
        {
            skinItemView.OnSelected -= OnSelectedSkinItem;
        }

        /// <summary>
        /// Unsubscribes from every item view. Unload runs only when the main character's transform
        /// can be resolved, which may trigger the lazy lookup in Human.
        /// </summary>
        private void OnDisable()
        {
            foreach (var skinItemView in availableSkinItems)
            {
                UnsubscribeToSkinItem(skinItemView);
            }

            if (Human != null)
            {
                StaticCharacterCustomizator.Unload();
            }
        }

        /// <summary>
        /// Character skins match when the stored CharacterColor exactly equals the profile's
        /// colour. Cloth skins match when ClothColor is within 0.01; for example, 0.25 stored and
        /// 0.255 offered counts as in use. For weapons the result stays false, so the accept button
        /// remains visible for an owned shield skin.
        /// </summary>
        private bool SkinIsCurrentlyUsed()
        {
            if (selectedSkinItemView == null)
            {
                return false;
            }

            bool output = false;

            if (selectedObject is HumanCharacter)
            {
                var currentReskinCharacter = PlayerDataManager.GetReskinCharacter();
                if (currentReskinCharacter == null)
                {
                    return false;
                }

                output = currentReskinCharacter.CharacterColor.Equals(selectedSkinItemView.SkinProfile.ReskinShopModel.CharacterColor);
            }

            if (selectedObject is ClothArmor)
            {
                var currentReskinCloth = PlayerDataManager.GetReskinCloth(selectedObject.Appearance);
                if (currentReskinCloth == null)
                {
                    return false;
                }

                output = Math.Abs(currentReskinCloth.ClothColor - selectedSkinItemView.SkinProfile.ReskinShopModel.ClothColor) < 0.01f;
            }

            return output;
        }
    }
}
