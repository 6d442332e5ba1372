/*
 * Hides groups of purchase buttons once any product in the group has been bought. Awake subscribes
 * to the end-of-purchase event and evaluates immediately. Every later purchase re-runs the same
 * check against the completed non-consumable purchase list in GameData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In this file: StarterPackHider.cs
/// </summary>


// ==================================================
/* ScriptSummary

ScriptRole : 스타터팩 구매 이후 해당 오브젝트를 숨김.

 */
// ==================================================
namespace GladiatorMainMenu {
    public class StarterPackHider : MonoBehaviour
    {
        /// <summary>
        /// A group is hidden or shown as a whole.
        /// </summary>
        [Serializable]
        class PackOfIAps
        {
            [SerializeField]
            public List<IAPButton> packOfIAps = new List<IAPButton>();
        }

        [SerializeField]
        List<PackOfIAps> starterPackItems = new List<PackOfIAps>();

        void Awake()
        {
            Subscribe();
            UpdateContent();
        }

        void Subscribe()
        {
            InAppsManager.OnEndPurchase += OnPurchaseComplete;
        }

        private void OnPurchaseComplete(int goldToGain)
        {
            UpdateContent();
        }

        void Unsubscribe()
        {
            InAppsManager.OnEndPurchase -= OnPurchaseComplete;
        }

        void OnDestroy()
        {
            Unsubscribe();
        }

        void UpdateContent()
        {
            var gData = GameData.GetGameData();
            foreach (var item in starterPackItems)
            {
                bool anyOfCompleted = false;

                foreach (var iap in item.packOfIAps)
                {
                    // Find returns null when no stored id equals the button's product id.
                    if (gData.ComplitedNonConcumeblePurchases.Find(x => x.Equals(iap.productId)) != null)
                    {
                        anyOfCompleted = true;
                        break;
                    }
                }
                
                // One completed product hides every button in its group: with buttons A and B in
                // one group, buying A hides both A and B.
                foreach (var iap in item.packOfIAps)
                {
                    iap.gameObject.SetActive(!anyOfCompleted);
                }
            }
        }
    }
}
