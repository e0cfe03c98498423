using UnityEngine;
using Xunit;
using static Game;

public class ControlsTests
{
    static float Speed(MainGameplay main) { return main.vController.vehicleSpeed_Km; }

    [Fact]
    public void gas_starts_then_drives_brakes_stop_steer_turns_while_held()
    {
        MainGameplay main = Drive();
        Run("click start_engine");
        Assert.False(main.engine_on);
        Run("press accelerate", "release accelerate");
        Assert.True(main.engine_on);
        Assert.Equal(0f, Speed(main));
        Run("wait 1.5", "press accelerate", "wait 3");
        Assert.True(Speed(main) > 20f);
        Assert.Equal(((int)main.vController.vehicleSpeed).ToString(), Text("val_speed"));
        Run("press steer_left", "wait 1");
        float heading = main.vehicle.transform.eulerAngles.y;
        Assert.True(heading > 180f && heading < 359f);
        Run("release steer_left", "wait 1");
        Assert.Equal(heading, main.vehicle.transform.eulerAngles.y, 1);
        Run("release accelerate", "press handbrake", "wait 4");
        Assert.Equal(0f, Speed(main));
        Run("release handbrake", "press accelerate", "wait 2", "release accelerate", "press brake", "wait 4");
        Assert.Equal(0f, Speed(main));
    }

