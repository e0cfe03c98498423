/*
 * Plays scripted sessions of the game through command strings (presses, touches, clicks, waits,
 * keys, gamepad axes and buttons) and checks camera, UI panel, PlayerPrefs and vehicle state. Each
 * test starts a session, mostly through Drive, and keeps the MainGameplay it returns. After a
 * restart or scene change it fetches the new instance with Get. Steps within a test depend on the
 * pause state, camera index or level left by earlier commands.
 */
using Prime31;
using UnityEngine;
using Xunit;
using static Game;

public class SessionTests
{
    [Fact]
    public void cameras_touch_look_dashboard_and_zoom()
    {
        MainGameplay main = Drive("options_realmode");
        CameraController cam = main.main_camera;
        // The drag happens while the clutch is held, then one camera click sets curr_cam to 1, a
        // view where the dashboard panel is hidden.
        Run("press clutch", "touch 100 300", "untouch", "release clutch", "click camera");
        Assert.Equal(1, cam.curr_cam);
        Assert.False(Shown("Panel_Dashboard"));
        Run("click camera");
        Assert.Equal(2, cam.curr_cam);
        Assert.True(Shown("Panel_Dashboard"));
        // A 100-pixel horizontal drag must turn look_angle to 30 degrees, compared to one decimal
        // place.
        Run("click camera", "touch 100 100", "touch 200 100", "untouch");
        Assert.Equal(30f, cam.look_angle, 1);
        // With no_turn_cam held, a longer 200-pixel drag must leave the angle at 30.
        Run("press no_turn_cam", "touch 100 100", "touch 300 100", "untouch", "release no_turn_cam");
        Assert.Equal(30f, cam.look_angle, 1);
        Run("click hide_dashboard");
        Assert.True(!Shown("dashboard") && Shown("dashboard_hidden"));
        Run("click hide_dashboard");
        Assert.True(Shown("dashboard") && !Shown("dashboard_hidden"));
        Camera map_cam = main.minimap.minimap_camera;
        float zoom = map_cam.orthographicSize;
        // A larger orthographicSize means the minimap camera shows a wider area.
        Run("click minimap_zoom");
        Assert.True(map_cam.orthographicSize > zoom);
    }

