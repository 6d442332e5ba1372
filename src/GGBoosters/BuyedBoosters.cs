/*
 * Stores booster ownership flags in PlayerPrefs as 1 or 0 under one key per booster type; any
 * positive value counts as bought, and every change raises OnSomeChanges.
 */
using UnityEngine;
using System;

namespace GGBoosters
{
    class BuyedBoosters
    {
        public static Action OnSomeChanges;

        public static bool IsBuyed(BoostersTypes bType)
        {
            return PlayerPrefs.GetInt("BoostersType" + bType.ToString(),0) > 0;
        }

        public static void SetBuyed(BoostersTypes bType, bool isBayed = true)
        {
            PlayerPrefs.SetInt("BoostersType" + bType.ToString(), isBayed ? 1 : 0);
            if (OnSomeChanges != null)
                OnSomeChanges();
        }
    }
}
