/*
 * Drives the garage vehicle browser with host clicks. It checks ownership, money and gold kept in
 * Level, and how the chosen vehicle shows once a session loads. Tests call New and then seed Level
 * directly before clicking.
 */
using Prime31;
using UnityEngine;
using Xunit;
using static Game;

public class GarageTests
{
    [Fact]
    public void browse_and_select_spawns_that_vehicle()
    {
        New();
        // Only vehicle 2 is marked owned here, so vehicle 1, the first one browsed to, stays
        // unowned.
        Level.SetVehicleOwned(2, 1);
        Run("click garage", "click next_veh");
        Assert.Equal("Sedan Taxi", Text("val_name"));
        Assert.False(Shown("owned_mark"));
        // Selecting an unowned vehicle leaves the saved vehicle at 0.
        Run("click vehicle_selected");
        Assert.Equal(0, Level.GetVehicle());
        // The browser keeps its last position, so one more next step reaches the owned vehicle 2.
        Run("click garage", "click next_veh");
        Assert.Equal("Minibus Taxi", Text("val_name"));
        Assert.True(Shown("owned_mark"));
        Run("click vehicle_selected");
        Assert.Equal((2, 1), (Level.GetVehicle(), Level.GetCategory()));
        Run("click career", "click vehicle_selected", "click map0", "wait 0.1");
        MainGameplay main = Get<MainGameplay>();
        Assert.Equal("car2(Clone)", main.vehicle.name);
        // Vehicle 2 spawns as car2 with the larger steering wheel texture and without the
        // sport-mode button.
        Assert.Equal("big_swheel", main.steering_wheel.wheelTexture.name);
        Assert.False(main.btn_sportmode.activeSelf);
    }

    [Fact]
    public void buy_unlock_and_share_own_a_vehicle()
    {
        New();
        Level.SetMoney(20000);
        Level.SetGold(400);
        Run("click garage", "click next_veh", "click purchase_vehicle");
        // 20000 less the purchase leaves 5000, so vehicle 1 costs 15000 money. Below, the unlock
        // takes gold from 400 to 100, so vehicle 2 costs 300 gold.
        Assert.Equal((1, 5000), (Level.GetVehicleOwned(1), Level.GetMoney()));
        Run("click next_veh", "click unlock_veh");
        Assert.Equal((1, 100), (Level.GetVehicleOwned(2), Level.GetGold()));
        Assert.Equal("100", Text("val_gold"));

        New();
        string log = Run("click garage", "click next_veh", "click share_to_unlock");
        Assert.Equal(1, Level.GetVehicleOwned(1));
        Assert.Contains("[browser] open https://www.facebook.com/sharer", log);
        // Vehicle 2 hides the share button, and clicking it anyway leaves vehicle 2 unowned.
        Run("click next_veh");
        Assert.False(Shown("share_to_unlock"));
        Run("click share_to_unlock");
        Assert.Equal(0, Level.GetVehicleOwned(2));
    }

    [Fact]
    public void short_of_money_or_coins_shows_notenough_and_changes_nothing()
    {
        New();
        Level.SetMoney(100);
        Level.SetGold(10);
        foreach (string buy in new[] { "purchase_vehicle", "unlock_veh" })
        {
            // prev_veh from the start reaches vehicle 2, whose money and gold prices are above 100
            // and 10.
            Run("click garage", "click prev_veh", "click " + buy);
            Assert.True(Shown("container_notenough_coins"));
            Assert.Equal((0, 100, 10), (Level.GetVehicleOwned(2), Level.GetMoney(), Level.GetGold()));
            Run("click close_notenough", "click back");
            Assert.False(Shown("container_notenough_coins"));
        }
    }

    [Fact]
    public void purchases_answer_unpaid_and_credit_nothing()
    {
        New();
        // With the default unpaid answer, each purchase button logs that it was not paid and
        // credits nothing.
        string log = Run("click getmoney", "click getcoins0", "click getcoins4", "click remove_ads");
        Assert.Contains("[billing] not paid", log);
        Assert.Equal((0, 0), (Level.GetGold(), Level.GetRemoveAds()));
    }

    [Fact]
    public void a_paid_purchase_credits_gold_or_removes_ads()
    {
        New();
        // Once any product counts as paid, getcoins1 credits 300 gold and remove_ads sets its
        // flag.
        GoogleIAB.answer = sku => true;
        Run("click getmoney", "click getcoins1", "click remove_ads");
        Assert.Equal((300, 1), (Level.GetGold(), Level.GetRemoveAds()));
        Assert.Equal("300", Text("val_gold"));
        Run("click back", "click career", "click vehicle_selected", "click map0");
        // With ads removed, loading a map prints no banner log, unlike the first session in
        // DrivingTests.
        Assert.DoesNotContain("[admob]", Run("wait 0.1"));
    }
}
