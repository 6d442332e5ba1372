/*
 * Shows arena glory in the attached text and counts up or down toward the current value instead of
 * jumping to it. The shown value is static, so all instances share it, and it carries over when an
 * object is re-enabled. OnEnable reads the target and subscribes to change events, and FixedUpdate
 * closes the gap.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentGloryShower : MonoBehaviour {
    private static int _currentGold = 0;
    private int _targetGold;   
    private Text txt;

    private void OnEnable(){
        txt = GetComponent<Text>();
        txt.text = _currentGold.ToString();
        _targetGold = Game.Framework.Systems.PlayerDataManager.GetCurrentArenaProgressProperty().CountPoint;
        GameData.OnArenaGloryChanged += SetGold;
    }

    private void OnDisable(){
        GameData.OnArenaGloryChanged -= SetGold;
    }

    void SetGold(int old, int newValue) {
        _targetGold = newValue;
    }

    void FixedUpdate(){
        if (_currentGold != _targetGold){
            int operands = _targetGold - _currentGold; // положитиелное число(добавление) - отрицательное число (трата) 
            // Each tick moves by twice the gap per second of fixed time. With a gap of 500 and a
            // 0.02 s fixed step, that adds 20 per tick.
            int addition = (int)(operands * Time.fixedDeltaTime * 2);
            if (addition == 0) //если фиксированное число равно нулю то оно будет равно разнице
                addition = operands;

            _currentGold += addition; //сумма 
            txt.text = (_currentGold.ToString()); //выводит текущую сумму на экран
        }
    }
}
