/*
 * Animates a swipe hint over a target, forever and in real time. It rests on the target for
 * TimeOnSide seconds with its Animator disabled, then slides toward swipeDirection. It waits again
 * and snaps back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JoystickSwipeHint : MonoBehaviour
{
    public RectTransform Target;

    private RectTransform _rectTransform;
    private Color _buttonImageNormalColor;
    private Animator _animator;

    private Canvas _canvas;

    public float TimeOnSide = .5f;

    [SerializeField] private Vector2 swipeDirection = Vector2.right;

    // Use this for initialization
    private void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
        _rectTransform.position = Target.position;
        _animator = GetComponentInChildren<Animator>();

        _canvas = GetComponentInParent<Canvas>();
        StartCoroutine(WorkCoroutine());
    }

    private IEnumerator WorkCoroutine()
    {
        while (true)
        {
            _animator.enabled = false;
            yield return new WaitForSecondsRealtime(TimeOnSide);
            _animator.enabled = true;

            _animator.SetTrigger("reset");
            // f runs from 0 to -1 at 2 per real second, about 0.5 s, and the offset is -f times
            // half the target's size scaled by the canvas. Example: width 200, scaleFactor 1 and
            // direction right end about 100 pixels right of the target.
            for (float f = 0; f > -1; f -= Time.unscaledDeltaTime * 2)
            {
                var x = -f * Target.rect.width * _canvas.scaleFactor * 0.5f * swipeDirection.x;
                var y = -f * Target.rect.height * _canvas.scaleFactor * 0.5f * swipeDirection.y;
                _rectTransform.position = Target.position + new Vector3(x, y);
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSecondsRealtime(TimeOnSide);
            _rectTransform.position = Target.position;
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
