/*
 * Checks settings, language, weather choice, bonus gold, links and shares, Play Games scores,
 * cloud saves and the future-ad panel. Most checks rest on menu clicks, Level and PlayerPrefs
 * values, and the lines the services print to the console.
 */
using Prime31;
using UnityEngine;
using Xunit;
using static Game;

public class ServicesTests
{
    [Fact]
    public void settings_step_within_range_and_the_session_follows()
    {
        New();
        Run("click settings", "click settings_metrics_right", "click settings_metrics_right", "click settings_transmission_right",
            "click settings_steeringmode_right", "click settings_steeringmode_right", "click settings_graphics_left", "click settings_graphics_left", "click settings_pedals_right");
        Assert.Equal(("MPH", "MANUAL", "WHEEL", "LOW", "SLIDERS"), (Text("val_metrics"), Text("val_gear"), Text("val_steering"), Text("val_graphics"), Text("val_pedals")));
        // Each label and its stored index are checked together. For example, graphics stepped left
        // twice shows LOW and stores 0.
        Assert.Equal((1, 1, 2, 0, 1), (Level.GetSpeed(), Level.GetGear(), Level.GetDrivingMode(), Level.GetDeviceRange(), Level.GetSliderPedals()));
        // With the driving popup flag set, no popup button is clicked before the controls are
        // checked 2.5 s into the session.
        Level.SetSetDrivingPopup(1);
        Run("click back", "click career", "click vehicle_selected", "click map0", "wait 2.5");
        MainGameplay main = Get<MainGameplay>();
        Assert.Equal("MPH", Text("val_speed_metric"));
        Assert.True(Shown("manual_gearbox") && Shown("container_sliderpedals") && Shown("steering_wheel"));
        Assert.False(Shown("steer_left") || Shown("accelerate"));
        // LOW graphics give a far clip plane of 120 and no fog.
        Assert.Equal(120f, main.main_camera.GetComponent<Camera>().farClipPlane);
        Assert.False(RenderSettings.fog);
    }

    [Fact]
    public void language_is_kept_applied_at_start_and_titles_follow_it()
    {
        New();
        Run("click lang_ger");
        // The choice is stored under lang. A session that forces English and then returns to the
        // menu gets German again.
        Assert.Equal(("German", "German"), (Localization.language, PlayerPrefs.GetString("lang")));
        Run("click career", "click vehicle_selected", "click map0", "wait 1");
        Localization.language = "English";
        Run("click options_tilt", "key Escape", "click main_menu", "wait 0.1");
        Assert.Equal("German", Localization.language);
        Run("click lang_spa", "click career", "click vehicle_selected", "click map0", "wait 1");
        Get<MainGameplay>().WinFail(false);
        // Spanish picked in the menu also sets the gameplay failure title.
        Assert.Equal("¡Viaje fallido!", Text("winfail_title"));
    }

    [Fact]
    public void weather_buttons_mark_the_choice_and_set_the_lobby_weather()
    {
        New();
        Run("click free_ride", "click vehicle_selected", "click weather_night", "click weather_snow");
        // Night stores time 1 and day stores 12. The chosen button turns the colour (1, 0.8, 0)
        // and the others white, and the free-ride snow button keeps its colour after the lobby
        // choice.
        Assert.Equal((1, MapLevel.WeatherType.Snowy), (Level.multiplayer_day_night_time, Level.multiplayer_weather));
        Assert.Equal(new Color(1f, 0.8f, 0f).ToString(), Obj("weather_snow").GetComponent<UIButton>().defaultColor.ToString());
        Assert.Equal(Color.white.ToString(), Obj("weather_clear").GetComponent<UIButton>().defaultColor.ToString());
        Run("click back", "click back", "click multiplayer", "click vehicle_selected", "click invite_players", "click mp_weather_day", "click mp_weather_fog");
        Assert.Equal((12, MapLevel.WeatherType.Foggy), (Level.multiplayer_day_night_time, Level.multiplayer_weather));
        Assert.Equal((new Color(1f, 0.8f, 0f).ToString(), Color.white.ToString()), (Obj("mp_weather_fog").GetComponent<UIButton>().defaultColor.ToString(), Obj("mp_weather_snow").GetComponent<UIButton>().defaultColor.ToString()));
        Assert.Equal(new Color(1f, 0.8f, 0f).ToString(), Obj("weather_snow").GetComponent<UIButton>().defaultColor.ToString());
    }

