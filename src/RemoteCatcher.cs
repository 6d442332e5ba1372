/*
 * Connects Firebase Cloud Messaging to the game. It registers the device's push token with PlayFab
 * and reacts to incoming messages by opening a main-menu panel or sending an analytics event.
 * Subscriptions are made in Start and removed in OnDestroy. The last registered token is kept in
 * PlayerPrefs so the same token isn't sent twice, and a failed registration clears it so a later
 * token arrival tries again.
 */
using System.Collections.Generic;
using Firebase.Messaging;
using GladiatorMainMenu;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Класс для активации соответствующих панелей в случае принятия remote сообщения.
/// </summary>
public class RemoteCatcher : MonoBehaviour
{
    /// <summary>
    /// Токен клиентского устройства полученный от FCM
    /// </summary>
    private string pushToken;

    /// <summary>
    /// Ключ для хранения в playerprefs.
    /// </summary>
    private const string lastPushTokenKey = "lPushTok";

    // Menu panels
    [SerializeField]
    private RectTransform arenaPanel;

    [SerializeField]
    private RectTransform tournamentPanel;

    [SerializeField]
    private RectTransform storyPanel;

    [SerializeField]
    private RectTransform shopPanel;

    [SerializeField]
    private RectTransform achievementPanel;

    [SerializeField]
    private RectTransform mainPanel;

    /// <summary>
    /// Persists across sessions in PlayerPrefs; an empty string means no token is recorded.
    /// </summary>
    public string LastPushToken
    {
        get
        {
            return PlayerPrefs.GetString(RemoteCatcher.lastPushTokenKey, string.Empty);
        }
        
        set
        {
            PlayerPrefs.SetString(RemoteCatcher.lastPushTokenKey, value);
        }
    }

    void OnPfFail(PlayFabError error)
    {
	    Debug.Log("PlayFab: api error: " + error.GenerateErrorReport());
	    LastPushToken = string.Empty;
    }

	/// <summary>
	/// Any exception from subscribing is swallowed, so push setup problems don't stop the rest of
	/// the scene.
	/// </summary>
	public void Start()
	{
		try
		{
            FirebaseMessaging.TokenReceived += this.OnTokenReceived;
            FirebaseMessaging.MessageReceived += this.OnMessageReceived;
		}
		catch
		{

		}
	}

    // The events are static, so a catcher left behind by the main menu would still be called.
    private void OnDestroy()
    {
        FirebaseMessaging.TokenReceived -= this.OnTokenReceived;
        FirebaseMessaging.MessageReceived -= this.OnMessageReceived;
    }

    /// <summary>
    /// Sends the held token to PlayFab's Android push registration. Without a token it does
    /// nothing. Without a PlayFab ID it retries after one second, repeating until login provides
    /// one. A token equal to the stored one is skipped.
    /// </summary>
    private void RegisterForPush()
    {
        if(string.IsNullOrEmpty(pushToken)) 
        {
            return;
        }

        if(string.IsNullOrEmpty(CloudSaver.PlayFabId))
        {
            try
            {
                // Invoke finds the method by its name, so renaming RegisterForPush would end the
                // retry.
                this.Invoke("RegisterForPush", 1f);
            }
            catch
            {

            }
            return;
        }

        if(!string.IsNullOrEmpty(LastPushToken) && this.pushToken.Equals(LastPushToken))
        {
            return;
        }

        // The token is stored before the request completes; a failed registration clears it, so
        // the token is sent again when it next arrives.
        LastPushToken = pushToken;

        var request = new AndroidDevicePushNotificationRegistrationRequest 
        {
            DeviceToken = pushToken
        };

        PlayFabClientAPI.AndroidDevicePushNotificationRegistration(request, OnPfAndroidReg, OnPfFail);
    }

    /// <summary>
    /// The success result is ignored; only the failure path changes state.
    /// </summary>
    private void OnPfAndroidReg(AndroidDevicePushNotificationRegistrationResult result)
    {
        
    }
 
     /// <summary>
     /// Each new token replaces the held one and starts a registration attempt.
     /// </summary>
     private void OnTokenReceived(object sender , TokenReceivedEventArgs token)
    {
	    pushToken = token.Token;

        RegisterForPush();
    }

    /// <summary>
    /// Метод вызывается при получении сообщения.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        // Data keys are checked independently, so one message can both open a screen and send an
        // event; other keys and the notification part are ignored.
        if (e.Message.Data != null)
        {
            foreach (KeyValuePair<string, string> item in e.Message.Data)
            {
                if (item.Key.Equals("screen"))
                {
                    this.OpenCustomScreen(item.Value);
                }

                if (item.Key.Equals("event_name"))
                {
                    SendAnalyticsEvent(item.Value);
                }
            }
        }
        if (e.Message.Notification != null)
        {
        }
    }

    private static void SendAnalyticsEvent(string eventName)
    {
        if(string.IsNullOrEmpty(eventName))
        {
            return;
        }

        MediatorUnityAnalytics.SendEvent(eventName, null);
    }

    /// <summary>
    /// Empty or unknown screen names are ignored; shop_special also selects the first shop tab
    /// after showing the panel.
    /// </summary>
    private void OpenCustomScreen(string screenName)
    {
        if(string.IsNullOrEmpty(screenName))
        {
            return;
        }
        
        switch(screenName)
        {
            case "main_menu":
            MainMenuManager.Inst.ShowWindow(this.mainPanel);
            break;
            case "tournament":
            MainMenuManager.Inst.ShowWindow(this.tournamentPanel);
            break;
            case "arena":
            MainMenuManager.Inst.ShowWindow(this.arenaPanel);
            break;
            case "story":
            MainMenuManager.Inst.ShowWindow(this.storyPanel);
            break;
            case "achievement":
            MainMenuManager.Inst.ShowWindow(this.achievementPanel);
            break;
            case "shop_special":
            MainMenuManager.Inst.ShowWindow(this.shopPanel);
            ShopV2TabPanel.SetPanelIndex(0);
            break;
        }
    }
}
