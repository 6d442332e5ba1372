/*
 * Draws one stat (strength, speed or armor) as two overlaid fill bars comparing the saved value
 * with the current one, both read from the parent MainCharacteraramsDelta. It redraws every 0.5 s,
 * starting 0.1 s after Start, and labels the stat with the current value times ten. Bar colours
 * show whether the current value is above, equal to or below the saved one. The strength and armor
 * labels turn astrologuColor while a matching booster is active.
 */
using Game.Framework.Systems;
using PeldaTia;
using UnityEngine;
using UnityEngine.UI;

public class ShowerCharParamDelta : UnityEngine.MonoBehaviour
{
    public enum CharParamTypes
    {
        strength,
        speed,
        armor
    };

    MainCharacteraramsDelta _data;

    [SerializeField]
    Image _saved;
    [SerializeField]
    Image _current;
    [SerializeField]
    Text statText;

    [SerializeField]
    CharParamTypes _paramType;

    [SerializeField]
    private Color _savedColor = new Color(0, 1, 1, 1);
    [SerializeField]
    private Color _savedColorUp = new Color(0, 1, 0, 1);
    [SerializeField]
    private Color _savedColorDown = new Color(1, 0, 0, 1);
    [SerializeField]
    private Color _plusColor = new Color(0, 0.5f, 0, 1);
    [SerializeField]
    private Color _minusColor = new Color(0.5f, 0, 0, 1);
    [SerializeField]
    private Color astrologuColor = new Color(0, 0, 0, 1);
    private Color _statTextColor;

    void Start()
    {
        _data = GetComponentInParent<MainCharacteraramsDelta>();
        _statTextColor = statText.color;

        // Both bars start fully transparent until the first ReDraw colours them.
        _current.color = new Color(0, 0, 0, 0);
        _saved.color = new Color(0, 0, 0, 0);

        // ReDraw is called by its name, so renaming it stops the updates without an error.
        InvokeRepeating("ReDraw", 0.1f, 0.5f);
    }

    private void ReDraw()
    {
        // With no MainCharacteraramsDelta among the parents, the bars stay transparent.
        if (_data == null)
            return;

        float savedValue = 0;
        float currentValue = 0;
        // Each stat has its own full-bar value, so strength 8 of 16 fills half the bar. Image
        // clamps any fill above 1.
        float maxValue = 10;

        switch (_paramType)
        {
            case CharParamTypes.strength:
                savedValue = _data.SavedStrength;
                currentValue = _data.CurrentStrength;

                if (PlayerDataManager.GetBoosterProperty(BoosterType.MaxStrength).Count > 0)
                {
                    statText.color = astrologuColor;
                }
                else
                {
                    statText.color = _statTextColor;
                }
                // Shown as ten times the value, truncated, so 1.25 shows 12.
                statText.text = ((int)(currentValue*10)).ToString();
                maxValue = 16;
                break;

            case CharParamTypes.speed:
                savedValue = _data.SavedSpeed;
                currentValue = _data.CurrentSpeed;
                statText.text = ((int)(currentValue * 10)).ToString();
                maxValue = 1.0f;
                break;
            case CharParamTypes.armor:
                savedValue = _data.SavedArmor;
                currentValue = _data.CurrentArmor;

                if (PlayerDataManager.GetBoosterProperty(BoosterType.Armor).Count > 0)
                {
                    statText.color = astrologuColor;
                }
                else
                {
                    statText.color = _statTextColor;
                }
                statText.text = ((int)(currentValue * 10)).ToString();
                maxValue = 9.5f;
                break;
        }

        _current.fillAmount = currentValue / maxValue;
        _saved.fillAmount = savedValue / maxValue;

        // The bar moved to sibling index 0 is drawn first, behind the other. On a gain the longer
        // current bar sits behind the saved one; otherwise the saved bar goes behind.
        if (currentValue > savedValue)
        {
            _current.color = _plusColor;
            _saved.color = _savedColorUp;

            _current.transform.SetSiblingIndex(0);
        }
        else
        {
            _saved.color = _minusColor;
            if (currentValue == savedValue)
                _current.color = _savedColor;
            else
                _current.color = _savedColorDown;

            _saved.transform.SetSiblingIndex(0);
        }
    }
}