    [Fact]
    public void bonus_gold_for_rate_like_subscribe_follow_and_video()
    {
        New();
        string log = Run("click rate", "click giftbox", "click like_fb", "click giftbox", "click subscribe_youtube", "click giftbox", "click follow_google");
        // Each of the four actions opens a browser link, sets its PlayerPrefs flag and gives 5
        // gold, 20 in all.
        Assert.Equal(20, Level.GetGold());
        Assert.Equal("20", Text("val_gold"));
        Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(log, "browser").Count);
        Assert.Equal((1, 1, 1, 1), (PlayerPrefs.GetInt("GameRated"), PlayerPrefs.GetInt("FbLiked"), PlayerPrefs.GetInt("YoutubeSubscribed"), PlayerPrefs.GetInt("GoogleFollowed")));
        log = Run("click rate", "click giftbox", "click like_fb", "click subscribe_youtube", "click follow_google", "click watch_rewarded");
        // Once flagged, the four actions report that they are hidden and give nothing. The
        // rewarded video gives nothing here, but after a session it adds 5 gold and stores its
        // time.
        Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(log, "is hidden").Count);
        Assert.Equal(20, Level.GetGold());
        Run("click back", "click career", "click vehicle_selected", "click map0", "wait 1", "click options_tilt", "key Escape", "click main_menu", "wait 0.1");
        log = Run("click giftbox", "click watch_rewarded");
        Assert.Contains("[heyzap] rewarded video", log);
        Assert.Equal(25, Level.GetGold());
        Assert.True(PlayerPrefs.GetInt("LastTimeRewardedVideo") > 0);
    }

    [Fact]
    public void links_shares_login_and_invite()
    {
        New();
        string log = Run("click about", "click about_site", "click about_twitter", "click back", "click share_twitter", "click more_games", "click share_fb", "click share_google", "click invite_friend");
        // Before login, the share and invite buttons open browser links and log in to Facebook.
        // Afterwards invite and share open their dialogs.
        Assert.Equal(6, System.Text.RegularExpressions.Regex.Matches(log, "browser").Count);
        Assert.Contains("[facebook] logged in", log);
        log = Run("click invite_friend", "click share_fb");
        Assert.Contains("[facebook] app invite dialog", log);
        Assert.Contains("[facebook] share dialog", log);
        PlayGameServices.authenticate();
        Assert.Contains("[play games] share dialog", Run("click share_google"));
    }

    [Fact]
    public void scores_and_achievements_sign_in_first()
    {
        New();
        Level.SetTotalXP(4200);
        string log = Run("click view_scores", "click submit_scores", "click view_achievements");
        Assert.Contains("[play games] signed in", log);
        Assert.Contains("[play games] leaderboard", log);
        // Each Play Games action signs in first, and the submitted score is the total XP of 4200.
        Assert.Contains("[play games] score 4200 submitted", log);
        Assert.Contains("[play games] achievements", log);
    }

    [Fact]
    public void cloud_save_and_pick_restores_progress()
    {
        New();
        Level.SetMoney(1234); Level.SetGold(56); Level.SetTotalXP(7000); Level.SetLevel(3); Level.SetTotalRidesComplete(9); Level.SetVehicleOwned(2, 1); Level.SetVehicle(2); Level.SetCategory(1);
        // The last word cloud_save prints is taken as the save id.
        string saved = Run("click cloud", "click cloud_save").Trim().Split(' ')[^1];
        Level.SetMoney(0); Level.SetGold(0); Level.SetTotalXP(0); Level.SetLevel(1); Level.SetTotalRidesComplete(0); Level.SetVehicleOwned(2, 0); Level.SetVehicle(0); Level.SetCategory(0);
        Run("click back", "click garage", "click prev_veh", "click back", "click cloud");
        // pick reports that there is no such save until cloud_get has listed it. Picking then
        // restores all eight fields, the money label and the garage's owned vehicle.
        Assert.Contains("no " + saved, Run("pick " + saved));
        Assert.Contains(saved, Run("click cloud_get"));
        Run("pick " + saved);
        Assert.Equal((1234, 56, 7000, 3, 9, 1, 2, 1), (Level.GetMoney(), Level.GetGold(), Level.GetTotalXP(), Level.GetLevel(), Level.GetTotalRidesComplete(), Level.GetVehicleOwned(2), Level.GetVehicle(), Level.GetCategory()));
        Assert.Equal("1234 $", Text("val_money"));
        Run("click back", "click garage");
        Assert.True(Text("val_name") == "Minibus Taxi" && Shown("owned_mark"));
    }

    [Fact]
    public void future_ad_counts_closes_and_opens_its_link()
    {
        New();
        Run("click closeAdd");
        // closeAdd stores 1 and shows panel0 instead of panel13. With that value the panel comes
        // back after a session, and clicking the ad stores 100, which keeps it from showing again.
        Assert.Equal(1, PlayerPrefs.GetInt("futuread_nextgame"));
        Assert.True(Shown("panel0") && !Shown("panel13"));
        Run("key Escape");
        Host.Start();
        PlayerPrefs.SetInt("futuread_nextgame", 1);
        Run("click career", "click vehicle_selected", "click map0", "wait 1", "click options_tilt", "key Escape", "click main_menu", "wait 0.1");
        Assert.True(Shown("panel13"));
        Assert.Contains("[browser] open https://play.google.com/store/apps/details?id=com.example.nextgame", Run("click advertisment"));
        Assert.Equal(100, PlayerPrefs.GetInt("futuread_nextgame"));
        Run("click career", "click vehicle_selected", "click map0", "wait 1", "key Escape", "click main_menu", "wait 0.1");
        Assert.False(Shown("panel13"));
    }
}
