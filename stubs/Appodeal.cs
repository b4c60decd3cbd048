// Stand-in for the Appodeal ad service: no ad network is reached. It prints each ad that it starts,
// shows or hides.
using System;
using System.Linq;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER = 2;
        public const int BANNER_BOTTOM = 4;

        public static void disableLocationPermissionCheck() { }

        public static void initialize(string appKey, int adTypes) => Console.WriteLine("Ads started: " + AdNames.Of(adTypes));

        public static void show(int adTypes) => Console.WriteLine("Ad shown: " + AdNames.Of(adTypes));

        public static void hide(int adTypes) => Console.WriteLine("Ad hidden: " + AdNames.Of(adTypes));
    }
}

namespace AppodealAds.Unity.Common
{
    /// <summary>Names the ad types in a combination of flags.</summary>
    public static class AdNames
    {
        public static string Of(int adTypes)
        {
            string[] names = { "interstitial", "banner", "bottom banner" };
            return string.Join(", ", names.Where((name, i) => (adTypes & 1 << i) != 0));
        }
    }
}
