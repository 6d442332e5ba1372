/*
 * Fills a dropdown with one localized entry per quality level, so entry positions equal quality
 * indexes, and selects the saved level. ChangeValue stores a chosen index, which raises
 * OnQualityChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualityDropdown : MonoBehaviour
{

    void Start()
    {
        Dropdown drop = GetComponent<Dropdown>();

        foreach (var item in QualitySettings.names)
        {
            drop.options.Add(new Dropdown.OptionData(XLocalization.Get(item + "Quality")));
        }

        drop.value = QualitySettingsParam.SavedQualitySetting;
        drop.RefreshShownValue();
    }

    public void ChangeValue(int id)
    {
        QualitySettingsParam.SavedQualitySetting = id;
    }

}
