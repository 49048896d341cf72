// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that is not rebuilt: no ad is served and
// no network is reached. Each call prints one line; an ad is ready once Initialize has been called.
using System;

namespace UnityEngine.Advertisements
{
    public enum BannerPosition
    {
        BOTTOM_CENTER,
    }

    public static class Advertisement
    {
        public static bool isInitialized;

        public static void Initialize(string gameId, bool testMode)
        {
            Console.WriteLine("Advertisement.Initialize " + gameId + (testMode ? " (test mode)" : ""));
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static void Show()
        {
            Console.WriteLine("Advertisement.Show");
        }

        public static class Banner
        {
            public static void SetPosition(BannerPosition position)
            {
                Console.WriteLine("Advertisement.Banner.SetPosition " + position);
            }

            public static void Show()
            {
                Console.WriteLine("Advertisement.Banner.Show");
            }

            public static void Hide()
            {
                Console.WriteLine("Advertisement.Banner.Hide");
            }
        }
    }
}
