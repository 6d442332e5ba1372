/*
 * Compares a version string passed in from elsewhere with the running app's version, and shows an
 * update dialog when the passed one is higher. CurrentVersionGame sets the static IsNewVersion
 * flag. The component polls that flag every second from Start and stops polling once the dialog is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NewVersionGame : MonoBehaviour
{
    public static bool IsNewVersion;

    public enum VersionCheckResult
    {
        Undefined,
        Failed,
        Complete,
        NewVersion,
    }

    public enum VersionEqualResult
    {
        Less,
        Equal,
        More,
    }

    private void Start()
    {
        InvokeRepeating("CheckNewVersion", 1f, 1f);
    }

    private void CheckNewVersion()
    {
        // The flag stays set, and the poll stops once the dialog is shown, so it is offered once
        // each time this object starts.
        if (IsNewVersion)
        {
            MessagesManager.ShowDialog(XLocalization.Get(""), XLocalization.Get("update@description"),
                XLocalization.Get("purchaseOkeyButton"),
                () => { Application.OpenURL("https://play.google.com/store/apps/details?id=com.prilatix.gg"); });
            CancelInvoke("CheckNewVersion");
        }
    }

    public static void CurrentVersionGame(string actualVersion)
    {
        if (string.IsNullOrEmpty(actualVersion))
        {
            return;
        }

        // The passed version goes first, so More means it is newer than the installed one; Less
        // and Equal leave the flag as it was.
        switch (GetVersionCompareResult(actualVersion, Application.version))
        {
            case VersionEqualResult.Less:
                break;
            case VersionEqualResult.Equal:
                break;
            case VersionEqualResult.More:
                IsNewVersion = true;
                break;
        }
    }

    /// <summary>
    /// Compares the dot-separated numeric parts left to right and treats a missing part as 0, so
    /// "1.2" and "1.2.0" are Equal, while "1.10" against "1.9" is More because 10 &gt; 9 as
    /// numbers. A part that is not an integer makes int.Parse throw.
    /// </summary>
    public static VersionEqualResult GetVersionCompareResult(string first, string second)
    {
        List<int> firstVersion = first.Split('.').Select(int.Parse).ToList();
        List<int> secondVersion = second.Split('.').Select(int.Parse).ToList();
        int count = Math.Max(firstVersion.Count, secondVersion.Count);

        for (int i = 0; i < count; i++)
        {
            int firstPart = i < firstVersion.Count ? firstVersion[i] : 0;
            int secondPart = i < secondVersion.Count ? secondVersion[i] : 0;

            if (firstPart > secondPart)
            {
                return VersionEqualResult.More;
            }

            if (firstPart < secondPart)
            {
                return VersionEqualResult.Less;
            }
        }

        return VersionEqualResult.Equal;
    }
}
