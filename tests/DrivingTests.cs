/*
 * Starts a career session from the menu and checks it through its first seconds. It checks where
 * the car spawns, that the tank is full, and which panels show. It then checks the delayed engine
 * start with its sound, the banner log, a pedestrian and traffic, and that the transition screen
 * is gone later.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class DrivingTests
{
    [Fact]
    public void session_starts_with_car_at_spawn_full_tank_traffic_and_engine()
    {
        New();
        string log = Run("click closeAdd", "click career", "click vehicle_selected", "click map0", "wait 0.1");
        MainGameplay main = Get<MainGameplay>();
        Assert.Equal(new Vector3(0, 0, 100).ToString(), main.vehicle.transform.position.ToString());
        Assert.Equal("car0(Clone)", main.vehicle.name);
        Assert.Equal(main.vehicle.fuel_tank_capacity, main.vehicle.current_fuel_left);
        Assert.True(Shown("Panel_DrivingMode"));
        Assert.False(Shown("Panel_Right"));
        Assert.False(Shown("led_engine_on"));
        // The engine is still off after 0.1 s and on after a further 0.6 s, so it starts somewhere
        // between 0.1 and 0.7 s of game time.
        log += Run("wait 0.6");
        Assert.True(Shown("led_engine_on"));
        Assert.True(main.engine_on);
        Assert.Contains("[sound] start_engine", log);
        Assert.Contains("[admob] banner", log);
        Assert.Contains(Engine.objects, g => g.activeInHierarchy && g.GetComponent<AI_Human>() != null);
        Assert.NotEmpty(main.GetComponents<AI_Traffic>().SelectMany(t => t.cars));
        Run("wait 4");
        Assert.False(Shown("transition"));
    }
}
