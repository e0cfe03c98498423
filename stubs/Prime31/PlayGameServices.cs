// Stand-in for the Prime31 Google Play Games plug-in (sign-in, share, leaderboards,
// achievements, saved games): it keeps the saved games in memory and prints each dialog.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class PlayGameServices
    {
        static bool signed_in;
        static Dictionary<string, string> snapshots = new Dictionary<string, string>();
        static bool list_shown;
        // Raised when a saved game is tapped in the list: its name and data.
        public static event Action<string, string> snapshotPickedEvent;

        public static bool isSignedIn() { return signed_in; }
        public static void authenticate() { signed_in = true; Console.WriteLine("[play games] signed in as player_0"); }
        public static void showShareDialog(string text, string url) { Console.WriteLine("[play games] share dialog: " + text + " " + url); }
        public static void showLeaderboard(string id) { Console.WriteLine("[play games] leaderboard " + id); }
        public static void submitScore(string id, long score) { Console.WriteLine("[play games] score " + score + " submitted to " + id); }
        public static void showAchievements() { Console.WriteLine("[play games] achievements"); }

        public static void saveSnapshot(string name, string data)
        {
            snapshots[name] = data;
            Console.WriteLine("[play games] saved game " + name);
        }

        public static void showSnapshotList(int maxSaved, string title, bool allowAdd, bool allowDelete)
        {
            list_shown = true;
            Console.WriteLine("[play games] " + title + ": " + (snapshots.Count == 0 ? "(none)" : string.Join(", ", snapshots.Keys)));
        }

        // The host's "pick NAME": a tap on a saved game in the list that is showing.
        public static bool pick(string name)
        {
            if (!list_shown || !snapshots.ContainsKey(name)) return false;
            list_shown = false;
            snapshotPickedEvent?.Invoke(name, snapshots[name]);
            return true;
        }

        public static void Reset() { signed_in = false; snapshots.Clear(); list_shown = false; }
    }
}
