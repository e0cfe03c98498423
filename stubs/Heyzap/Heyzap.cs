// Stand-in for the Heyzap ads SDK: Fetch makes a rewarded ad available, showing prints it.
using System;

namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        static bool available;
        public static void Fetch() { available = true; }
        public static bool IsAvailable() { return available; }
        public static void Show() { available = false; Console.WriteLine("[heyzap] rewarded video"); }
    }

    public static class HZInterstitialAd
    {
        public static void show() { Console.WriteLine("[heyzap] interstitial"); }
    }
}
