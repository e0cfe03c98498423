// The scenes and prefabs of the game, built in code as the Unity editor would have saved them.
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using static Kit;

/// <summary>
/// Fills the engine's name-to-factory tables; a scene or prefab is built only when the engine loads
/// it by that name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Must run before the first level load; Host.Start calls it once.
    /// </summary>
    public static void Register()
    {
        // The loading scene holds nothing but a MainLoader.
        Engine.scenes["LoadGameplay"] = () => Add<MainLoader>("MainLoader", null);
        Engine.scenes["MainMenu"] = MainMenuScene;
        Engine.scenes["Gameplay"] = GameplayScene;
        for (int n = 0; n < 10; n++)
        {
            // Copying the loop variable gives each lambda its own index; capturing n itself would
            // leave every factory seeing the final value 10.
            int map = n;
            Engine.scenes["map" + n] = () => MapScene(map);
            // Each map index from 0 to 9 gets both a scene and a multiplayer level asset.
            Engine.assets["Levels/multiplayer/map" + n] = () => MultiplayerLevel(map);
        }
        for (int i = 0; i < 3; i++)
        {
            int car = i;
            Engine.assets["Vehicles/car" + i] = () => Car(car);
        }
        for (int i = 0; i < 16; i++)
        {
            // Even prefab numbers get sex 0 and odd ones sex 1: human0 is 0, human1 is 1 and
            // human15 is 1.
            int sex = i % 2;
            Engine.assets["Humans/human" + i] = () => { GameObject h = Obj("human", null); h.AddComponent<AI_Human>().sex = sex; return h; };
        }
        // AI cars and bikes are bare named objects with nothing but a transform.
        for (int i = 0; i < 4; i++) Engine.assets["Cars/car_ai" + i] = () => Obj("car_ai", null);
        for (int i = 0; i < 2; i++) Engine.assets["Bikes/bike" + i] = () => Obj("bike", null);
        // An empty known list means every unset reference of the player script becomes a fresh
        // placeholder under it.
        Engine.assets["player"] = () => { GameObject p = Obj("player", null); Fill(p.AddComponent<UI_MenuPlayer>(), new List<Component>()); return p; };
        Engine.assets["SteeringWheels/car_swheel"] = () => new Texture2D(1, 1) { name = "car_swheel" };
        Engine.assets["SteeringWheels/big_swheel"] = () => new Texture2D(1, 1) { name = "big_swheel" };
    }

    static void MainMenuScene()
    {
        GameObject root = Obj("MainMenu", null);
        // Both menu scripts share the root object.
        MainMenu menu = root.AddComponent<MainMenu>();
        MainMenu_GPGS gpgs = root.AddComponent<MainMenu_GPGS>();
        // Seventeen panels, indexed 0 to 16, all created inactive; everything below addresses them
        // by index.
        menu.panels = new GameObject[17];
        for (int i = 0; i < menu.panels.Length; i++) menu.panels[i] = Obj("panel" + i, root.transform, active: false);
        GameObject[] p = menu.panels;
        // Options lives on panel 2, the vehicle chooser on panel 3 and the ad on panel 13.
        Options options = p[2].AddComponent<Options>();
        menu.vehChooser = p[3].AddComponent<VehicleChooser>();
        menu.futureAd = p[13].AddComponent<FutureAd>();
        menu.futureAd.link_app = "https://play.google.com/store/apps/details?id=com.example.nextgame";
        menu.futureAd.variabila = "futuread_nextgame";
        // Unlike the panels, this container starts active.
        menu.container_notenough_coins = Obj("container_notenough_coins", root.transform);
        // Fill reuses these components for references of their script type, so a field typed
        // Options gets this instance instead of a placeholder.
        var known = new List<Component> { menu, gpgs, options, menu.vehChooser, root.AddComponent<AchievementsWrapper>(), root.AddComponent<InAppWrapper>() };

        // Panel -1 means the not-enough-coins container; every button also gets the shared options
        // reference.
        void Buttons(int panel, string flags)
        {
            foreach (string f in flags.Split(' '))
                Button<MainMenu_Buttons>(f, panel < 0 ? menu.container_notenough_coins.transform : p[panel].transform, "mainMenu", menu).options = options;
        }
        // Names repeat across panels: back on most of them, map0 to map9 on panels 4, 6 and 9, and
        // watch_rewarded on 11 and 15. Host's lookup relies on only the shown panel's copy being
        // active.
        Buttons(0, "career free_ride garage multiplayer settings about stats getmoney giftbox cloud before_quit login_fb invite_friend share_fb share_google share_twitter more_games view_scores submit_scores view_achievements rate lang_eng lang_ita lang_ger lang_french lang_spa");
        Buttons(1, "about_site about_forum about_fb about_google about_twitter back");
        Buttons(2, "settings_metrics_left settings_metrics_right settings_engine settings_transmission_left settings_transmission_right settings_steeringmode_left settings_steeringmode_right settings_graphics_left settings_graphics_right settings_pedals_left settings_pedals_right back");
        Buttons(3, "prev_veh next_veh prev_cat next_cat vehicle_selected purchase_vehicle unlock_veh share_to_unlock back");
        Buttons(4, "map0 map1 map2 map3 map4 map5 map6 map7 map8 map9 map_prev map_next map_select start_game back");
        Buttons(5, "convoy_mode free_roam_mode back");
        Buttons(6, "map0 map1 map2 map3 map4 map5 map6 map7 map8 map9 weather_day weather_night weather_clear weather_rain weather_snow weather_fog level_start back");
        Buttons(7, "truck_prev truck_next next_map back");
        Buttons(8, "invite_players join_players join_random join back");
        Buttons(9, "map0 map1 map2 map3 map4 map5 map6 map7 map8 map9 mp_weather_day mp_weather_night mp_weather_clear mp_weather_rain mp_weather_snow mp_weather_fog next_settings invite back");
        Buttons(10, "back");
        Buttons(11, "getcoins0 getcoins1 getcoins2 getcoins3 getcoins4 remove_ads watch_rewarded back");
        Buttons(12, "ready back");
        Buttons(13, "advertisment closeAdd");
        Buttons(14, "quit gameQuit back");
        Buttons(15, "like_fb subscribe_youtube follow_google watch_rewarded back");
        Buttons(16, "cloud_save cloud_get back");
        // The close button is the only button under the coins container.
        Buttons(-1, "close_notenough");

        // Order matters: the first two go to daynight_buttons and the other four to
        // weather_buttons.
        string[] weathers = { "weather_day", "weather_night", "weather_clear", "weather_rain", "weather_snow", "weather_fog" };
        UIButton[] chosen = new UIButton[weathers.Length];
        for (int i = 0; i < weathers.Length; i++)
        {
            // The panel 6 buttons and their mp_ twins on panel 9 each get a UIButton. The panel 9
            // ones go into MainMenu_GPGS fields named after the plain weather, so weather_rain
            // receives mp_weather_rain.
            chosen[i] = Find(p[6], weathers[i]).AddComponent<UIButton>();
            Set(gpgs, weathers[i], Find(p[9], "mp_" + weathers[i]).AddComponent<UIButton>());
        }
        // chosen[0..2] holds day and night; chosen[2..] holds clear, rain, snow and fog.
        menu.daynight_buttons = chosen[0..2];
        menu.weather_buttons = chosen[2..];
        // Sets btn_rate from panel 0 and btn_like_fb, btn_subscribe_youtube and btn_follow_google
        // from panel 15.
        foreach (var (offer, panel) in new[] { ("rate", 0), ("like_fb", 15), ("subscribe_youtube", 15), ("follow_google", 15) })
            Set(menu, "btn_" + offer, Find(p[panel], offer));
        // Five labels on panel 10, each stored in the MainMenu field of the same name, for example
        // val_stats_xp.
        foreach (string stat in new[] { "rides", "xp", "level", "distance", "time" })
            Set(menu, "val_stats_" + stat, Add<UILabel>("val_stats_" + stat, p[10].transform));
        // RGB 1, 0.8, 0 with the default alpha.
        gpgs.selected_color = new Color(1f, 0.8f, 0f);
        // The ready button and the players grid sit on panel 12, next to a hidden
        // waiting_for_players object.
        gpgs.btn_ready = Find(p[12], "ready");
        gpgs.waiting_for_players = Obj("waiting_for_players", p[12].transform, active: false);
        gpgs.players_grid_parent = Add<UIGrid>("players_grid", p[12].transform);
        // The chooser's purchase and share buttons are the ones made on panel 3.
        menu.vehChooser.btn_purchase = Find(p[3], "purchase_vehicle");
        menu.vehChooser.btn_share_to_unlock = Find(p[3], "share_to_unlock");
        // Runs last, so only references still null get placeholders and everything wired above
        // stays as is.
        foreach (Component c in known.ToArray()) Fill(c, known);
    }

    /// <summary>
    /// Searches direct children only and returns the first match by name, or null. That is enough
    /// here because every button is created directly under its panel.
    /// </summary>
    static GameObject Find(GameObject parent, string name)
    {
        foreach (Transform t in parent.transform) if (t.name == name) return t.gameObject;
        return null;
    }

    /// <summary>
    /// Builds the driving HUD under a UI object, plus the camera, the GPS and the pools, all wired
    /// into MainGameplay.
    /// </summary>
    static void GameplayScene()
    {
        GameObject root = Obj("Gameplay", null);
        MainGameplay main = root.AddComponent<MainGameplay>();
        var known = new List<Component> { main };
        Transform ui = Obj("UI", root.transform).transform;

        FlyPanel Panel(string field, bool shown, string buttons)
        {
            FlyPanel panel = Add<FlyPanel>(field, ui);
            panel.gameObject.SetActive(shown);
            // Only names starting with Panel_ are stored in a MainGameplay field; the tutorial
            // panels go into Panels_Tutorial instead.
            if (field.StartsWith("Panel_")) Set(main, field, panel);
            if (buttons.Length > 0) Buttons<InputController>(buttons, panel.transform, "main", main);
            return panel;
        }
        // The field name must be a public MainGameplay field, since Set looks it up by that name.
        GameObject Container(string field, Transform parent, bool shown, string buttons)
        {
            GameObject go = Obj(field, parent, active: shown);
            Set(main, field, go);
            if (buttons.Length > 0) Buttons<InputController>(buttons, go.transform, "main", main);
            return go;
        }
        // Every in-game button is an InputController with its flag set and main pointing at the
        // gameplay script.
        GameObject Btn(string flag, Transform parent) { return Button<InputController>(flag, parent, "main", main).gameObject; }

        // The dashboard, left and right panels start shown; the rest start hidden.
        FlyPanel dash = Panel("Panel_Dashboard", true, "hide_dashboard");
        FlyPanel left = Panel("Panel_Left", true, "blink_left blink_right lights_switch wipers horn hazards");
        FlyPanel right = Panel("Panel_Right", true, "camera pause minimap_zoom no_turn_cam restrict_cam cruisecontrol");
        Panel("Panel_Pause", false, "resume restart main_menu share_fb share_google challenge_friend request_call flip_car");
        FlyPanel complete = Panel("Panel_LevelComplete", false, "close next_level challenge_friend");
        Panel("Panel_DrivingMode", false, "options_tilt options_buttons options_wheels options_realmode");
        Panel("Panel_ControllerMapping", false, "close");
        Panel("Panel_Exam", false, "close");
        Panel("Panel_OutOfFuel", false, "refill_sos");
        Panel("Panel_Fuel_0", false, "close");
        Panel("Panel_Fuel_1", false, "refill close");
        Panel("Panel_Fuel_Wait", false, "");
        Panel("Panel_Tablet", false, "take_tablet_ride decline_tablet_ride");
        FlyPanel mp_stats = Panel("Panel_MpStats", false, "");
        main.Panels_Tutorial = new FlyPanel[4];
        // The first three tutorials advance with tut_next; the last one closes.
        for (int i = 0; i < 4; i++) main.Panels_Tutorial[i] = Panel("tutorial" + i, false, i < 3 ? "tut_next" : "close");

        main.btn_start_stop = Btn("start_engine", right.transform);
        main.btn_sportmode = Btn("sportmode", right.transform);
        main.btn_mpstats = Btn("mp_stats", right.transform);
        main.btn_sharefb = Btn("share_fb", complete.transform);
        main.btn_sharegoogle = Btn("share_google", complete.transform);
        Container("dashboard", dash.transform, true, "");
        Container("dashboard_hidden", dash.transform, false, "");
        main.btn_steer_left = Btn("steer_left", left.transform);
        main.btn_steer_right = Btn("steer_right", left.transform);
        main.btn_clutch = Btn("clutch", left.transform);
        Container("automatic_gearbox", left.transform, true, "gear_change_auto");
        Container("manual_gearbox", left.transform, false, "gear_up gear_down");
        GameObject hshifter_gearbox = Container("hshifter_gearbox", left.transform, false, "");
        Container("container_normalpedals", right.transform, true, "accelerate brake");
        Container("container_normalpedals2", left.transform, true, "handbrake");
        // The handbrake button is the first and only child that Container created in that
        // container.
        main.btn_handbrake = main.container_normalpedals2.transform.GetChild(0).gameObject;
        Container("container_sliderpedals", right.transform, false, "");
        Container("container_sliderpedals2", left.transform, false, "");
        main.slider_gas = Add<UISlider>("slider_gas", main.container_sliderpedals.transform);
        main.slider_brake = Add<UISlider>("slider_brake", main.container_sliderpedals.transform);
        main.slider_clutch = Add<UISlider>("slider_clutch", main.container_sliderpedals2.transform);
        // Wired by hand so Host's slide command reaches these handlers.
        main.slider_gas.onChange = main.SliderGas;
        main.slider_brake.onChange = main.SliderBrake;
        main.slider_clutch.onChange = main.SliderClutch;
        // All three sliders start at 1.
        main.slider_gas.value = main.slider_brake.value = main.slider_clutch.value = 1f;

        main.steering_wheel = Add<TouchSteeringWheel>("steering_wheel", left.transform, 150, 150);
        main.hShifter = Add<HShifter>("hshifter", hshifter_gearbox.transform);
        // X and y for each slot, in slot_names order: R at 200,200, N at 150,250, 1 at 100,300 and
        // so on.
        float[,] slots = { { 200, 200 }, { 150, 250 }, { 100, 300 }, { 100, 200 }, { 150, 300 }, { 150, 200 }, { 200, 300 } };
        string[] slot_names = { "R", "N", "1", "2", "3", "4", "5" };
        main.hShifter.slots = new Transform[slot_names.Length];
        for (int i = 0; i < slot_names.Length; i++) main.hShifter.slots[i] = Obj("slot_" + slot_names[i], main.hShifter.transform, slots[i, 0], slots[i, 1]).transform;
        // The knob starts on the N slot's position, 150,250.
        main.hShifter.knob = Obj("knob", main.hShifter.transform, 150, 250).transform;

        main.minimap = Add<Minimap>("gps", ui);
        // Placed at y 1000, the height MapScene gives its minimap nodes.
        main.minimap.gps_player = Obj("gps_player", main.minimap.transform, 0, 1000, 0).transform;
        main.multiplayer_gpgs = Add<Gameplay_GPGS>("multiplayer_gpgs", root.transform);
        main.multiplayer_gpgs.stats_grid = Add<UIGrid>("mp_stats_grid", mp_stats.transform);
        main.main_camera = Add<CameraController>("main_camera", root.transform);
        // The camera controller's object also carries the Camera component.
        main.main_camera.gameObject.AddComponent<Camera>();

        // The counts match the assets Register adds: 16 humans, 4 AI cars and 2 bikes.
        Pool("Humans", root, "Humans/human", 16);
        Pool("Cars", root, "Cars/car_ai", 4);
        Pool("Bikes", root, "Bikes/bike", 2);

        // Fill leaves these fields null.
        Fill(main, known, "vehicle vController map mainLoader current_humans");
        foreach (Component c in new Component[] { main.minimap, main.hShifter, main.steering_wheel, main.multiplayer_gpgs }) Fill(c, known);
        // Fill's placeholders are created active, so these are switched off afterwards.
        foreach (GameObject off in new[] { main.led_engine_on, main.led_cruisecontrol_on, main.fx_rain, main.fx_snow, main.pointing_arrow.gameObject, main.txt_received_coins })
            off.SetActive(false);
        // The transition starts fully transparent.
        main.transition.alpha = 0f;
    }

    /// <summary>
    /// The object name and poolName are the same, and the AI scripts ask PoolManager for Humans and
    /// Bikes by these names.
    /// </summary>
    static void Pool(string name, GameObject root, string prefix, int count)
    {
        SpawnPool pool = Add<SpawnPool>(name, root.transform);
        pool.poolName = name;
        for (int i = 0; i < count; i++)
        {
            var prefab = (GameObject)Resources.Load(prefix + i);
            // Drops the folder part: Humans/human3 becomes human3, the name AI_Pedestrians spawns
            // by.
            prefab.name = prefix.Substring(prefix.IndexOf('/') + 1) + i;
            pool.prefabs.Add(prefab.transform);
        }
    }

    // One long road along z: spawn at 100, finish points and pickups along it, routes beside it.
    static void MapScene(int n)
    {
        GameObject root = Obj("map" + n, null);
        Map map = root.AddComponent<Map>();
        // Players start at z 100.
        map.spawn_point = Obj("spawn_point", root.transform, 0, 0, 100).transform;
        Transform minimap = Obj("minimap", root.transform).transform;
        // Eleven nodes, node0 to node10, at z 0, 200 and so on up to 2000, all at y 1000; they are
        // the minimap object's only children, in order.
        for (int z = 0; z <= 2000; z += 200) Obj("node" + z / 200, minimap, 0, 1000, z);
        int[] finish_z = { 300, 1000, 1500, 2000 };
        map.finish_points = new FinishPoint[finish_z.Length];
        for (int i = 0; i < finish_z.Length; i++)
        {
            FinishPoint fp = map.finish_points[i] = Add<FinishPoint>("finish" + i, root.transform, 8, 0, finish_z[i]);
            // Sits 4 above the minimap height, over the finish.
            fp.exact_point = Obj("exact_point", fp.transform, 8, 1004, finish_z[i]).transform;
            // Picks the node nearest the finish, with ties going up: z 300 gives (300+100)/200 =
            // 2, which is node2 at 400; z 1500 gives 8, node8 at 1600; z 2000 gives 10.
            fp.minimap_point = minimap.GetChild((finish_z[i] + 100) / 200);
        }
        int[] pickup_z = { 200, 900, 1400, 1900 };
        map.pickup_points = new Transform[pickup_z.Length];
        // Pickups stand at x 6, each 100 before a finish.
        for (int i = 0; i < pickup_z.Length; i++) map.pickup_points[i] = Obj("pickup" + i, root.transform, 6, 0, pickup_z[i]).transform;
        // Cars run at x -3 and bikes at x -5, both on closed routes with a waypoint every 100;
        // max_cars is 4 and 2.
        map.waypoints = new[] { Route("cars_route", root, -3, 100, true, 4) };
        map.bike_waypoints = new[] { Route("bikes_route", root, -5, 100, true, 2) };
        // The pedestrian route is open, at x 6 with a waypoint every 25: 81 waypoints from z 0 to
        // 2000.
        WaypointsContainer humans = Route("humans_route", root, 6, 25, false, 0);
        // The PathManager lists the route's waypoints in child order; AI_Pedestrians picks its
        // spawn spots from these lists.
        var path = humans.gameObject.AddComponent<SWS.PathManager>();
        path.waypoints = new Transform[humans.transform.childCount];
        for (int i = 0; i < path.waypoints.Length; i++) path.waypoints[i] = humans.transform.GetChild(i);
        map.humans_waypoints = new[] { humans };
        // A fuel station at x 30, z 600.
        Add<FuelStation>("fuel_station", root.transform, 30, 0, 600);
    }

    // Waypoints every step along x; a closed route comes back along -x.
    static WaypointsContainer Route(string name, GameObject root, float x, int step, bool closed, int max_cars)
    {
        WaypointsContainer wc = Add<WaypointsContainer>(name, root.transform);
        wc.closed = closed;
        wc.max_cars = max_cars;
        // Step 100 gives 21 waypoints on the way out.
        for (int z = 0; z <= 2000; z += step) Obj("wp", wc.transform, x, 0, z);
        // The return leg mirrors x, so a route at x -3 comes back at x 3, with 42 waypoints in
        // all.
        if (closed) for (int z = 2000; z >= 0; z -= step) Obj("wp", wc.transform, -x, 0, z);
        return wc;
    }

    static GameObject MultiplayerLevel(int n)
    {
        GameObject level = Obj("mp_level" + n, null);
        // Eight spawn points alternating between x -3 and 3, 12 apart from z 100 to 184.
        for (int i = 0; i < 8; i++) Obj("spawn" + i, level.transform, i % 2 == 0 ? -3 : 3, 0, 100 + 12 * i);
        return level;
    }

    static GameObject Car(int i)
    {
        GameObject car = Obj("car" + i, null);
        car.AddComponent<Rigidbody>();
        car.AddComponent<CarDynamics>();
        Drivetrain dt = car.AddComponent<Drivetrain>();
        Vehicle v = car.AddComponent<Vehicle>();
        car.AddComponent<VehicleController>().drivetrain = dt;
        SoundController sc = car.AddComponent<SoundController>();
        // Three camera anchors: behind, in the driver's seat and above.
        car.AddComponent<VehicleCameras>().cameras = new[] { Obj("cam_back", car.transform, 0, 3, -8).transform, Obj("cam_driver", car.transform, -0.4f, 1.2f, 0.2f).transform, Obj("cam_top", car.transform, 0, 15, -12).transform };
        // car0 keeps the component defaults. car1 overrides power and torque; car2 also overrides
        // the fuel tank and mass.
        if (i == 1) { dt.maxPower = 190f; dt.maxTorque = 320f; }
        if (i == 2) { v.fuel_tank_capacity = 90f; dt.maxPower = 130f; dt.maxTorque = 380f; dt.mass = 2200f; }
        // An empty known list means every unset reference becomes a new placeholder.
        var known = new List<Component>();
        Fill(v, known);
        Fill(sc, known);
        // The taxi sign, headlights and blinkers start hidden.
        v.taxi_sign.SetActive(false);
        v.headlights_low.SetActive(false);
        v.headlights_high.SetActive(false);
        v.blinker_left.SetActive(false);
        v.blinker_right.SetActive(false);
        return car;
    }
}
