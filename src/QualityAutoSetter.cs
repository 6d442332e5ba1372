/*
 * Applies the saved graphics quality on Start and again whenever the saved setting changes, until
 * this object is destroyed. A non-negative index selects that quality level directly. A negative
 * one runs an automatic choice from memory size, processor count and the number of defined levels,
 * and stores the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualityAutoSetter : MonoBehaviour
{

    void Start()
    {
        QualitySettingsParam.OnQualityChanged += OnQualityChanged;
        OnQualityChanged(QualitySettingsParam.SavedQualitySetting);
    }

    void OnDestroy()
    {
        QualitySettingsParam.OnQualityChanged -= OnQualityChanged;
    }

    private void OnQualityChanged(int index)
    {
        // Anything below -1 falls to -1 and so to the automatic choice; anything past the last
        // level falls to the last level.
        index = Mathf.Clamp(index, -1, QualitySettings.names.Length - 1);

        if (index >= 0)
        {
            QualitySettings.SetQualityLevel(index);
        }
        else
        {
            AutoSet();
        }
    }

    private void AutoSet()
    {
        // Each step also stops when no higher level exists. For example, with three levels, 8000
        // MB and 8 cores, the third test matches by level count and level 2 is used.
        if (SystemInfo.systemMemorySize < 1000 || QualitySettings.names.Length == 1)
            QualitySettings.SetQualityLevel(0);
        else if (SystemInfo.processorCount < 4 || QualitySettings.names.Length == 2)
            QualitySettings.SetQualityLevel(1);
        else if (SystemInfo.processorCount < 6 || QualitySettings.names.Length == 3)
            QualitySettings.SetQualityLevel(2);
        else
            QualitySettings.SetQualityLevel(3);

        // On iPhone the computed choice is replaced by the highest defined level.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);
        }

        // Storing the result raises OnQualityChanged once more with a non-negative index, which
        // only reapplies the same level and does not loop.
        QualitySettingsParam.SavedQualitySetting = QualitySettings.GetQualityLevel();
    }
}