    [Fact]
    public void pause_resume_menu_save_restart_next_level()
    {
        MainGameplay main = Drive();
        // Money is set before pausing so the pause panel shows it formatted with "#,###", e.g.
        // 12345 becomes "12,345 $" where the group separator is a comma.
        Level.SetMoney(12345);
        Run("press accelerate", "wait 2", "release accelerate", "key Escape");
        Assert.True(MainGameplay.paused && Shown("Panel_Pause") && !Shown("Panel_Right"));
        Assert.Equal((0f, true), (Time.timeScale, AudioListener.pause));
        Assert.Equal(12345.ToString("#,###") + " $", Text("val_tot_money"));
        Assert.Equal(("0000 $", "0000 XP", "0"), (Text("val_curr_earnings"), Text("val_curr_xp"), Text("val_carried_people")));
        Vector3 at = main.vehicle.transform.position;
        // With timeScale at 0, a second of waiting must not move the car. Positions are compared
        // through ToString, so differences below its rounding are ignored.
        Run("wait 1");
        Assert.Equal(at.ToString(), main.vehicle.transform.position.ToString());
        Run("click resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("Panel_Right") && !Shown("Panel_Pause"));
        // Leaving for the main menu must store fuel and the z position in PlayerPrefs. Fuel must
        // be below capacity after the earlier accelerate run.
        Run("press brake", "wait 3", "key Escape", "click main_menu", "wait 0.1");
        float fuel = PlayerPrefs.GetFloat("Fuel0");
        Assert.True(fuel < main.vehicle.fuel_tank_capacity);
        Assert.Equal(main.vehicle.transform.position.z, PlayerPrefs.GetFloat("VehiclePosZ"));
        Assert.NotNull(Get<MainMenu>());
        // Reloading map0 must restore exactly the fuel value saved above.
        Run("click career", "click vehicle_selected", "click map0", "wait 0.1");
        Assert.Equal(fuel, Get<MainGameplay>().vehicle.current_fuel_left);
        Run("key Escape", "click restart", "wait 0.1");
        Assert.NotSame(main, Get<MainGameplay>());
        // WinFail(false) is called directly, and the next_level click that follows must set
        // map_level to 1.
        Get<MainGameplay>().WinFail(false);
        Run("click next_level", "wait 0.1");
        Assert.Equal(1, Level.map_level);
        Assert.NotNull(Get<MainGameplay>());
    }

    [Fact]
    public void flip_car_sets_it_upright_higher_and_unpauses()
    {
        MainGameplay main = Drive();
        // The car is turned upside down (z 180) and made kinematic. flip_car must zero x and z,
        // keep yaw 90, set height 1.5, restore physics, unpause, and clear both brakes.
        main.vehicle.transform.eulerAngles = new Vector3(0, 90, 180);
        main.vehicle.GetComponent<Rigidbody>().isKinematic = true;
        Run("key Escape", "click flip_car");
        Vector3 e = main.vehicle.transform.eulerAngles;
        Assert.Equal((0f, 90f, 0f, 1.5f), (e.x, e.y, e.z, main.vehicle.transform.position.y));
        Assert.False(main.vehicle.GetComponent<Rigidbody>().isKinematic || MainGameplay.paused);
        Assert.Equal((0f, 0f), (main.vController.brakeValue, main.vController.handbrakeValue));
    }

    [Fact]
    public void gamepad_axes_and_buttons_drive_the_car()
    {
        New();
        // "pad" comes before the menu clicks so the session starts with a controller connected.
        Run("pad", "click career", "click vehicle_selected", "click map0", "wait 1");
        MainGameplay main = Get<MainGameplay>();
        Assert.True(MainGameplay.controller_connected && Shown("Panel_ControllerMapping"));
        Assert.False(Shown("Panel_Left") || Shown("Panel_DrivingMode"));
        Run("axis Throttle 1", "axis Horizontal -1", "wait 2", "axis Throttle 0", "axis Horizontal 0");
        Assert.True(main.vController.vehicleSpeed_Km > 10f);
        // Steering left gives negative yaw, which eulerAngles reports wrapped, e.g. -10 reads as
        // 350, hence the check above 180.
        Assert.True(main.vehicle.transform.eulerAngles.y > 180f);
        Run("axis Brake 1", "wait 4", "axis Brake 0", "click close", "button GearReverse");
        Assert.Equal("R", Text("val_gear"));
        Run("button GearForward", "button Camera", "button LightsSwitch", "button CruiseControl", "axis Blinker -0.8", "axis EngineHazards 0.8", "axis Blinker 0", "axis EngineHazards 0");
        Assert.Equal(("D", 1, 1, true, true, true), (Text("val_gear"), main.main_camera.curr_cam, main.vehicle.headlights, main.vehicle.cruiseControl, main.vehicle.leftBlinkers, main.vehicle.hazards));
        // Run returns its output lines, so the horn is checked through its logged sound entry.
        Assert.Contains("[sound] sound_horn", Run("button Horn"));
        // A negative EngineHazards axis turns the engine off, while a positive value sets the
        // hazards.
        Run("axis EngineHazards -0.8", "axis EngineHazards 0");
        Assert.False(main.engine_on);
        Run("button Pause");
        Assert.True(MainGameplay.paused);
        Run("button Pause");
        Assert.False(MainGameplay.paused);
        // After a restart, throttle input must still drive the new MainGameplay instance.
        Run("key Escape", "click restart", "wait 2", "axis Throttle 1", "wait 2");
        Assert.True(Get<MainGameplay>() != main && Get<MainGameplay>().vController.vehicleSpeed_Km > 10f);
    }
}