    [Fact]
    public void each_mode_steers_its_own_way_sliders_drive_tutorial_walks()
    {
        MainGameplay main = Drive("options_tilt");
        Assert.False(Shown("steer_left") || Shown("steering_wheel"));
        Run("tilt 0.25");
        Assert.Equal(0.5f, main.vController.steer);
        Level.SetDrivingMode(1);
        Run("key Escape", "click restart", "wait 1");
        main = Get<MainGameplay>();
        Assert.True(!Shown("Panel_DrivingMode") && Shown("steer_left"));
        Run("tilt 0.25", "press steer_right");
        Assert.Equal(1f, main.vController.steer);
        Run("release steer_right");
        Level.SetDrivingMode(2);
        Level.SetSliderPedals(1);
        Run("key Escape", "click restart", "wait 3");
        main = Get<MainGameplay>();
        Assert.True(Shown("steering_wheel") && Shown("slider_gas"));
        Run("touch 200 150", "wait 0.1");
        Assert.Equal(0.5f, main.vController.steer);
        Run("untouch", "wait 1", "touch 900 150", "wait 0.1");
        Assert.Equal(0f, main.vController.steer);
        Run("untouch", "touch 150 150", "touch 900 150", "wait 0.1");
        Assert.Equal(1f, main.vController.steer);
        Run("slide slider_gas 0.25", "slide slider_brake 0.5", "slide slider_clutch 0");
        Assert.Equal((0.75f, 0.5f, 1f), (main.vController.gas, main.vController.brakeValue, main.vController.clutch));

        New();
        Run("click career", "click vehicle_selected", "click map0", "wait 1", "click options_buttons");
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Shown("tutorial" + i));
            Run("click tut_next");
        }
        Obj("tut_next").SendMessage("OnPress", false);
        Assert.True(Shown("tutorial3"));
        Run("click close");
        Assert.False(Shown("tutorial3"));
        Assert.True(Shown("accelerate"));
    }

    [Fact]
    public void automatic_reverse_manual_gears_and_the_h_shifter()
    {
        MainGameplay main = Drive();
        Run("wait 1");
        Assert.Equal("D", Text("val_gear"));
        Run("click gear_change_auto");
        Assert.Equal("R", Text("val_gear"));
        Run("press accelerate", "wait 2", "release accelerate");
        Assert.True(main.vehicle.transform.position.z < 99f);
        Run("click gear_change_auto");
        Assert.Equal("D", Text("val_gear"));

        Level.SetGear(1);
        Run("key Escape", "click restart", "wait 1.5");
        Assert.True(Shown("gear_up"));
        Assert.Equal("1", Text("val_gear_man"));
        Run("click gear_up", "click gear_up");
        Assert.Equal("3", Text("val_gear_man"));
        Run("click gear_down", "click gear_down", "click gear_down");
        Assert.Equal("N", Text("val_gear_man"));
        Run("click gear_down");
        Assert.Equal("R", Text("val_gear_man"));
    }

    [Fact]
    public void h_shifter_needs_the_clutch_and_a_stall_returns_it_to_neutral()
    {
        MainGameplay main = Drive("options_realmode");
        Run("wait 1");
        Assert.True(Shown("hshifter_gearbox") && Shown("clutch"));
        Run("touch 100 300", "untouch");
        Assert.Equal(1, main.vController.drivetrain.gear);
        Run("press clutch", "touch 100 300", "untouch");
        Assert.Equal(2, main.vController.drivetrain.gear);
        Run("release clutch", "wait 0.1");
        Assert.False(main.engine_on);
        Assert.Equal(1, main.vController.drivetrain.gear);
        Assert.Equal(Obj("slot_N").transform.position.ToString(), Obj("knob").transform.position.ToString());
        Run("click start_engine", "wait 1.5", "press clutch", "touch 100 300", "untouch", "press accelerate", "wait 0.5", "release clutch", "wait 2");
        Assert.True(main.engine_on);
        Assert.True(main.vController.vehicleSpeed_Km > 10f);
        Run("release accelerate", "click cruisecontrol");
        Assert.True(main.vehicle.cruiseControl);
        Run("press clutch");
        Assert.False(main.vehicle.cruiseControl);
    }

    [Fact]
    public void engine_toggles_needs_fuel_and_burns_it()
    {
        MainGameplay main = Drive();
        float full = main.vehicle.current_fuel_left;
        Run("press accelerate", "wait 3", "release accelerate", "press brake", "wait 3", "release brake");
        Assert.True(main.vehicle.current_fuel_left < full);
        Assert.True(Obj("fuel_progress").GetComponent<UIProgressBar>().value > 0.9f);
        Run("click start_engine");
        Assert.False(main.engine_on);
        Assert.True(Shown("led_engine_off") && !Shown("led_engine_on"));
        Assert.Equal(1f, main.vController.handbrakeValue);
        Run("wait 5");
        Assert.True(Obj("fuel_progress").GetComponent<UIProgressBar>().value < 0.01f);
        main.vehicle.current_fuel_left = 0f;
        string log = Run("click start_engine");
        Assert.False(main.engine_on);
        Assert.Contains("[sound] sound_start_no_fuel", log);
        Assert.True(Shown("Panel_OutOfFuel"));
    }

    [Fact]
    public void signals_lights_hazards_horn_wipers()
    {
        MainGameplay main = Drive();
        Vehicle v = main.vehicle;
        Run("click blink_left");
        Assert.True(v.leftBlinkers && Shown("blinker_left"));
        Run("click blink_right");
        Assert.True(v.rightBlinkers && !v.leftBlinkers);
        Run("click blink_right");
        Assert.False(v.rightBlinkers || v.leftBlinkers);
        int[] angles = { 0, -90, 90 };
        for (int phase = 1; phase <= 3; phase++)
        {
            Run("click lights_switch");
            Assert.Equal(phase % 3, v.headlights);
            Assert.Equal(angles[phase - 1], (Obj("headlights_indicator").transform.localEulerAngles.z + 180f) % 360f - 180f, 1);
        }
        Run("click lights_switch", "click start_engine", "click lights_switch");
        Assert.Equal(0, v.headlights);
        Run("click hazards", "click wipers");
        Assert.True(v.hazards && v.wipers && Shown("blinker_left") && Shown("blinker_right"));
        Run("press horn");
        Assert.True(v.sound_horn.isPlaying);
        Run("release horn");
        Assert.False(v.sound_horn.isPlaying);
    }

    [Fact]
    public void sport_mode_and_cruise_control()
    {
        MainGameplay main = Drive();
        Drivetrain d = main.vController.drivetrain;
        float normal = d.maxPower;
        Assert.False(main.sport_mode);
        Run("click sportmode");
        Assert.True(main.sport_mode && Shown("led_sport_on"));
        Assert.Equal(normal / main.vehicle.normalmode_decrease_factor, d.maxPower, 1);
        Assert.Equal(1f, main.acceleration_factor);
        Run("click sportmode");
        Assert.Equal(normal, d.maxPower);
        Assert.Equal(main.vehicle.shift_up_normalmode, d.shiftUpRPM);
        foreach (string stop in new[] { "brake", "accelerate", "handbrake" })
        {
            Run("press accelerate", "wait 3", "release accelerate", "click cruisecontrol");
            Assert.True(Shown("led_cruisecontrol_on"));
            float held = main.vController.vehicleSpeed_Km;
            Run("wait 3");
            Assert.InRange(main.vController.vehicleSpeed_Km, held - 1.5f, held + 1.5f);
            Run("press " + stop, "release " + stop);
            Assert.False(main.vehicle.cruiseControl);
            Run("press brake", "wait 4", "release brake");
        }
    }
}
