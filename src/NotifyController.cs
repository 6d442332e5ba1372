/*
 * Schedules and clears local notifications, keeping one fire time per notification type in memory
 * and in PlayerPrefs under "TimeNotify_" plus the type name. When the component is enabled or the
 * app regains focus, the list is rebuilt from PlayerPrefs and every scheduled system notification
 * for those types is cancelled. When the app pauses, each entry still in the future is scheduled
 * with a random text of its type, and the fire times are saved again. The static methods go
 * through a singleton that is created on demand and kept across scene loads.
 */
using System;
using System.Collections.Generic;
using AppNotification;
using static AppNotification.NotificationTexts;
using UnityEngine;
using Random = UnityEngine.Random;

public class NotifyController : MonoBehaviour
{
    /// <summary>
    /// Pending reminders. The list is rebuilt by LoadNotication and edited by SetNotification and
    /// CancelNotification.
    /// </summary>
    private List<RuntimeNotification> listNotification;
    private static NotifyController _instance;
    /// <summary>
    /// Set when the getter built the object itself, so that Start keeps that object even though
    /// _instance already points to it.
    /// </summary>
    private static bool isForceCreateInstance;

    private static NotifyController InstanceController
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("NotificationController");
                // On an active object, AddComponent runs OnEnable straight away, so
                // listNotification is loaded before the static methods touch it.
                _instance = go.AddComponent<NotifyController>();
                isForceCreateInstance = true;
            }

            return _instance;
        }
    }

    void Start()
    {
        // The first controller to start becomes the instance and is kept across scenes; any later
        // one is destroyed unless the getter made it.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (isForceCreateInstance)
        {
            DontDestroyOnLoad(gameObject);
            isForceCreateInstance = false;
        }
        else
            Destroy(gameObject);
    }

    void DisableNotification()
    {
        LoadNotication();
        foreach (var notification in listNotification)
        {
            // Only the scheduled system notification is cancelled; the list stays, so
            // SendNotification can schedule it again on pause.
            LocalNotification.CancelNotification((int)notification.TypeId);
        }
    }

    void OnEnable()
    {
        DisableNotification();
    }

    void LoadNotication()
    {
        listNotification = new List<RuntimeNotification>();
        // One runtime entry is added for each text entry whose saved time lies ahead, so a type
        // with several texts gives several entries.
        foreach (TextDataNotification textData in Instance.Notifications)
        {
            // With no saved key, the default is the current time as text, which parses to now or
            // just before it, so the type is dropped below. Both ToString and Parse use the
            // current culture.
            DateTime dateTimeNotification = DateTime.Parse(PlayerPrefs.GetString(string.Format("TimeNotify_{0}", textData.Type), DateTime.Now.ToString()));
            // Past times are skipped; a time saved ten minutes ago gives -600 seconds.
            if ((dateTimeNotification - DateTime.Now).TotalSeconds < 0)
                continue;

            var runtimeNotification = new RuntimeNotification
            {
                TypeId = textData.Type,
                DateTimeNotification = dateTimeNotification
            };
            listNotification.Add(runtimeNotification);
        }
    }

    void SaveNotication()
    {
        foreach (RuntimeNotification notification in listNotification)
        {
            // Expired entries are not written, so their old key keeps its past time and
            // LoadNotication skips it later.
            if ((notification.DateTimeNotification - DateTime.Now).TotalSeconds < 0)
                continue;
            PlayerPrefs.SetString(string.Format("TimeNotify_{0}", notification.TypeId),
                                  notification.DateTimeNotification.ToString());
            PlayerPrefs.Save();
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
            DisableNotification();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            SendNotification();
    }


    void SendNotification()
    {
        foreach (RuntimeNotification notification in listNotification)
        {
            // The delay passed on is the time left; a fire time 90 seconds ahead is scheduled 90
            // seconds out.
            if ((notification.DateTimeNotification - DateTime.Now).TotalSeconds > 0)
            {
                List<TextDataNotification> listNotifyBase =
                    Instance.Notifications.FindAll((TextDataNotification notificationBase) => notificationBase.Type == notification.TypeId);
                // Random.Range with ints excludes its upper bound, so any text of this type can be
                // picked; the type needs at least one text entry.
                TextDataNotification notificationText = listNotifyBase[Random.Range(0, listNotifyBase.Count)];
                string title = XLocalization.Get(notificationText.Title);
                string text = XLocalization.Get(notificationText.Text);
                LocalNotification.SendNotification((int)notification.TypeId, notification.DateTimeNotification - DateTime.Now, title, text,
                    new Color32(0xff, 0xff, 0xff, 255), true, true, true, "app_icon", null, "default", new LocalNotification.Action[0]);
            }
        }
        // Saving after scheduling lets the fire times outlive the process, so the next focus can
        // cancel them.
        SaveNotication();
    }


    /// <summary>
    /// Static entry point; it builds the controller if none exists yet.
    /// </summary>
    public static void SetNotificationStatic(NotificationType notificationType, int delay)
    {
        InstanceController.SetNotification(notificationType, delay);
    }

    void SetNotification(NotificationType notificationType, int delay)
    {
        // Removing the old entry first keeps one entry per type. The delay is in seconds, e.g.
        // 3600 fires in one hour. It is saved at once, so a reload on focus keeps it.
        CancelNotification(notificationType);
        var runtimeNotification = new RuntimeNotification
        {
            TypeId = notificationType,
            DateTimeNotification = DateTime.Now.AddSeconds(delay)
        };
        listNotification.Add(runtimeNotification);
        SaveNotication();
    }

    public static void CancelNotificationStatic(NotificationType notificationType)
    {
        InstanceController.CancelNotification(notificationType);
    }

    void CancelNotification(NotificationType notificationType)
    {
        // Matches are copied first because removing from a list while enumerating it throws. The
        // saved time goes too, so a reload does not bring the reminder back.
        List<RuntimeNotification> listNotifyBase = listNotification.FindAll((RuntimeNotification notificationBase) => notificationBase.TypeId == notificationType);
        foreach (RuntimeNotification notification in listNotifyBase)
        {
            listNotification.Remove(notification);
        }
        PlayerPrefs.DeleteKey(string.Format("TimeNotify_{0}", notificationType));
    }

    public static RuntimeNotification GetNotificationStatic(NotificationType notificationType)
    {
        return InstanceController.GetNotification(notificationType);
    }

    /// <summary>
    /// Find returns null when no entry of that type is pending.
    /// </summary>
    RuntimeNotification GetNotification(NotificationType notificationType)
    {
        return listNotification.Find((RuntimeNotification notificationBase) => notificationBase.TypeId == notificationType);
    }
}
