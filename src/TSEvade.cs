/*
 * Runs the tutorial step that teaches dodging. It finds the enemy and the player among interactive
 * humans and lets the enemy start an attack. It then enables a TimeScaleLimitContainer and shows a
 * message, a swipe hint and the move joystick. The step completes once the joystick is pushed
 * sideways, which makes the player dodge that way. The enemy is kept at full health throughout.
 */
using System.Collections;
using System.Collections.Generic;
using BattleGenerator.Tutorial;
using DZTimeScale;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class TSEvade : TutorialStep
{
    [SerializeField]
    private JoystickSwipeHint _joystickSwipeHintPrefab;

    private Human _enemy;
    private DZ_RPG_Engine.HumanCharacter _enemyCharacter;
    private Human _player;
    private TimeScaleLimitContainer _timeScaleLimit;
    private JoystickSwipeHint _joystickSwipeHintInstance;
    private GameObject _blockJoystick;
    private bool _evadeNextFrame;
    private bool _evadeNextFrameLeft;

    private float _cooldownToAttack = 2f;

    protected override void OnStepStart()
    {
        // If several humans match a role, the last one found wins.
        foreach (InteractiveObject interactiveObject in InteractiveObject.GetAll())
        {
            Human human = interactiveObject as Human;
            if (human != null && human.ObjTransform.GetComponent<AdapterRPGtoTPC.HumanAdapter>().HumanRPGObject.ControlledByPlayer == false)
            {
                _enemy = human;
                _enemyCharacter = human.ObjTransform.GetComponent<AdapterRPGtoTPC.HumanAdapter>().HumanRPGObject;
            }

            if (human != null && human.ObjTransform.GetComponent<AdapterRPGtoTPC.HumanAdapter>().HumanRPGObject.ControlledByPlayer)
            {
                _player = human;
            }
        }

        _blockJoystick = FindObjectOfType<TutorialInitializer>().MoveJoystick;
        _timeScaleLimit = GetComponent<TimeScaleLimitContainer>();
        StartCoroutine(StartStepCoroutine());
    }

    private IEnumerator StartStepCoroutine()
    {
        // These two waits use scaled time; once the limiter is enabled, the coroutine switches to
        // real-time waits.
        yield return new WaitForSeconds(3);
        _enemy.Actions.Attacks.AnyAttack.StartAction();
        yield return new WaitForSeconds(0.2f);
        
        MediatorUnityAnalytics.SendEvent("Tutorial_Step_Pause2", AnalyticEventOnBtnUp.dictionryForAnalityc);

        _timeScaleLimit.enabled = true;
        yield return new WaitForSecondsRealtime(0.5f);
        MessagesManager.ShowMessage(XLocalization.Get("tutorial01"));

        _joystickSwipeHintInstance = Instantiate(_joystickSwipeHintPrefab, FindObjectOfType<Canvas>().transform);
        // Index 1 skips the joystick's own RectTransform and targets its first child; the joystick
        // is still hidden here, so inactive ones are included.
        _joystickSwipeHintInstance.Target = _blockJoystick.GetComponentsInChildren<RectTransform>(true)[1];

        _blockJoystick.gameObject.SetActive(true);
    }

    protected override void OnStepFinished()
    {
        MessagesManager.HideMessage(0.0f);
        StopAllCoroutines();
    }

    protected override void OnStepUpdate(float deltaTime)
    {
        // Reset every frame so the enemy cannot die during this step.
        _enemyCharacter.CurrentHealth = _enemyCharacter.MaxHealth;
        
        if (_evadeNextFrame)
        {
            DoEvade(_evadeNextFrameLeft);
        }

        // activeSelf acts as a once-only guard, since the joystick is hidden inside this block.
        // Example: an axis of -0.5 passes the 0.3 threshold and dodges left.
        if (_blockJoystick.gameObject.activeSelf && Mathf.Abs(CrossPlatformInputManager.GetAxis("Horizontal")) > 0.3f)
        {
            _timeScaleLimit.enabled = false;
            _blockJoystick.gameObject.SetActive(false);
            DoEvade(CrossPlatformInputManager.GetAxis("Horizontal") < 0);
            MessagesManager.HideMessage(0.0f);
            MediatorUnityAnalytics.SendEvent("Tutorial_Step_Avoid", AnalyticEventOnBtnUp.dictionryForAnalityc);
            Destroy(_joystickSwipeHintInstance.gameObject);
            // Invoke waits one second of scaled time before completing the step.
            Invoke(nameof(StepCompleted), 1.0f);
        }
    }

    private void DoEvade(bool left)
    {
        // When the Moving action is not available yet, the dodge is deferred and retried from
        // OnStepUpdate each frame until it succeeds.
        if (_player.Actions.Moving != null)
        {
            if (left)
            {
                _player.Actions.Moving.Move.DodgeToLeft();
            }
            else
            {
                _player.Actions.Moving.Move.DodgeToRight();
            }

            _evadeNextFrame = false;
        }
        else
        {
            _evadeNextFrame = true;
            _evadeNextFrameLeft = left;
        }
    }
}
