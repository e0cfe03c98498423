/*
 * Shared helpers, brought in with using static by the test classes. New clears static game state
 * and starts the host. Run feeds text commands to the host and collects what they print. Obj,
 * Shown, Text and Get look up scene objects by name or type. Tests run one at a time because all
 * of this state is static and shared between them.
 */
using System;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as a new user and plays host commands, returning what they printed.
public static class Game
{
    public static void New()
    {
        // Zeroes the Level mode, map and spawn fields so a test that starts with New takes the
        // default single-player menu path.
        Level.multiplayer = Level.freeride = Level.garage = Level.host = Level.map = Level.map_level = Level.loadGame = Level.mp_spawnpos = 0;
        FacebookAndroid.logout();
        PlayGameServices.Reset();
        GPGMultiplayer.leaveRoom();
        // Every purchase request is answered as unpaid unless a test replaces this delegate after
        // calling New.
        GoogleIAB.answer = sku => false;
        Localization.language = "English";
        MainGameplay.controller_connected = false;
        if (Heyzap.HZIncentivizedAd.IsAvailable()) Heyzap.HZIncentivizedAd.Show();
        Host.Start();
    }

    public static string Run(params string[] commands)
    {
        // Console output is captured only while these commands run. The finally block puts the old
        // writer back even when a command throws.
        var output = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(output);
        try { foreach (string c in commands) Host.Do(c); }
        finally { Console.SetOut(old); }
        return output.ToString();
    }

    /// <summary>
    /// Prefers an active object with the name and falls back to an inactive one, so Shown can
    /// report false instead of failing. If no object has the name, this returns null and Shown or
    /// Text throw.
    /// </summary>
    public static GameObject Obj(string name) { return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy) ?? Engine.objects.FirstOrDefault(g => g.name == name); }
    public static bool Shown(string name) { return Obj(name).activeInHierarchy; }
    public static string Text(string name) { return Obj(name).GetComponent<UILabel>().text; }
    public static T Get<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

    // A new user's first career session, past the driving-mode popup and the tutorial.
    public static MainGameplay Drive(string mode = "options_buttons")
    {
        New();
        // mode names the driving-mode popup button to press. The three tut_next clicks then step
        // through the tutorial before close.
        Run("click closeAdd", "click career", "click vehicle_selected", "click map0", "wait 1", "click " + mode, "click tut_next", "click tut_next", "click tut_next", "click close");
        return Get<MainGameplay>();
    }
}
