/*
 * Lets the player revoke consent, and hides the withdraw controls for players stored as non-EU.
 */
using UnityEngine;

public class GdprWithdraw : MonoBehaviour
{
    public GameObject[] HideIfNotGdpr;

    private void Start()
    {
        if (PlayerPrefs.GetInt("GdprState") == (int)GdprState.NotEuCountry)
        {
            foreach (GameObject go in HideIfNotGdpr)
            {
                go.SetActive(false);
            }
        }
    }

    public void Withdraw()
    {
        // Storing Rejected makes GdprDialog show its dialog again when a GDPR country is detected
        // or detection fails.
        PlayerPrefs.SetInt("GdprState", (int)GdprState.Rejected);
        SceneSwitcher.SwitchScene(Scene.MainMenu);
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL("https://privacy.example/policy");
    }

}
