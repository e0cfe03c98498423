/*
 * Plays career sessions started by Drive. The car is moved by setting its position directly
 * instead of steering it, and game time is then let pass so pickups, fares, finish checks, fuel,
 * weather, traffic and ads take place. Results are read from Level, MainGameplay fields and label
 * texts. MenuTests also uses Board to get a passenger into the car.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class RideTests
{
    // Drives up to the waving pedestrian (the car is put beside them, stopped) until they board.
    public static AI_Human Board(MainGameplay main)
    {
        // 3.5 s lets a pedestrian start waving. First throws if none is waving by then.
        Run("wait 3.5");
        AI_Human h = Engine.objects.Select(g => g.GetComponent<AI_Human>()).First(a => a != null && a.waving);
        // Only z is taken from the pedestrian, with x and y at zero. The car stands still there
        // for 5 s, which is long enough to board.
        main.vehicle.transform.position = new Vector3(0, 0, h.transform.position.z);
        Run("wait 5");
        return h;
    }

    [Fact]
    public void a_whole_ride_is_paid_with_bonuses_and_saved()
    {
        MainGameplay main = Drive();
        // Starting at 2500 XP, the ride's 1000 XP makes 3500 and level 2, as checked after the
        // finish.
        Level.SetTotalXP(2500);
        AI_Human h = Board(main);
        Assert.True(main.passenger_onboard && h.been_taken && !main.passenger_waving);
        Assert.Same(h, main.vehicle.current_human);
        Assert.True(Shown("taxi_sign") && Shown("pass_mood"));
        FinishPoint finish = main.map.finish_points[main.active_finish_point];
        Assert.True(Vector3.Distance(main.vehicle.transform.position, finish.transform.position) > 800);
        Assert.Equal(finish.exact_point.position.ToString(), main.minimap.myLine.points3.Last().ToString());
        string timer = Text("val_timer");
        float start = main.vehicle.distance;
        Run("press accelerate", "wait 5", "release accelerate");
        Assert.NotEqual(timer, Text("val_timer"));
        int fare = int.Parse(Text("val_curr_fare"));
        // The fare is 0.15 per unit of distance driven. For 100 units that is 15, and the assert
        // accepts 13 to 16.
        Assert.InRange(fare, (main.vehicle.distance - start) * 0.15f - 2, (main.vehicle.distance - start) * 0.15f + 1);
        Assert.Equal(fare.ToString(), main.vehicle.money_text.text);
        // A mood drop of 0.4 still earns a 150 $ mood bonus, and arriving on time adds 500 $.
        main.DecreaseMood(0.4f);
        main.vehicle.transform.position = finish.transform.position;
        Run("press brake", "wait 3");
        Assert.True(Shown("Panel_LevelComplete"));
        Assert.Equal("Ride complete!", Text("winfail_title"));
        Assert.Equal(("500 $", "150 $"), (Text("val_ontime_bonus"), Text("val_mood_bonus")));
        int paid = Level.GetMoney();
        // The payout less the 650 $ of bonuses lies between the fare read earlier and 5 more. The
        // #,### format shows 1234 as 1,234 $.
        Assert.InRange(paid - 650, fare, fare + 5);
        Assert.Equal(paid.ToString("#,###") + " $", Text("val_reward"));
        Assert.Equal((paid, 3500, 1, 2), (Level.GetMoney(), Level.GetTotalXP(), Level.GetTotalRidesComplete(), Level.GetLevel()));
        Assert.False(main.passenger_onboard || Shown("taxi_sign"));
        Run("release brake", "click close");
        Assert.False(Shown("Panel_LevelComplete"));
        // Closing the result panel makes the rigidbody non-kinematic again, so the car can move.
        Assert.False(main.vehicle.GetComponent<Rigidbody>().isKinematic);
        Run("wait 3.5");
        Assert.True(main.passenger_waving);
        Board(main);
        // Second ride. With four finish points, (f + 1) % 4 picks the next one, so f = 3 gives 0.
        // That point is activated with the GPS marker at its z, and then f is activated again.
        // Parking on the other point does not end the ride, and only reaching point f does.
        int f = System.Array.IndexOf(main.map.finish_points, finish);
        Transform earlier = main.map.finish_points[(f + 1) % 4].transform;
        main.ActivateRadomFinishPoint((f + 1) % 4);
        main.minimap.gps_player.position = new Vector3(0, 1000, earlier.position.z);
        main.ActivateRadomFinishPoint(f);
        main.vehicle.transform.position = earlier.position;
        Run("wait 3");
        Assert.True(main.passenger_onboard && !Shown("Panel_LevelComplete"));
        main.vehicle.transform.position = finish.transform.position;
        Run("wait 3");
        Assert.Equal((2, "Ride complete!"), (Level.GetTotalRidesComplete(), Text("winfail_title")));
    }

    [Fact]
    public void far_off_route_and_stopped_fails_the_ride()
    {
        MainGameplay main = Drive();
        AI_Human h = Board(main);
        // The car is 600 units to the side and mood has dropped by 1.1 in all. After 6 s the
        // passenger leaves, the ride fails with a zero reward and no share button, and the active
        // finish point becomes -1.
        main.vehicle.transform.position = new Vector3(600, 0, main.vehicle.transform.position.z);
        main.DecreaseMood(0.5f);
        main.DecreaseMood(0.6f);
        Run("wait 6");
        Assert.False(main.passenger_onboard);
        Assert.True(Shown("Panel_LevelComplete"));
        Assert.Equal(("Ride failed!", "0000 $"), (Text("winfail_title"), Text("val_reward")));
        Assert.Equal((0, 0, 0), (Level.GetMoney(), Level.GetTotalRidesComplete(), main.curr_reward));
        Assert.False(Shown("share_fb"));
        Assert.Null(main.vehicle.current_human);
        Assert.Equal(-1, main.active_finish_point);
    }

    [Fact]
    public void Off_route_pays_no_fare_late_gets_no_bonus_and_mood_stays_above_zero()
    {
        MainGameplay main = Drive();
        Board(main);
        // Drops of 0.95 and 0.1 add up to 1.05, yet at the end the mood bonus is 12 $, so mood did
        // not fall to zero.
        main.DecreaseMood(0.95f);
        main.DecreaseMood(0.1f);
        // 400 units to the side the passenger stays on board, but accelerating there adds nothing
        // to the fare.
        main.vehicle.transform.position = new Vector3(400, 0, main.vehicle.transform.position.z);
        Run("wait 5.5");
        string fare = Text("val_curr_fare");
        Run("press accelerate", "wait 4", "release accelerate");
        Assert.Equal(fare, Text("val_curr_fare"));
        Assert.True(main.passenger_onboard);
        string[] left = Text("val_timer").Split(':');
        // The timer reads minutes:seconds, and the wait is 1.05 times the time left plus 3 s. With
        // 2:00 left that is 120 × 1.05 + 3 = 129 s, which makes the timer negative and leaves no
        // on-time bonus.
        Run("wait " + (int)((int.Parse(left[0]) * 60 + int.Parse(left[1])) * 1.05f + 3));
        Assert.Contains("-", Text("val_timer"));
        main.vehicle.transform.position = main.map.finish_points[main.active_finish_point].transform.position;
        Run("press brake", "wait 3");
        Assert.Equal(("12 $", "0 $"), (Text("val_mood_bonus"), Text("val_ontime_bonus")));
    }

    [Fact]
    public void tablet_ride_offered_taken_and_declined()
    {
        MainGameplay main = Drive();
        // request_call in the pause menu shows the tablet with its sound, and the game is not left
        // paused.
        string log = Run("key Escape", "click request_call");
        Assert.True(Shown("Panel_Tablet") && main.tablet_shown && !MainGameplay.paused);
        Assert.Contains("[sound] sound_private_ride_eng", log);
        Run("click decline_tablet_ride");
        Assert.False(Shown("Panel_Tablet"));
        Run("key Escape", "click request_call", "click take_tablet_ride", "wait 0.1");
        AI_Human h = Engine.objects.Select(g => g.GetComponent<AI_Human>()).First(a => a != null && a.waving);
        // The offered pedestrian stands within 1 unit of a pickup point more than 700 units from
        // the car. The minimap line ends at their z at height 1004.
        Assert.Contains(main.map.pickup_points, p => Vector3.Distance(p.position, h.transform.position) < 1 && Vector3.Distance(p.position, main.vehicle.transform.position) > 700);
        Vector3 end = main.minimap.myLine.points3.Last();
        Assert.Equal((1004f, h.transform.position.z), (end.y, end.z));
        main.vehicle.transform.position = new Vector3(0, 0, h.transform.position.z);
        Run("wait 5");
        Assert.True(main.passenger_onboard);
    }

    [Fact]
    public void an_even_count_of_rides_offers_a_tablet_ride_5_s_later()
    {
        MainGameplay main = Drive();
        // Setting carried_people to 1 makes this ride the second, an even count. The tablet then
        // shows between 4 and 6 s after the result closes.
        main.carried_people = 1;
        Board(main);
        main.vehicle.transform.position = main.map.finish_points[main.active_finish_point].transform.position;
        Run("press brake", "wait 3", "release brake", "click close", "wait 4");
        Assert.False(Shown("Panel_Tablet"));
        Run("wait 2");
        Assert.True(Shown("Panel_Tablet"));
        Run("click decline_tablet_ride");
        // A win forced through WinFail without a ride offers no tablet within the next 6 s.
        main.WinFail(true);
        Run("click close", "wait 6");
        Assert.False(Shown("Panel_Tablet"));
    }

    [Fact]
    public void fuel_station_refill_emergency_refill_and_out_of_fuel()
    {
        MainGameplay main = Drive();
        main.vehicle.transform.position = GameObject.Find("fuel_station").transform.position;
        Run("wait 0.1");
        main.vehicle.current_fuel_left = 20f;
        // Standing at the fuel station shows the first fuel panel, and start_engine switches to
        // the refill panel with its price.
        Assert.True(Shown("Panel_Fuel_0"));
        Run("click start_engine");
        Assert.True(Shown("Panel_Fuel_1") && !Shown("Panel_Fuel_0"));
        Assert.Equal("28 €", Text("val_refill_cost"));
        // This first refill only closes the panel, and the fuel stays at 20.
        Run("click refill");
        Assert.Equal(20f, main.vehicle.current_fuel_left);
        Assert.False(Shown("Panel_Fuel_1"));
        main.vehicle.transform.position = Vector3.zero;
        Run("wait 0.1");
        main.vehicle.transform.position = GameObject.Find("fuel_station").transform.position;
        Run("wait 0.1");
        // After leaving and coming back, a refill with 100 money charges the quoted 28, leaving
        // 72, fills the tank to 60 and shows a wait panel for about 5 s.
        Level.SetMoney(100);
        Run("click refill");
        Assert.Equal((72, 60f), (Level.GetMoney(), main.vehicle.current_fuel_left));
        Assert.True(Shown("Panel_Fuel_Wait"));
        Run("wait 5.1");
        Assert.False(Shown("Panel_Fuel_Wait"));

        // With the tank almost empty the engine stops. The out-of-fuel panel stays until the SOS
        // refill is affordable: with 3000 it costs 2500, fills the tank and restarts the engine.
        main.vehicle.current_fuel_left = 0.001f;
        Run("click start_engine", "press accelerate", "wait 1");
        Assert.False(main.engine_on);
        Assert.True(Shown("Panel_OutOfFuel"));
        Run("click refill_sos");
        Assert.True(Shown("Panel_OutOfFuel"));
        Level.SetMoney(3000);
        Run("click refill_sos");
        Assert.Equal((500, true), (Level.GetMoney(), main.engine_on));
        Assert.True(main.vehicle.current_fuel_left > 59.9f);
        Assert.False(Shown("Panel_OutOfFuel"));
    }

    [Fact]
    public void weather_turns_rainy_and_back_every_420_s()
    {
        MainGameplay main = Drive();
        // Each step moves Time.time on by 421 s, just past the 420 s cycle, with up to 50 tries
        // until weather 2 (rain) is reached.
        for (int i = 0; i < 50 && main.weather != 2; i++) { Time.time += 421f; Run("wait 0.02"); }
        Assert.Equal(2, Level.GetWeather());
        Run("wait 0.1");
        Assert.True(main.vehicle.wet && Shown("fx_rain"));
        Assert.Equal((100f, 0.75f), (main.rain_system.emissionRate, main.rain_sound.volume));
        // The rain effect follows the car at 10 units above it.
        Assert.Equal(main.vehicle.transform.position.y + 10f, main.fx_rain.transform.position.y);
        for (int i = 0; i < 50 && main.weather != 0; i++) { Time.time += 421f; Run("wait 0.02"); }
        Run("wait 0.1");
        Assert.False(main.vehicle.wet || Shown("fx_rain"));
    }

    [Fact]
    public void traffic_drives_its_routes_within_the_band()
    {
        MainGameplay main = Drive();
        AI_Traffic[] traffic = main.GetComponents<AI_Traffic>();
        Assert.Contains(traffic, t => t is AI_BikeTraffic && t.cars.Count > 0);
        Transform car = traffic[0].cars[0];
        Vector3 at = car.position;
        Run("wait 1");
        // The first traffic car covers 10 units in 1 s. After the player jumps to z 1500, all
        // traffic is between 100 and 250 units from it within 1.1 s.
        Assert.Equal(10f, Vector3.Distance(at, car.position), 0);
        main.vehicle.transform.position = new Vector3(0, 0, 1500);
        Run("wait 1.1");
        foreach (Transform t in traffic.SelectMany(t => t.cars))
            Assert.InRange(Vector3.Distance(t.position, main.vehicle.transform.position), 100, 250);
    }

    [Fact]
    public void shares_and_challenge_log_in_first()
    {
        MainGameplay main = Drive();
        // The title colour is kept so the test can check that a failure followed by a win restores
        // it.
        Color title = Obj("winfail_title").GetComponent<UILabel>().color;
        // The first share_fb logs in and the second opens the share dialog. Without Play Games
        // sign-in share_google opens a browser link, and with it a Play Games dialog.
        string log = Run("key Escape", "click share_fb", "click share_fb", "click share_google", "click challenge_friend");
        Assert.Contains("[facebook] logged in", log);
        Assert.Contains("[facebook] share dialog", log);
        Assert.Contains("[browser] open https://plus.google.com/share", log);
        Assert.Contains("[facebook] app invite dialog", log);
        Prime31.PlayGameServices.authenticate();
        main.WinFail(false);
        Run("click close");
        main.WinFail(true);
        Assert.Equal(title, Obj("winfail_title").GetComponent<UILabel>().color);
        Assert.Contains("[play games] share dialog", Run("click share_google"));
    }

    [Fact]
    public void interstitial_after_a_result_unless_ads_are_removed()
    {
        MainGameplay main = Drive();
        // The interstitial comes about 1 s after a result: not within 0.9 s, but by 1.1 s. With
        // ads removed it does not come within 2 s.
        main.WinFail(false);
        Assert.DoesNotContain("interstitial", Run("wait 0.9"));
        Assert.Contains("[heyzap] interstitial", Run("wait 0.2"));
        Run("click close");
        Level.SetRemoveAds(1);
        main.WinFail(false);
        Assert.DoesNotContain("interstitial", Run("wait 2"));
    }
}
