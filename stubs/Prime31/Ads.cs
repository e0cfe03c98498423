// Stand-in for the Prime31 AdMob plug-in: prints the banner it would show.
using System;

namespace Prime31
{
    public enum AdMobAndroidAd { phone320x50 }
    public enum AdMobAdPlacement { TopCenter }

    public static class AdMobAndroid
    {
        public static void createBanner(string unitId, AdMobAndroidAd type, AdMobAdPlacement placement)
        {
            Console.WriteLine("[admob] banner " + type + " at " + placement);
        }
    }
}
