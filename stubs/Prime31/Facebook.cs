// Stand-in for the Prime31 Facebook plug-in: a login makes the session valid; dialogs print.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class FacebookAndroid
    {
        static bool session;
        public static bool isSessionValid() { return session; }
        public static void loginWithReadPermissions(string[] permissions)
        {
            // Login always succeeds here, with no dialog the user could cancel as on the device.
            session = true;
            Console.WriteLine("[facebook] logged in (" + string.Join(", ", permissions) + ")");
        }
        public static void logout() { session = false; }
        public static void showFacebookShareDialog(Dictionary<string, object> data)
        {
            Console.WriteLine("[facebook] share dialog: " + data["title"] + " " + data["contentURL"]);
        }
        public static void showAppInviteDialog(string appLink, string previewImageUrl)
        {
            Console.WriteLine("[facebook] app invite dialog: " + appLink);
        }
    }

    public static class Utils
    {
        public static void logObject(object o) { Console.WriteLine("[log] " + o); }
    }
}
