/*
 * Decides at start whether the GDPR consent dialog is needed. The stored GdprState picks which
 * handlers the GeoCountry detection gets, and each handler writes the new state back to
 * PlayerPrefs.
 */
using UnityEngine;

public class GdprDialog : MonoBehaviour
{
    public static event System.Action OnGdprDialogShowed;

    public GameObject Dialog;

    public void Start()
    {
        var state = (GdprState) PlayerPrefs.GetInt("GdprState");
        GeoCountry geo = GetComponent<GeoCountry>();
        // With a stored Accepted or NotEuCountry state, a GDPR country or a failed lookup counts
        // as consent and no dialog shows; with NotChecked or Rejected, those same outcomes show
        // the dialog.
        switch (state)
        {
            case GdprState.NotEuCountry:
            case GdprState.Accepted:
                geo.OnCountryApproved += CountryApproved;
                geo.OnGDPRCountryDetected += Accept;
                geo.OnFailedDetectCountry += Accept;
                break;

            case GdprState.NotChecked:
            case GdprState.Rejected:
                geo.OnCountryApproved += CountryApproved;
                geo.OnGDPRCountryDetected += CountryRejected;
                geo.OnFailedDetectCountry += CountryRejected;
                break;
        }
        // Enabled only after the handlers are attached, so any result it raises reaches them.
        geo.enabled = true;
    }

    void CountryRejected()
    {
        PlayerPrefs.SetInt("GdprState", (int) GdprState.Rejected);
        // GdprReady stays unset here; only CountryApproved or Accept set it.
        Dialog.SetActive(true);

        if (OnGdprDialogShowed != null)
            OnGdprDialogShowed();
    }

    void CountryApproved()
    {
        PlayerPrefs.SetInt("GdprState", (int) GdprState.NotEuCountry);
        SceneSwitcher.GdprReady = true;
    }

    public void Accept()
    {
        PlayerPrefs.SetInt("GdprState", (int) GdprState.Accepted);
        SceneSwitcher.GdprReady = true;
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL("https://privacy.example/policy");
    }
}
