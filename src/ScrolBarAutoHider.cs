/*
 * Fades all child images of a scrollbar: any scroll value change sets them fully opaque, and the
 * alpha then falls linearly to zero over about one second. The value-change listener is attached
 * half a second after Start, and Start's first fade step hides the images right away.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrolBarAutoHider : MonoBehaviour
{
    private Scrollbar _sBar;

    /// <summary>
    /// Fade position from 1 (opaque) down; once negative, Update stops changing the images.
    /// </summary>
    private float _currentLerp;

    private Image[] _images = new Image[0];


    // Use this for initialization
    void Start()
    {
        _images = GetComponentsInChildren<Image>();
        _currentLerp = 0;
        // Running one step with the value at 0 drops it below zero, so the images start fully
        // transparent.
        Update();
        Invoke("InitScroll", .5f);
    }

    private void InitScroll()
    {
        _sBar = GetComponent<Scrollbar>();
        _sBar.onValueChanged.AddListener((val) =>
        {
            OnValueChanged(val);
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (_currentLerp < 0)
            return;

        _currentLerp -= Time.deltaTime;

        // Lerp clamps its factor, so the last step before stopping sets alpha to 0.
        float val = Mathf.Lerp(0, 1, _currentLerp);
        for (int i = 0; i < _images.Length; i++)
        {
            _images[i].color = new Color(1, 1, 1, val);
        }
    }

    private void OnValueChanged(float val)
    {
        _currentLerp = 1;
    }
}
