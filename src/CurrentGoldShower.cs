/*
 * Animates the displayed gold toward the saved amount and writes it into every enabled text that
 * carries this component. The counter, the text list and the Frozen flag are static and shared by
 * all instances. A counter of -1 means it is not yet seeded, so the first enable starts from the
 * saved gold rather than counting up from zero. Each gold-change event plays a sound and sets the
 * target, which FixedUpdate approaches unless Frozen is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CurrentGoldShower : MonoBehaviour {
    public static bool Frozen = false;
    private static int _currentGold = -1;
    private int _targetGold;
    private static List<Text> _textes = new List<Text>();

    private void OnEnable()
    {
        _textes.Add(GetComponent<Text>());
        if (_currentGold < 0)
        {
            _currentGold = GameData.GetGameData().CurrentGold;
        }
        UpdateTextFields(_currentGold);
        _targetGold = GameData.GetGameData().CurrentGold;
        GameData.OnGoldChanged += SetGold;
    }
    void OnDisable()
    {
        GameData.OnGoldChanged -= SetGold;
        _textes.Remove(GetComponent<Text>());
    }

    void SetGold(int gold)
    {
        GG_Audio.AudioEffectAsset.Inst.Play(GG_Audio.AudioEffectsTypes.goldChanged);
        _targetGold = gold;
       
    }

    void FixedUpdate()
    {
        if (_currentGold != _targetGold && !Frozen)
        {
            int remainder = _targetGold - _currentGold;

            int change = (int)(remainder * Time.fixedDeltaTime * 2);
            if (change == 0)
                change = remainder;

            _currentGold += change;
            UpdateTextFields(_currentGold);
        }
    }

    private void UpdateTextFields(int vol) {
        // N0 adds group separators and drops decimals, so 12345 shows as "12,345" under a culture
        // that groups with commas.
        foreach(Text txt in _textes)
            txt.text = string.Format("{0,0:N0}", vol);
    }
}
