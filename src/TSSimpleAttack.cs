/*
 * Runs the tutorial step that teaches attacking. After one second it enables a
 * TimeScaleLimitContainer and shows a message and a tap hint over the attack button. It then
 * reveals the button and completes the step on its first click.
 */
using System.Collections;
using System.Collections.Generic;
using DZTimeScale;
using UnityEngine;
using BattleGenerator.Tutorial;

public class TSSimpleAttack : TutorialStep
{
    [SerializeField]
    private ButtonClickHint _buttonClickHintPrefab;

    private TimeScaleLimitContainer _timeScaleLimit;
    private ButtonClickHint _buttonClickHintInstance;
    private UnityEngine.UI.Button _attackButton;

    protected override void OnStepStart()
    {
        _attackButton = FindObjectOfType<TutorialInitializer>().AttackButton;
        _timeScaleLimit = GetComponent<TimeScaleLimitContainer>();
        StartCoroutine(StartStepCoroutine());
    }

    private IEnumerator StartStepCoroutine()
    {
        yield return new WaitForSeconds(1);

        _timeScaleLimit.enabled = true;
        MediatorUnityAnalytics.SendEvent("Tutorial_Step_Pause1", AnalyticEventOnBtnUp.dictionryForAnalityc);
        MessagesManager.ShowMessage(XLocalization.Get("tutorial00"));

        _buttonClickHintInstance = Instantiate(_buttonClickHintPrefab, FindObjectOfType<Canvas>().transform);
        // Assigned here, before the hint's Start reads it on its first frame.
        _buttonClickHintInstance.Target = _attackButton.GetComponent<RectTransform>();
        _buttonClickHintInstance.TimeOnButton = 0.5f;

        _attackButton.gameObject.SetActive(true);
        _attackButton.onClick.AddListener(AttackClick);
    }

    private void AttackClick()
    {
        _timeScaleLimit.enabled = false;
        _attackButton.gameObject.SetActive(false);
        MediatorUnityAnalytics.SendEvent("Tutorial_Step_Attack", AnalyticEventOnBtnUp.dictionryForAnalityc);
        StepCompleted();
    }

    protected override void OnStepFinished()
    {
        MessagesManager.HideMessage(0.0f);
        // These checks cover the step finishing before the coroutine created the hint. Removing
        // the listener stops a later click from completing the step again.
        if (_attackButton != null)
        {
            _attackButton.onClick.RemoveListener(AttackClick);
        }

        if (_buttonClickHintInstance != null)
        {
            Destroy(_buttonClickHintInstance.gameObject);
        }
    }
}
