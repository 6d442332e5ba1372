/*
 * Drives one stat row in the character stats screen (health, strength or endurance, chosen by
 * _type). It shows the stat's boosted value and the price of the next point, and buys points on
 * click. Each frame it derives a state from the character's stat and
 * CharacterParamsCard.Instance.Residue: at the 40-point cap, short of gold, or available. It swaps
 * the row's widgets only when that state changes. A click in the available state queues the price
 * on the card and writes the new point straight into the character data; a click while short of
 * gold opens CharacterParamsInAppPanel with the missing amount. CharacterParamsCard.Instance must
 * be set before Start and OnDestroy run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using UnityEngine;
using UnityEngine.UI;

public class CharacterParamsSetting : UnityEngine.MonoBehaviour
{
    private enum ParamType
    {
        Health,
        Strength,
        Endurance
    }
    private enum ParameterState
    {
        Availible, InsufficentGold, AtMaximum
    }
    /// <summary>
    /// Stat value at which buying stops. It is compared with &gt;=, so any stat of 40 or more is at
    /// maximum.
    /// </summary>
    private const int _limit = 40;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text _value;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text _price;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _buttonPlus;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image _buttonMoney;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _coinIcon;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _valueBack;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text _atMaxText;
    [UnityEngine.SerializeField]
    private ParamType _type;
    /// <summary>
    /// Price per point above 9; see CurrentPrice.
    /// </summary>
    private int _multiplier = 100;
    [UnityEngine.SerializeField]
    private UnityEngine.Color astrologyColor;

    private ParameterState _currentState;

    private Button _button;

    private void OnEnable()
    {
        UpdateCurrentValue();
    }

    void Start()
    {
        // Lets the row redraw when the queue is cancelled or the in-app store closes.
        CharacterParamsCard.Instance.OnCancelEvent += UpdateCurrentValue;
        InAppsManager.OnEndManager += UpdateCurrentValue;
        _button = GetComponent<Button>();
    }

    private void Update()
    {
        var state = CalculateState();
        // Widgets are updated only when the state changes, not every frame.
        if (state == _currentState) return;
        switch (state)
        {
            case ParameterState.Availible:
                _button.interactable = true;
                _price.gameObject.SetActive(true);
                _buttonPlus.SetActive(true);
                _buttonMoney.gameObject.SetActive(false);
                _coinIcon.SetActive(true);
                _valueBack.SetActive(true);
                _atMaxText.gameObject.SetActive(false);
                break;
            case ParameterState.InsufficentGold:
                _button.interactable = true;
                _price.gameObject.SetActive(true);
                _buttonPlus.SetActive(false);
                _buttonMoney.gameObject.SetActive(true);
                _coinIcon.SetActive(true);
                _valueBack.SetActive(true);
                _atMaxText.gameObject.SetActive(false);
                break;
            case ParameterState.AtMaximum:
                _button.interactable = false;
                _price.gameObject.SetActive(false);
                _buttonPlus.SetActive(false);
                _buttonMoney.gameObject.SetActive(false);
                _coinIcon.SetActive(false);
                _valueBack.SetActive(false);
                _atMaxText.gameObject.SetActive(true);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        _currentState = state;
    }

    public void Click()
    {
        switch (_currentState)
        {
            case ParameterState.InsufficentGold:

                // Gold still missing for the next point: a price of 300 with 120 left asks for
                // 180.
                var diff = CurrentPrice() - CharacterParamsCard.Instance.Residue;
                CharacterParamsInAppPanel.Instance.Show(GetComponent<RectTransform>().position, diff, _buttonMoney);
                break;
            case ParameterState.Availible:
                switch (_type)
                {
                    case ParamType.Health:
                        // The price is read before SetCurrentValue raises the stat, so the step
                        // costs the pre-purchase rate. Going from 12 to 13 costs 300, and the next
                        // step then shows 400.
                        CharacterParamsCard.Instance.UpdateHealthCounter(CurrentPrice());
                        break;
                    case ParamType.Strength:
                        CharacterParamsCard.Instance.UpdateStrengthCounter(CurrentPrice());
                        break;
                    case ParamType.Endurance:
                        CharacterParamsCard.Instance.UpdateEnduranceCounter(CurrentPrice());
                        break;
                }
                SetCurrentValue(GetCurrentValue() + 1);
                UpdateCurrentValue();
                break;
        }
    }

    private void UpdateCurrentValue()
    {
        if (_type == ParamType.Health)
        {
            // Health is displayed as ten times its stored value, truncated to an integer, so 10.5
            // shows 105.
            _value.text = ((int)(GetBoosterValue() * 10)).ToString(CultureInfo.InvariantCulture);
        }
        else
        {
            _value.text = ((int)(GetBoosterValue())).ToString(CultureInfo.InvariantCulture);
        }  
        // A booster that raises the value turns the text astrologyColor.
        if (GetBoosterValue() > GetCurrentValue())
        {
            _value.color = astrologyColor;
        }
        // At the cap the price text is hidden and its old text is left as it was.
        if (GetCurrentValue() >= _limit)
        {
            _price.enabled = false;
            return;
        }
        _price.enabled = true;
        _price.text = CurrentPrice().ToString();
    }

    /// <summary>
    /// Values below 10 are free. From 10 up the price is (value - 9) × 100 after truncation, so 10
    /// costs 100 and 25 costs 1600.
    /// </summary>
    private int CurrentPrice()
    {
        float value = GetCurrentValue();

        if (value < 10)
        {
            return 0;
        }
        return (int)(value - 9) * _multiplier;
    }

    /// <summary>
    /// Starts from the stored stat and passes it through each booster of the matching type in list
    /// order, each taking the previous result. With no boosters the stored value comes back
    /// unchanged.
    /// </summary>
    private float GetBoosterValue()
    {
        float value = GetCurrentValue();

        switch (_type)
        {
            case ParamType.Health:

                List<BoosterProperty> health = PlayerDataManager.GetBoosterProperty(BoosterType.MaxHealth);

                foreach (BoosterProperty property in health)
                {
                    value = property.BoosterProfile.BoosterModel.GetBoostValue(value);
                }
                
                break;
            case ParamType.Strength:
                
                List<BoosterProperty> strength = PlayerDataManager.GetBoosterProperty(BoosterType.MaxStrength);

                foreach (BoosterProperty property in strength)
                {
                    value = property.BoosterProfile.BoosterModel.GetBoostValue(value);
                }

                break;
            case ParamType.Endurance:

                List<BoosterProperty> endurance = PlayerDataManager.GetBoosterProperty(BoosterType.MaxEndurance);

                
                
                foreach (BoosterProperty property in endurance)
                {
                    value = property.BoosterProfile.BoosterModel.GetBoostValue(value);
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        return value;
    }

    private float GetCurrentValue()
    {
        switch (_type)
        {
            case ParamType.Health:
                return GameData.GetGameData().MainCharacter.MaxHealth;
            case ParamType.Strength:
                return GameData.GetGameData().MainCharacter.MaxSterngth;
            case ParamType.Endurance:
                return GameData.GetGameData().MainCharacter.MaxEndurence;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void SetCurrentValue(float value)
    {
        switch (_type)
        {
            case ParamType.Health:
                GameData.GetGameData().MainCharacter.MaxHealth = value;
                break;
            case ParamType.Strength:
                GameData.GetGameData().MainCharacter.MaxSterngth = value;
                break;
            case ParamType.Endurance:
                GameData.GetGameData().MainCharacter.MaxEndurence = value;
                break;
        }
    }

    private ParameterState CalculateState()
    {
        // The cap is checked first, so a maxed stat reads AtMaximum even when gold is short.
        if (GetCurrentValue() >= _limit)
            return ParameterState.AtMaximum;

        // Residue is gold minus every queued step, so earlier pending clicks on any row count
        // against this price.
        if (CharacterParamsCard.Instance.Residue < CurrentPrice())
            return ParameterState.InsufficentGold;

        return ParameterState.Availible;
    }

    private void OnDestroy()
    {
        CharacterParamsCard.Instance.OnCancelEvent -= UpdateCurrentValue;
        InAppsManager.OnEndManager -= UpdateCurrentValue;
        // Clears any deficit this row may have handed to the in-app panel.
        InAppsManager.difficitGold = 0;

    }
}
