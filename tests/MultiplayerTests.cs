/*
 * Scripts multiplayer lobbies and sessions with peer commands that make simulated players join,
 * connect, get ready, send a spawn point or leave. It then checks lobby rows, logged messages and
 * the loaded scene. p_0 is the local player. Row looks up a lobby row by player id and throws
 * through First if there is none.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class MultiplayerTests
{
    static UI_MenuPlayer Row(string id) { return Engine.objects.Select(g => g.GetComponent<UI_MenuPlayer>()).First(r => r != null && r.p_id == id); }

    [Fact]
    public void host_lobby_hands_out_spawn_points_and_starts_when_all_are_ready()
    {
        New();
        string log = Run("click multiplayer", "click vehicle_selected", "click invite_players", "click map2", "click invite", "click invite");
        Assert.Contains("room created", log);
        Assert.True(Shown("panel12") && Shown("waiting_for_players"));
        // Once both peers have joined and connected, the waiting notice hides, the ready button
        // shows and the local row carries the host mark.
        Run("peer join p_1", "peer connect p_1", "peer join p_2", "peer connect p_2");
        Assert.False(Shown("waiting_for_players"));
        Assert.True(Shown("ready") && Row("p_0").host_mark.activeSelf);
        // When the host and both peers are ready, the host sends message 50 to all and message 51
        // to each peer. p_1 gets spawn point 1 and p_2 gets 2, while the host keeps 0 as the later
        // session test shows.
        log = Run("click ready", "peer ready p_1", "peer ready p_2");
        Assert.Contains("sent message 50 (23 bytes) to all", log);
        Assert.Contains("sent message 51 (5 bytes) to p_1", log);
        Assert.Contains("sent message 51 (5 bytes) to p_2", log);
        Assert.Equal((1, 2), (Row("p_1").spawn_pos, Row("p_2").spawn_pos));
        Assert.True(Row("p_0").isReady && Row("p_2").isReady && !Shown("ready"));
        // The leaving peer's row is removed, which leaves two. After 2.5 s the game starts with a
        // stats entry only for p_1.
        Run("peer leave p_2");
        Assert.Equal(2, Engine.objects.Count(g => g.GetComponent<UI_MenuPlayer>() != null));
        Run("wait 2.5");
        Assert.NotNull(Get<MainGameplay>());
        Assert.Equal("player_p_1", Assert.Single(Engine.objects, g => g.GetComponent<MpPlayerStats>() != null).name);
    }

    [Fact]
    public void client_gets_the_hosts_map_and_starts_once_its_spawn_point_came()
    {
        New();
        // The lobby panel appears only once a peer joins the room.
        Run("click multiplayer", "click vehicle_selected", "click join_random", "click join_random");
        Assert.False(Shown("panel12"));
        Run("peer join p_1");
        Assert.True(Shown("panel12"));
        // The ready message marks p_1 as host and copies its map 4 into Level.map, while the local
        // row loses the host mark.
        Run("peer connect p_1", "peer ready p_1 host 4");
        Assert.Equal(4, Level.map);
        Assert.True(Row("p_1").isReady && Row("p_1").host_mark.activeSelf && !Row("p_0").host_mark.activeSelf);
        // Being ready is not enough for a client. Nothing loads until the host sends spawn point
        // 3, and then the car starts at spawn3.
        Run("click ready", "wait 2.5");
        Assert.Null(Get<MainGameplay>());
        Run("peer spawn p_1 3", "wait 0.1");
        Assert.Equal(3, Level.mp_spawnpos);
        MainGameplay main = Get<MainGameplay>();
        Assert.Equal(GameObject.Find("spawn3").transform.position.ToString(), main.vehicle.transform.position.ToString());
    }

    [Fact]
    public void Nobody_starts_until_everyone_is_ready_and_back_leaves_the_room()
    {
        New();
        // Only the host is ready, so after 3 s the menu is still loaded and no MP_Players object
        // exists.
        Run("click multiplayer", "click vehicle_selected", "click invite_players", "click invite", "click invite", "peer join p_1", "peer connect p_1", "click ready", "wait 3");
        Assert.NotNull(Get<MainMenu>());
        Assert.Null(GameObject.Find("MP_Players"));
        // Back leaves the room, removes all lobby rows and shows panel9. Three more seconds still
        // start nothing.
        string log = Run("click back");
        Assert.Contains("[multiplayer] left room_", log);
        Assert.DoesNotContain(Engine.objects, g => g.GetComponent<UI_MenuPlayer>() != null);
        Assert.True(Shown("panel9"));
        Run("wait 3");
        Assert.True(Get<MainGameplay>() == null && GameObject.Find("MP_Players") == null);
    }

    [Fact]
    public void session_lists_the_others_and_main_menu_leaves_the_room()
    {
        New();
        // Once both players are ready the host starts at spawn0. The popup and tutorial clicks
        // match those in Drive.
        Run("click multiplayer", "click vehicle_selected", "click invite_players", "click invite", "click invite", "peer join p_1", "peer connect p_1", "click ready", "peer ready p_1", "wait 3.5", "click options_buttons", "click tut_next", "click tut_next", "click tut_next", "click close");
        MainGameplay main = Get<MainGameplay>();
        Assert.Equal(GameObject.Find("spawn0").transform.position.ToString(), main.vehicle.transform.position.ToString());
        Run("click mp_stats");
        Assert.True(Shown("Panel_MpStats"));
        Assert.Equal(("p_1", "p_1"), (Get<MpPlayerStats>().id, Get<MpPlayerStats>().username.text));
        Run("click mp_stats");
        Assert.False(Shown("Panel_MpStats"));
        // Leaving to the main menu leaves the room and leaves no VehiclePos keys behind.
        string log = Run("key Escape", "click main_menu", "wait 0.1");
        Assert.Contains("[multiplayer] left room_", log);
        Assert.NotNull(Get<MainMenu>());
        Assert.Empty(PlayerPrefs.values.Keys.Where(k => k.StartsWith("VehiclePos")));
        // A second session lists only the new peer p_5, so p_1's stats entry did not carry over.
        Run("click multiplayer", "click vehicle_selected", "click invite_players", "click invite", "peer join p_5", "peer connect p_5", "click ready", "peer ready p_5", "wait 3.5");
        Assert.Equal("p_5", Assert.Single(Engine.objects, g => g.GetComponent<MpPlayerStats>() != null).GetComponent<MpPlayerStats>().id);
    }
}
