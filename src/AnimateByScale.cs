/*
 * While the object is enabled, its uniform scale pulses between from and to. A LeanTween value
 * tween runs 0 to 1 over animationTime, ping-pongs endlessly and ignores time scale. Disabling the
 * object cancels the tween.
 */
using UnityEngine;

public class AnimateByScale : MonoBehaviour
{
    [SerializeField]
    private float from;
    [SerializeField]
    private float to;
    [SerializeField]
    private float animationTime;

    private void OnEnable()
    {
        StartAnimation();
    }

    private void StartAnimation()
    {
        LeanTween.value(gameObject, AnimationUpdate, 0f, 1f, animationTime)
            .setLoopPingPong()
            .setIgnoreTimeScale(true);
    }

    private void AnimationUpdate(float value)
    {
        // This is a linear blend: from 1, to 2 and value 0.25 give a scale of 1.25.
        float scale = from + (to - from) * value;
        transform.localScale = Vector3.one * scale;
    }

    private void CancelAnimation()
    {
        LeanTween.cancel(gameObject);
    }

    private void OnDisable()
    {
        CancelAnimation();
    }
}
