/*
 * Clicks through the menu panels, which are named panel plus a number. It checks which panels
 * show, how back retraces the path taken, which Level flags each mode sets, and that a map goes
 * through the loader into gameplay. The last test finishes a ride and reads the stats panel.
 */
using UnityEngine;
using Xunit;
using static Game;

public class MenuTests
{
    [Fact]
    public void panels_show_and_back_returns_quit_ends()
    {
        New();
        // A new user sees panel13 on top of panel0. The other tests click closeAdd first to
        // dismiss it.
        Assert.True(Shown("panel13") && Shown("panel0"));
        // Each pair is a button on panel0 and the number of the panel it opens. Back from any of
        // them returns to panel0.
        foreach (var (button, panel) in new[] { ("settings", 2), ("about", 1), ("stats", 10), ("getmoney", 11), ("giftbox", 15), ("cloud", 16), ("before_quit", 14) })
        {
            Run("click " + button);
            Assert.True(Shown("panel" + panel));
            Assert.False(Shown("panel0"));
            Run("click back");
            Assert.True(Shown("panel0"));
        }
        Run("click before_quit", "click quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void Back_walks_the_way_taken()
    {
        New();
        // Multiplayer, vehicle choice and invite pass through panels 3, 8 and 9, and back pops
        // them in reverse order.
        Run("click closeAdd", "click multiplayer", "click vehicle_selected", "click invite_players");
        Assert.True(Shown("panel9"));
        Run("click back");
        Assert.True(Shown("panel8"));
        Run("click back");
        Assert.True(Shown("panel3"));
    }

    [Fact]
    public void modes_set_level_and_lead_to_their_panel()
    {
        New();
        Run("click closeAdd", "click free_ride");
        // free_ride sets only the freeride flag, and the next vehicle choice leads to panel6.
        Assert.Equal((0, 1, 0), (Level.garage, Level.freeride, Level.multiplayer));
        Run("click vehicle_selected");
        Assert.True(Shown("panel6"));
        // Two backs return to the mode menu. Choosing career clears freeride, and its vehicle
        // choice leads to panel4.
        Run("click back", "click back", "click career");
        Assert.Equal((0, 0, 0), (Level.garage, Level.freeride, Level.multiplayer));
        Run("click vehicle_selected");
        Assert.True(Shown("panel4"));
        Run("click back", "click back", "click multiplayer", "click vehicle_selected");
        Assert.Equal(1, Level.multiplayer);
        Assert.True(Shown("panel8"));
        // In garage mode a vehicle choice returns to panel0 instead of opening a map panel.
        Run("click back", "click back", "click garage");
        Assert.Equal(1, Level.garage);
        Run("click vehicle_selected");
        Assert.True(Shown("panel0"));
    }

    [Fact]
    public void map_starts_the_game_through_the_loader()
    {
        New();
        // map3 stores the map and sets loadGame, and the loader appears. After 0.1 s the gameplay
        // scene holds the map3 object and the menu is gone.
        Run("click closeAdd", "click career", "click vehicle_selected", "click map3");
        Assert.Equal(3, Level.map);
        Assert.Equal(1, Level.loadGame);
        Assert.NotNull(Get<MainLoader>());
        Run("wait 0.1");
        Assert.NotNull(Get<MainGameplay>());
        Assert.NotNull(GameObject.Find("map3"));
        Assert.Null(Get<MainMenu>());
    }

    [Fact]
    public void stats_show_a_ride_its_xp_distance_and_time_counted_once()
    {
        MainGameplay main = Drive();
        RideTests.Board(main);
        main.vehicle.transform.position = main.map.finish_points[main.active_finish_point].transform.position;
        // Game time adds up to about 1 s in Drive, 8.5 s in Board, 3 s braking and 60 s waiting,
        // which is 72.5 s. The asserts accept 70 to 76 s, shown as 0h 01m.
        Run("press brake", "wait 3", "release brake", "click close", "wait 60", "key Escape", "click main_menu", "wait 0.1", "click stats");
        Assert.InRange(Level.GetTotalTime(), 70, 76);
        Assert.Equal(main.vehicle.distance_in_game_km, Level.GetTotalDistance(), 3);
        // One ride gives 1000 XP at level 1, and the distance is shown with one decimal, so the
        // ride is counted once, not twice.
        Assert.Equal(("1", "1000", "1", main.vehicle.distance_in_game_km.ToString("0.0") + " km", "0h 01m"),
            (Text("val_stats_rides"), Text("val_stats_xp"), Text("val_stats_level"), Text("val_stats_distance"), Text("val_stats_time")));
    }
}
