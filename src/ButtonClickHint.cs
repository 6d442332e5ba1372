/*
 * Loops a tap animation over a target UI element. The hint snaps to the target's position and
 * waits for its Animator to play FingerDown to the end. It then tints the target button as
 * pressed, optionally shows a circle, holds, and restores. Finally it waits for FingerUp to finish
 * and pauses before repeating. Every timed wait uses real time, so the cycle keeps running while
 * the game's time scale is lowered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonClickHint : MonoBehaviour
{
    /// <summary>
    /// Read in Start, so it must be assigned before the first frame; TSSimpleAttack sets it right
    /// after Instantiate.
    /// </summary>
    public RectTransform Target;
    public bool DrawCircle;
    [SerializeField] private Animator _animator;
    [SerializeField] private GameObject _circle;

    private RectTransform _rectTransform;
    private Button _targetButton;
    /// <summary>
    /// Captured once in Start so each cycle and OnDestroy can undo the pressed tint exactly.
    /// </summary>
    private Color _buttonImageNormalColor;

    public float TimeOnButton = .5f;

    // Use this for initialization
    private void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
        _rectTransform.position = Target.position;
        _targetButton = Target.GetComponent<Button>();
        if (_targetButton != null)
        {
            _buttonImageNormalColor = _targetButton.GetComponent<Image>().color;
        }

        StartCoroutine(WorkCoroutine());
    }

    private IEnumerator WorkCoroutine()
    {
        while (true)
        {
            _animator.SetBool("down", true);
            // Gives the Animator a moment to act on the bool before the check below, which waits
            // until FingerDown is the current state and normalizedTime reaches 1, meaning the clip
            // has played through once.
            yield return new WaitForSecondsRealtime(0.1f);
            while (!_animator.GetCurrentAnimatorStateInfo(0).IsName("FingerDown") ||
                   _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                yield return new WaitForEndOfFrame();
            }

            if (_targetButton != null)
            {
                // Multiplies by the button's pressedColor; the captured color is restored below
                // each cycle, so the tint never compounds.
                _targetButton.GetComponent<Image>().color *= _targetButton.colors.pressedColor;
            }

            if (DrawCircle)
            {
                _circle.SetActive(true);
            }

            yield return new WaitForSecondsRealtime(TimeOnButton);

            if (DrawCircle)
            {
                _circle.SetActive(false);
            }

            if (_targetButton != null)
            {
                _targetButton.GetComponent<Image>().color = _buttonImageNormalColor;
            }

            _animator.SetBool("down", false);
            yield return new WaitForSecondsRealtime(0.1f);
            while (!_animator.GetCurrentAnimatorStateInfo(0).IsName("FingerUp") ||
                   _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSecondsRealtime(1.0f);
        }
    }

    private void OnDestroy()
    {
        // Restores the color if the hint is destroyed mid-press; otherwise the tint would stay on
        // the button.
        if (_targetButton != null && _targetButton.GetComponent<Image>() != null)
        {
            _targetButton.GetComponent<Image>().color = _buttonImageNormalColor;
        }

        StopAllCoroutines();
    }
}
