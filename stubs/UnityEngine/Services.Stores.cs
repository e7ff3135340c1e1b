// Stand-ins for the ad and billing services (not the services themselves): the ad service logs its
// banner; the billing store answers unpaid and has no earlier purchases to restore.
using System;
using UnityEngine;

namespace Services
{
    public static class AdService
    {
        public static void ShowBanner() { Debug.Log("[Ads] Banner shown"); }
        public static void HideBanner() { Debug.Log("[Ads] Banner hidden"); }
        public static void ShowInterstitial() { Debug.Log("[Ads] Interstitial shown"); }
    }

    public static class BillingService
    {
        /// <summary>Whether a purchase is paid: false, and only a test sets it.</summary>
        public static bool paid;

        public static void Purchase(string product, Action<string, bool> answer)
        {
            Debug.Log("[Billing] Purchase " + product + (paid ? ": paid" : ": not paid"));
            answer(product, paid);
        }

        public static void Restore(Action<string> restored)
        {
            Debug.Log("[Billing] Restore: no purchases");
        }
    }
}
