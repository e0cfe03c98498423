/*
 * Routes each main-menu button click to one action, chosen by which of this component's boolean
 * flags is ticked. OnClick tests the flags in a fixed if-else order and runs only the first branch
 * whose flag is true, so a button with no flag set does nothing. Most branches hand the work to
 * the shared MainMenu (panel switching, starting a game, vehicle chooser, store, achievements,
 * multiplayer lobby) or to Options. Mode choices are written into static Level fields that later
 * clicks read back. The career, free ride, garage or multiplayer buttons must set Level.garage,
 * Level.freeride and Level.multiplayer before the vehicle and map buttons run, because those
 * branches pick their next step from these values.
 */
using UnityEngine;
using Heyzap;
using System.Collections.Generic;
using Prime31;
using System;

/// <summary>
/// Attach one per clickable control; the flag ticked in the Inspector decides what a click on that
/// control does.
/// </summary>
public class MainMenu_Buttons : MonoBehaviour
{
	/// <summary>
	/// Shared menu controller used by almost every branch; if it is left unassigned, those branches
	/// throw a NullReferenceException.
	/// </summary>
	public MainMenu mainMenu;
    /// <summary>
    /// Only the settings arrow branches use this, so it can stay empty on other buttons.
    /// </summary>
    public Options options;
    /// <summary>
    /// Action flags. Unity serializes these public fields so each can be ticked in the Inspector.
    /// If more than one is ticked, the one tested earliest in OnClick wins.
    /// </summary>
    public bool back;
    public bool rate;
    public bool start_game;
    public bool career;
    public bool garage;
    public bool vehicle_selected;
    public bool level_start;
    public bool free_ride;
    public bool share_fb;
    public bool share_google;
    public bool share_twitter;
    public bool more_games;
    public bool multiplayer;
    public bool stats;
    public bool about;
    public bool settings;
    public bool quit;
    public bool before_quit;
    public bool getmoney;
    public bool login_fb;
    public bool invite_friend;
    public bool giftbox;
    public bool cloud;
    public bool map_next;
    public bool map_prev;
    public bool map_select;
    public bool close_notenough;
    public bool view_scores;
	public bool submit_scores;
	public bool view_achievements;
    public bool next_veh;
    public bool prev_veh;
    public bool next_cat;
    public bool prev_cat;
    public bool unlock_veh;
    public bool share_to_unlock;
    public bool purchase_vehicle;
    public bool getcoins0;
    public bool getcoins1;
    public bool getcoins2;
    public bool getcoins3;
    public bool getcoins4;
    public bool remove_ads;
    public bool map0;
    public bool map1;
    public bool map2;
    public bool map3;
    public bool map4;
    public bool map5;
    public bool map6;
    public bool map7;
    public bool map8;
    public bool map9;
    public bool cloud_save;
    public bool cloud_get;
    public bool convoy_mode;
    public bool free_roam_mode;
    public bool next_settings;
    public bool next_map;
    public bool truck_prev;
    public bool truck_next;
    public bool join;
    public bool invite;

    public bool invite_players;
    public bool join_players;
    public bool join_random;

    public bool ready;


    //weather buttons
    public bool weather_day;
    public bool weather_night;
    public bool weather_clear;
    public bool weather_rain;
    public bool weather_snow;
    public bool weather_fog;

    //multiplayer weather buttons
    public bool mp_weather_day;
    public bool mp_weather_night;
    public bool mp_weather_clear;
    public bool mp_weather_rain;
    public bool mp_weather_snow;
    public bool mp_weather_fog;
    //settings
    public bool settings_metrics_left;
    public bool settings_metrics_right;
    public bool settings_engine;
    public bool settings_transmission_left;
    public bool settings_transmission_right;
    public bool settings_steeringmode_left;
    public bool settings_steeringmode_right;
    public bool settings_graphics_left;
    public bool settings_graphics_right;
    public bool settings_pedals_left;
    public bool settings_pedals_right;

    public bool about_site;
    public bool about_forum;
    public bool about_fb;
    public bool about_google;
    public bool about_twitter;

