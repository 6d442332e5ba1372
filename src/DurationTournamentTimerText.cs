/*
 * Shows the time left in the tournament on the attached Text and refreshes it every frame from
 * PlayerDataManager. At startup it turns its own game object off when no tournament is available,
 * which also stops Update from running.
 */
using System;
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;

public class DurationTournamentTimerText : MonoBehaviour
{
    private Text textTimer;

    void Awake()
    {
        textTimer = GetComponent<Text>();

        if (!PlayerDataManager.IsTournamentAvailable())
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // The cast drops fractional seconds, so the display counts down in whole seconds.
        textTimer.text = ConvertToString((int)PlayerDataManager.AvailableTournamentTimeLeft());
    }

    /// <summary>
    /// From one day shows "d h m", from one hour "h m", otherwise "mm:ss". For example, 90061
    /// seconds gives 1 day 1 hour 1 minute.
    /// </summary>
    private string ConvertToString(int seconds)
    {
        // TimeSpan splits the seconds into days, hours, minutes and seconds. For example, 3725
        // gives 1 hour 2 minutes 5 seconds, which the hour branch shows without the seconds.
        var timeSpan = new TimeSpan(0,0,seconds);
        
        if (timeSpan.TotalDays >= 1)
        {
            return $"{timeSpan.Days}{XLocalization.Get("Tournament@time@day")} " +
                $"{timeSpan.Hours}{XLocalization.Get("Tournament@time@hour")} " +
                $"{timeSpan.Minutes}{XLocalization.Get("Tournament@time@min")}";
        }
        
        if (timeSpan.TotalHours >= 1)
        {
            return $"{timeSpan.Hours}{XLocalization.Get("Tournament@time@hour")} " +
                $"{timeSpan.Minutes}{XLocalization.Get("Tournament@time@min")}";
        }

        // Below one hour, both fields are zero-padded to two digits. For example, 125 seconds
        // shows as "02:05".
        return $"{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
    }
}
