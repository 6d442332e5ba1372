using UnityEngine;

/// <summary>
/// In this file: PanelMoverByCamera.cs
/// </summary>


// ==================================================
/* ScriptSummary

ScriptRole : 카메라 방향에 따라 미세하게 UI가 움직이게 하는 스크립트.

 */
// ==================================================

public class PanelMoverByCamera : MonoBehaviour
{
    Camera _cam;
    RectTransform _panel;
    Vector3 _prevCameraForward = Vector3.zero;
    float _camPrevAngle;

    public float xMin = -1000;
    public float xMax = 1000;

    void Start()
    {
        _cam = FindObjectOfType<Camera>();
        _panel = GetComponent<RectTransform>();

        if (_cam == null || _panel == null) return;

        _camPrevAngle = _cam.transform.eulerAngles.y;
        _prevCameraForward = _cam.transform.forward;
    }

    /// <summary>
    /// Shifts the panel horizontally by the camera's yaw change since the last step, one UI unit
    /// per degree, clamped to xMin..xMax.
    /// </summary>
    void FixedUpdate()
    {
        if (_cam == null || _panel == null) return;

        // eulerAngles.y wraps between 0 and 360, so the change is taken as the shortest angle
        // between the two, and crossing that point moves the panel by the turn alone.
        var mDeg = Mathf.DeltaAngle(_camPrevAngle, _cam.transform.eulerAngles.y);
        _camPrevAngle = _cam.transform.eulerAngles.y;

        _prevCameraForward = _cam.transform.forward;
        _panel.anchoredPosition += Vector2.right * mDeg;

        _panel.anchoredPosition = new Vector2(Mathf.Clamp(_panel.anchoredPosition.x, xMin, xMax), _panel.anchoredPosition.y);
    }
}
