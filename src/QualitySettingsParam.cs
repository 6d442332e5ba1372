/*
 * Stores the quality choice in PlayerPrefs under one key and caches it in a static field. -1 means
 * automatic. Setting the value saves it, updates the cache and notifies subscribers with the new
 * index.
 */
using System;

public class QualitySettingsParam
{
    private const string savedParamName = "QualitySettings";

    public static int SavedQualitySetting
    {
        get
        {
            // A negative cache is re-read from PlayerPrefs each time, so while automatic is stored
            // every get reads the prefs again.
            if (_savedQualitySetting < 0)
                _savedQualitySetting = UnityEngine.PlayerPrefs.GetInt(savedParamName, -1);
            return _savedQualitySetting;
        }

        set
        {
            UnityEngine.PlayerPrefs.SetInt(savedParamName, value);
            _savedQualitySetting = value;
            if (OnQualityChanged != null)
                OnQualityChanged(value);
        }
    }

    public static event Action<int> OnQualityChanged = null;

    private static int _savedQualitySetting = -1;
}
