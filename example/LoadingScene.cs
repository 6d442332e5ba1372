// Host side: the game's first scene, as the engine would load it: the sign-in services, the
// reminders' controller and the GDPR consent dialog.
using UnityEngine;
using UnityEngine.UI;

public class LoadingScene
{
	public const string Name = "Loading";

	public GameObject Services;
	public GameObject GdprDialog;
	public Button Accept;

	public bool DialogShown
	{
		// True only while the consent dialog's own object is active; Build leaves it inactive, so
		// this reads false until something shows it.
		get { return GdprDialog.GetComponent<GdprDialog>().Dialog.activeSelf; }
	}

	public static LoadingScene Build()
	{
		var scene = new LoadingScene();
		var root = Ui.Node(Name);
		// Kept inactive while components are added and wired, then activated at the end, so they
		// wake fully set up.
		root.SetActive(false);

		scene.Services = new GameObject("Services");
		scene.Services.transform.SetParent(root.transform);
		var login = scene.Services.AddComponent<PlayFabLogin>();
		login.CurrentCloudSaverInitializer = scene.Services.AddComponent<CloudSaverInitializer>();
		var notifications = new GameObject("NotificationController");
		notifications.transform.SetParent(root.transform);
		notifications.AddComponent<NotifyController>();

		scene.GdprDialog = Ui.Node("Gdpr", root.transform);
		var geo = scene.GdprDialog.AddComponent<GeoCountry>();
		// GeoCountry is added but starts switched off.
		geo.enabled = false;
		var gdpr = scene.GdprDialog.AddComponent<GdprDialog>();
		gdpr.Dialog = Ui.Node("Dialog", scene.GdprDialog.transform);
		gdpr.Dialog.SetActive(false);
		scene.Accept = Ui.Button(gdpr.Dialog.transform, "Accept", "Accept");
		// The Accept button calls GdprDialog.Accept and is kept on the scene so callers can press
		// it.
		scene.Accept.onClick.AddListener(gdpr.Accept);
		Ui.Button(gdpr.Dialog.transform, "PrivacyPolicy", "Privacy policy").onClick.AddListener(gdpr.OpenPrivacyPolicy);

		root.SetActive(true);
		return scene;
	}
}
