/*
 * Lowers rendering cost while this object is enabled and restores it when disabled. On enable it
 * remembers the frame-rate target and sets 60. It hides the named scene objects that are active,
 * remembering them, and takes the first camera and first directional light found. Depending on the
 * flags it then turns off shadows, camera rendering and the skybox clear. OnDisable reverses each
 * step, so enable and disable must come in pairs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Вырубает сцев и 3д рендер при показе.
/// </summary>
public class GraphicOptimizator : MonoBehaviour
{
    private Camera _camera;
    private Light _dirLight;

    [SerializeField]
    private bool _disableRender = true;

    [SerializeField]
    private bool _disableSkyBox = true;

    [SerializeField]
    private bool _disableShadows = true;

    /// <summary>
    /// Names looked up with GameObject.Find, which only returns active objects, so inactive ones
    /// are skipped.
    /// </summary>
    [SerializeField]
    private string[] _hideObjects = new string[0];

    /// <summary>
    /// Holds only the objects this component turned off, so OnDisable re-enables just those and not
    /// objects that were already hidden.
    /// </summary>
    private List<GameObject> _hidedObjects = new List<GameObject>();

    /// <summary>
    /// -1 until the first OnEnable; Unity reads a negative target as the platform default.
    /// </summary>
    private int _prevFrameRate = -1;

    private void OnEnable()
    {
        _prevFrameRate = Application.targetFrameRate;
        Application.targetFrameRate = 60;

        foreach (var hideObject in _hideObjects)
        {
            var obj = GameObject.Find(hideObject);
            if (obj != null && obj.activeSelf)
            {
                _hidedObjects.Add(obj);
                obj.SetActive(false);
            }
        }

        // Any camera found first is used; with several cameras which one is chosen is not fixed.
        _camera = FindObjectOfType<Camera>();

        foreach (var obj in FindObjectsOfType<Light>())
        {
            if (obj.type == LightType.Directional)
            {
                _dirLight = obj;
                break;
            }
        }

        if (_dirLight != null && _disableShadows)
        {
            _dirLight.shadows = LightShadows.None;
        }

        // Without a camera only the frame rate, hidden objects and shadows are changed.
        if (_camera == null) { return; }
        if (_disableRender)
        {
            _camera.enabled = false;
        }

        if (_disableSkyBox)
        {
            _camera.clearFlags = CameraClearFlags.SolidColor;
        }
    }

    private void OnDisable()
    {
        Application.targetFrameRate = _prevFrameRate;

        foreach (var hideObject in _hidedObjects)
        {
            if (hideObject != null)
            {
                hideObject.SetActive(true);
            }
        }
        _hidedObjects.Clear();

        if (_dirLight != null && _disableShadows)
        {
            // Shadows come back as Soft whatever mode the light had before enable.
            _dirLight.shadows = LightShadows.Soft;
        }

        if (_camera == null) { return; }
        if (_disableRender)
        {
            _camera.enabled = true;
        }

        if (_disableSkyBox)
        {
            _camera.clearFlags = CameraClearFlags.Skybox;
        }
    }
}
