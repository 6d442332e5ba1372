/*
 * Fills this object's Text with the localized version string, with the application version
 * substituted in.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppVersionShower : UnityEngine.MonoBehaviour
{
    void Start()
    {
        GetComponent<Text>().text = XLocalization.Get("app@version").Replace("{[version]}", Application.version);
    }
}