    public bool like_fb;
    public bool subscribe_youtube;
    public bool watch_rewarded;
    public bool follow_google;

    public bool lang_eng;
    public bool lang_ita;
    public bool lang_french;
    public bool lang_ger;
    public bool lang_spa;

    public bool advertisment;
    public bool closeAdd;
    public bool gameQuit;

    /// <summary>
    /// Order matters in this chain: an action whose branch sits below another flag's branch never
    /// runs on a button where both flags are true.
    /// </summary>
    void OnClick()
    {
        if (back)
        {
            mainMenu.Back();

        }
        else if (start_game)
        {
            mainMenu.StartGame();

        }
        else if (career)
        {
            // Career resets all three mode values to 0, so that vehicle_selected later opens the
            // career panel 4 rather than free ride or multiplayer.
            Level.garage = 0;
            Level.multiplayer = 0;
            Level.freeride = 0;
            Level.multiplayer = 0;
            mainMenu.SetPanel(3);
            
        }
        else if (garage)
        {
            // Only garage is raised, and the other mode values stay as they were; vehicle_selected
            // will then save the pick and go Back instead of moving on to a mode panel.
            Level.garage = 1;
            mainMenu.SetPanel(3);

        }
        else if (vehicle_selected)
        {

            // Garage 0 means the chooser was opened to start a game. The choice is saved first,
            // then the next panel is picked from the mode values, with multiplayer checked before
            // free ride. A multiplayer value other than 0 or 1 leaves the panel unchanged.
            if (Level.garage == 0)
            {
                mainMenu.vehChooser.SelectVehicle();
                if (Level.multiplayer == 0)
                {
                    if (Level.freeride == 0)
                    {
                        // start career
                        mainMenu.SetPanel(4);

                    }
                    else if (Level.freeride == 1)
                    {
                        // start free ride
                        mainMenu.SetPanel(6);
                    }
                }
                else if (Level.multiplayer == 1)
                {
                    // multiplayer
                    mainMenu.SetPanel(8);
                }
            }
            else
            {
                // In garage mode the selection is only saved and the menu steps back.
                mainMenu.vehChooser.SelectVehicle();
                mainMenu.Back();
            }
        }
        else if (purchase_vehicle)
        {

            mainMenu.vehChooser.BuyWithMoney();

        }
        else if (free_ride)
        {
            // Free ride clears garage and multiplayer and sets freeride to 1, so vehicle_selected
            // leads to panel 6.
            Level.garage = 0;
            Level.freeride = 1;
            Level.multiplayer = 0;
            mainMenu.SetPanel(3);
        }
        else if (level_start)
        {
            mainMenu.StartGame();

        }
        else if (rate)
        {
            // The 5 gold is added on the click itself, before the store page opens, and the rated
            // flag is then stored through Level.
            Level.SetGold(Level.GetGold() + 5);
            mainMenu.RefreshCoins();
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.taxisim2016");
            Level.SetGameRated(1);
            mainMenu.Back();
        }
        else if (multiplayer)
        {
			// Multiplayer leaves Level.freeride as it was; vehicle_selected checks multiplayer
			// first, so that value has no effect on the route to panel 8.
			Level.garage = 0;
			mainMenu.SetPanel(3);
			Level.multiplayer = 1; 
        }
        else if (stats)
        {

            mainMenu.SetPanel(10);
        }
        else if (settings)
        {
            mainMenu.SetPanel(2);
        }
        else if (about)
        {
            mainMenu.SetPanel(1);

        }
        else if (quit)
        {
            Application.Quit();
        }
        else if (before_quit)
        {
            mainMenu.SetPanel(14);
        }
        else if (getmoney)
        {
            mainMenu.SetPanel(11);
            // Also hides the not-enough-coins container, which close_notenough hides on its own.
            mainMenu.container_notenough_coins.SetActive(false);
        }
        else if (giftbox)
        {
            mainMenu.SetPanel(15);
        }
        else if (cloud)
        {
            mainMenu.SetPanel(16);
        }
        else if (map0)
        {
            // Map buttons store their index in Level.map. Outside multiplayer the game starts at
            // once. In multiplayer the click only records the choice, which the host later sends
            // to the other players in its ready message.
            Level.map = 0;
            if (Level.multiplayer == 0)
            {

                mainMenu.StartGame();
            }

        }
        else if (map1)
        {
            Level.map = 1;
            if (Level.multiplayer == 0)
            {

                mainMenu.StartGame();
            }
        }
        else if (map2)
        {
            Level.map = 2;
            if (Level.multiplayer == 0)
            {

                mainMenu.StartGame();
            }
        }
        else if (map3)
        {
            Level.map = 3;
            if (Level.multiplayer == 0)
            {

                mainMenu.StartGame();
            }
        }
        else if (map4)
        {
            Level.map = 4;
            if (Level.multiplayer == 0)
            {

                mainMenu.StartGame();
            }
        }
        else if (map5)
        {
            Level.map = 5;
            if (Level.multiplayer == 0)
            {

                mainMenu.StartGame();
            }
        }
        else if (map6)
        {
            Level.map = 6;
            if (Level.multiplayer == 0)
            {

                mainMenu.StartGame();
            }
        }
        else if (map7)
        {
            Level.map = 7;
            if (Level.multiplayer == 0)
            {

                mainMenu.StartGame();
            }
        }
        else if (map8)
        {
            Level.map = 8;
            if (Level.multiplayer == 0)
            {

                mainMenu.StartGame();
            }
        }
        else if (map9)
        {
            Level.map = 9;
            if (Level.multiplayer == 0)
            {

                mainMenu.StartGame();
            }
        }
        else if(map_next)
        {
            // true steps forward through the maps, false steps back.
            mainMenu.ChangeMap(true);
            
        }
        else if (map_prev)
        {
            mainMenu.ChangeMap(false);

        }

        else if (map_select)
        {

        }
        else if (close_notenough)
        {
            mainMenu.container_notenough_coins.SetActive(false);
        }
        else if (cloud_get)
        {

            // Opens the Play Games saved-game list with the given title, showing at most 5 saves
            // with adding and deleting enabled.
            PlayGameServices.showSnapshotList( 5, "Your Saved Games!", true, true );
        }
        else if (cloud_save)
        {
            mainMenu.SaveToCloud();
        }

        else if (settings_metrics_left)
        {
            // Each settings row has a left and a right arrow: false steps to the previous option,
            // true to the next, and Options applies the change.
            options.ChangeMetrics(false);
        }
        else if (settings_metrics_right)
        {
            options.ChangeMetrics(true);
        }
        else if (settings_steeringmode_left)
        {
            options.ChangeSteering(false);
        }
        else if (settings_steeringmode_right)
        {
            options.ChangeSteering(true);
        }
        else if (settings_transmission_left)
        {
            options.ChangeGear(false);
        }
        else if (settings_transmission_right)
        {
            options.ChangeGear(true);
        }
        else if (settings_graphics_left)
        {
            options.ChangeGraphics(false);
        }
        else if (settings_graphics_right)
        {
            options.ChangeGraphics(true);
        }
        else if (settings_pedals_left)
        {
            options.ChangePedals(false);
        }
        else if (settings_pedals_right)
        {
            options.ChangePedals(true);
        }

        else if (about_site)
        {

            // The about links only open external pages and change no game state.
            Application.OpenURL("http://www.studio.example/");
        }
        else if (about_forum)
        {
            Application.OpenURL("https://www.instagram.com/examplestudio/");
        }
        else if (about_fb)
        {
            Application.OpenURL("https://www.facebook.com/pages/Example-Studio/000000000000000");

        }
        else if (about_google)
        {

            Application.OpenURL("https://plus.google.com/+ExampleStudio/posts");
        }
        else if (about_twitter)
        {
            Application.OpenURL("http://www.twitter.com/examplestudio");
        }
        //	SHARE   also MORE GAMES
        else if (share_fb)
        {
            // Without a valid Facebook session the web share page opens in the browser. With one,
            // the native share dialog is shown with a link, title, image and description.
            if (!FacebookAndroid.isSessionValid())
            {


                Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=https://play.google.com/store/apps/details?id=com.example.taxisim2016");
            }
            else
            {
                // The static MainMenu.invite_pressed flag is cleared here and by login_fb and set
                // only by invite_friend, so it records which Facebook action was started last.
                MainMenu.invite_pressed = false;
                Dictionary<string, object> dataShare = new Dictionary<string, object>();
                dataShare.Add("contentURL", "https://play.google.com/store/apps/details?id=com.example.taxisim2016");
                dataShare.Add("title", "Taxi Sim 2016");
                dataShare.Add("imageURL", "http://www.studio.example/wp-content/uploads/2016/06/icon_128.png");
                dataShare.Add("description", "Become a real taxi driver! Play Taxi Sim 2016!");
                FacebookAndroid.showFacebookShareDialog(dataShare);
            }
        }
        else if (share_google)
        {
            
            // Same fallback as Facebook: the web share link when not signed in to Play Games, the
            // native dialog when signed in.
            if (!PlayGameServices.isSignedIn())
            {

                Application.OpenURL("https://plus.google.com/share?url=https://play.google.com/store/apps/details?id=com.example.taxisim2016");
            }
            else
            {
                PlayGameServices.showShareDialog("Play Euro Truck Driver!", "https://play.google.com/store/apps/details?id=com.example.taxisim2016");
            }
        }
        else if (share_twitter)
        {
            Application.OpenURL("https://twitter.com/home?status=Euro%20Truck%20Driver!%20https://play.google.com/store/apps/details?id=com.example.taxisim2016");
        }
        else if (more_games)
        {

            Application.OpenURL("https://play.google.com/store/apps/dev?id=1234567890123456789");
        }
        else if (next_settings)
        {
            // Moves on from multiplayer setup: value 1 goes to panel 9 and value 2 to panel 11;
            // any other value leaves the panel unchanged.
            if (Level.multiplayer == 1)
            {
                mainMenu.SetPanel(9);
            }
            else if (Level.multiplayer == 2)
            {
                mainMenu.SetPanel(11);
            }
        }
		else if ( truck_prev )
		{
			
		}
		else if ( truck_next )
		{
			
		}
		else if ( join )
		{
			
		}
        else if (invite_players)
        {
            // Host is set to 1 before panel 9 is shown; IAmReady and the lobby callbacks read
            // Level.host to decide who sends the map and who hands out spawn points.
            Level.host = 1;
            mainMenu.SetPanel(9);

        }
        else if (join_players)
        {
            // Joining clears host. When the player is not signed in, only authentication is
            // started, so they must press again afterwards to open the inbox.
            Level.host = 0;
            if (PlayGameServices.isSignedIn())
            {
                GPGMultiplayer.showInvitationInbox();
            }
            else
            {
                PlayGameServices.authenticate();
            }
        }
        else if (join_random)
        {
            Level.host = 0;
            if (PlayGameServices.isSignedIn())
            {
                // Requests a quick match with 1 and 8 as the automatch player bounds; the room
                // events handled by MainMenu_GPGS take over from here.
                GPGMultiplayer.startQuickMatch(1, 8, 0, GPGRealTimeRoom.RealTimeRoomBehavior.BEHAVIOR_DEFAULT);
            }
            else
            {
                PlayGameServices.authenticate();
            }
            
        }
		else if ( invite )
		{
			// Opens the player picker when signed in, otherwise starts sign-in as the join buttons
			// do.
			if (PlayGameServices.isSignedIn())
            {
                GPGMultiplayer.showPlayerSelector(1, 8, 1);
				
            }
            else
            {
                PlayGameServices.authenticate();
            }
			
		}
        else if (ready)
        {
            // Sends this player's ready message to the room and starts the all-ready check in
            // MainMenu_GPGS.
            mainMenu.multiplayer_gpgs.IAmReady();
        }
        else if (lang_eng)
        {
            // Each language button applies the language at once and also stores it under the
            // "lang" key in PlayerPrefs.
            Localization.language = "English";
            PlayerPrefs.SetString("lang", "English");
        }
        else if (lang_ita)
        {
            Localization.language = "Italian";
            PlayerPrefs.SetString("lang", "Italian");
        }
        else if (lang_ger)
        {
            Localization.language = "German";
            PlayerPrefs.SetString("lang", "German");
        }
        else if (lang_french)
        {
            Localization.language = "French";
            PlayerPrefs.SetString("lang", "French");
        }
        else if (lang_spa)
        {
            Localization.language = "Spanish";
            PlayerPrefs.SetString("lang", "Spanish");
        }

        else if (prev_veh)
        {

            // false goes to the previous vehicle, true to the next.
            mainMenu.vehChooser.ChangeVehicle(false);
        }
        else if (next_veh)
        {
            mainMenu.vehChooser.ChangeVehicle(true);
        }
        else if (unlock_veh)
        {

            mainMenu.vehChooser.UnlockWithCoins();
        }
        else if (share_to_unlock)
        {
            // The unlock call runs before the share is attempted and on both share paths, so it
            // does not wait for the share to finish.
            mainMenu.vehChooser.FbSharedToUnlock();
            if (!FacebookAndroid.isSessionValid())
            {


                Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=https://play.google.com/store/apps/details?id=com.example.taxisim2016");
            }
            else
            {
                MainMenu.invite_pressed = false;
                Dictionary<string, object> dataShare = new Dictionary<string, object>();
                dataShare.Add("contentURL", "https://play.google.com/store/apps/details?id=com.example.taxisim2016");
                dataShare.Add("title", "Taxi Sim 2016");
                dataShare.Add("imageURL", "http://www.studio.example/wp-content/uploads/2016/06/icon_128.png");
                dataShare.Add("description", "Become a real taxi driver! Play Taxi Sim 2016!");
                FacebookAndroid.showFacebookShareDialog(dataShare);
            }
        }
        else if (view_scores)
        {
            // Leaderboard and achievement screens are handed to the wrapper on MainMenu.
            mainMenu.ach_wrapper.ShowScores();
        }
        else if (submit_scores)
        {
            mainMenu.ach_wrapper.SubmitScores();
        }
        else if (view_achievements)
        {
            mainMenu.ach_wrapper.ShowAchievements();

        }
        else if (login_fb)
        {
            MainMenu.invite_pressed = false;
            // Requests read access to email, birthday and friends.
            FacebookAndroid.loginWithReadPermissions( new[] { "email","user_birthday", "user_friends" } );

        }
        else if (invite_friend)
        {
            // With a session, the app invite dialog opens and invite_pressed is set. Without one,
            // only the login starts, so the invite needs a second click.
            if (FacebookAndroid.isSessionValid())
            {


                MainMenu.invite_pressed = true;
                FacebookAndroid.showAppInviteDialog ("https://fb.me/000000000000000", null);
            }
            else
            {
                FacebookAndroid.loginWithReadPermissions(new[] { "email", "user_birthday", "user_friends" });
            }

        }
        else if (like_fb)
        {
            // Like, subscribe and follow share one pattern: back to panel 0, 5 gold added, the
            // matching done flag saved, the coin display refreshed, then the page opened. The gold
            // is credited on the click, whatever the user then does on the page.
            mainMenu.SetPanel(0);
            Level.SetGold(Level.GetGold() + 5);
            Level.SetFbLiked(1);
            mainMenu.RefreshCoins();
            Application.OpenURL("https://www.facebook.com/pages/Example-Studio/000000000000000");
        }
        else if (subscribe_youtube)
        {
            mainMenu.SetPanel(0);
            Level.SetGold(Level.GetGold() + 5);
            Level.SetYoutubeSubscribed(1);
            mainMenu.RefreshCoins();
            Application.OpenURL("http://www.youtube.com/examplestudio");
        }
        else if (follow_google)
        {
            mainMenu.SetPanel(0);
            Level.SetGold(Level.GetGold() + 5);
            Level.SetGoogleFollowed(1);
            mainMenu.RefreshCoins();
            Application.OpenURL("https://plus.google.com/+ExampleStudio/posts");
        }
        else if (watch_rewarded)
        {
            // Nothing happens when no rewarded ad is ready. Otherwise the 5 gold is credited and
            // the time stored before the ad is shown.
            if (Heyzap.HZIncentivizedAd.IsAvailable() == true)
            {
                mainMenu.SetPanel(0);
                Level.SetGold(Level.GetGold() + 5);
                // Unix time in whole seconds; the int cast drops the fraction, so a span of 90.7
                // seconds is stored as 90.
                System.TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
                int timestamp = (int)timeSpan.TotalSeconds;
                Level.SetLastTimeRewardedVideo(timestamp);
                mainMenu.RefreshCoins();

                Heyzap.HZIncentivizedAd.Show();

            }
        }
        else if (weather_day)
        {
            // Single-player conditions: DayNight takes 0 for day and 1 for night; WeatherChange
            // takes 0 clear, 1 rain, 2 snow, 3 fog.
            mainMenu.DayNight(0);
        }
        else if (weather_night)
        {
            mainMenu.DayNight(1);
        }
        else if (weather_clear)
        {
            mainMenu.WeatherChange(0);
        }
        else if (weather_rain)
        {
            mainMenu.WeatherChange(1);
        }
        else if (weather_snow)
        {
            mainMenu.WeatherChange(2);
        }
        else if (weather_fog)
        {
            mainMenu.WeatherChange(3);
        }
        else if (mp_weather_day)
        {
            // The mp_ buttons pass the same codes to MainMenu_GPGS, which stores them in Level's
            // multiplayer fields and highlights the chosen button.
            mainMenu.multiplayer_gpgs.DayNight(0);
        }
        else if (mp_weather_night)
        {
            mainMenu.multiplayer_gpgs.DayNight(1);
        }
        else if (mp_weather_clear)
        {
            mainMenu.multiplayer_gpgs.WeatherChange(0);
        }
        else if (mp_weather_rain)
        {
            mainMenu.multiplayer_gpgs.WeatherChange(1);
        }
        else if (mp_weather_snow)
        {
            mainMenu.multiplayer_gpgs.WeatherChange(2);
        }
        else if (mp_weather_fog)
        {
            mainMenu.multiplayer_gpgs.WeatherChange(3);
        }
        else if (getcoins0)
        {
            // Coin packs are bought by the product ids coins_0 to coins_4, and ad removal by
            // removeads; each string must match a product the in-app wrapper knows.
            mainMenu.in_app_wrapper.PurchaseProduct("coins_0");

        }
        else if (getcoins1)
        {
            mainMenu.in_app_wrapper.PurchaseProduct("coins_1");
        }
        else if (getcoins2)
        {
            mainMenu.in_app_wrapper.PurchaseProduct("coins_2");
        }
        else if (getcoins3)
        {
            mainMenu.in_app_wrapper.PurchaseProduct("coins_3");
        }
        else if (getcoins4)
        {
            mainMenu.in_app_wrapper.PurchaseProduct("coins_4");
        }
        else if (remove_ads)
        {
            mainMenu.in_app_wrapper.PurchaseProduct("removeads");
        }
        else if (advertisment)
        {
            // Opens the promoted app's link, returns to panel 0 and stores 100 under the
            // PlayerPrefs key named by futureAd.variabila.
            string url_spot = mainMenu.futureAd.link_app;
            Application.OpenURL(url_spot);
            mainMenu.SetPanel(0);
            PlayerPrefs.SetInt(mainMenu.futureAd.variabila, 100);
        }
        else if (closeAdd)
        {
            mainMenu.SetPanel(0);
            // Each close adds 1 to that key; GetInt returns 0 for a missing key, so the first
            // close stores 1.
            PlayerPrefs.SetInt(mainMenu.futureAd.variabila, PlayerPrefs.GetInt(mainMenu.futureAd.variabila)+1);

        }
        else if (gameQuit)
        {
            mainMenu.SetPanel(8);
        }


    }



}
