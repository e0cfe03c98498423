/*
 * Holds cross-scene choices in static fields, which keep their values across scene loads, and
 * wraps PlayerPrefs reads and writes for progress and settings. Each getter passes a default that
 * is used when its key was never written.
 */
using UnityEngine;

/// <summary>
/// Session state shared between scenes (statics) and the saved progress and settings
/// (PlayerPrefs).
/// </summary>
public static class Level
{
	/// <summary>
	/// Flags and indices for the session being set up; MainLoader reads loadGame to pick the scene.
	/// </summary>
	public static int multiplayer = 0;
	public static int freeride = 0;
	public static int garage = 0;
	public static int host = 0;
	public static int map = 0;
	public static int map_level = 0;
	public static int loadGame = 0;
	public static int mp_spawnpos = 0;
	public static int profilepic_loaded = 0;
	public static int multiplayer_day_night_time = 12;
	public static MapLevel.WeatherType multiplayer_weather = MapLevel.WeatherType.Sunny;

	// 0 tilt, 1 buttons, 2 wheel, 3 real mode
	public static int GetDrivingMode () { return PlayerPrefs.GetInt ("DrivingMode", 0); }
	public static void SetDrivingMode (int v) { PlayerPrefs.SetInt ("DrivingMode", v); }
	/// <summary>
	/// Category and Vehicle together pick the current car; MainMenu's cloud save stores both.
	/// </summary>
	public static int GetCategory () { return PlayerPrefs.GetInt ("Category", 0); }
	public static void SetCategory (int v) { PlayerPrefs.SetInt ("Category", v); }
	public static int GetVehicle () { return PlayerPrefs.GetInt ("Vehicle", 0); }
	public static void SetVehicle (int v) { PlayerPrefs.SetInt ("Vehicle", v); }
	/// <summary>
	/// The key is VehicleOwned plus the index, as VehicleOwned3; vehicle 0 counts as owned until
	/// written otherwise, and every other vehicle as not owned.
	/// </summary>
	public static int GetVehicleOwned (int v) { return PlayerPrefs.GetInt ("VehicleOwned" + v, v == 0 ? 1 : 0); }
	public static void SetVehicleOwned (int v, int owned) { PlayerPrefs.SetInt ("VehicleOwned" + v, owned); }
	/// <summary>
	/// Gold and Money are two separate balances; in-app coin packs add to Gold.
	/// </summary>
	public static int GetGold () { return PlayerPrefs.GetInt ("Gold", 0); }
	public static void SetGold (int v) { PlayerPrefs.SetInt ("Gold", v); }
	public static int GetMoney () { return PlayerPrefs.GetInt ("Money", 0); }
	public static void SetMoney (int v) { PlayerPrefs.SetInt ("Money", v); }
	// -1 means no fuel saved for that vehicle: the tank starts full
	public static float GetFuel (int veh) { return PlayerPrefs.GetFloat ("Fuel" + veh, -1f); }
	/// <summary>
	/// One fuel value per vehicle, under Fuel plus its index.
	/// </summary>
	public static void SetFuel (int veh, float v) { PlayerPrefs.SetFloat ("Fuel" + veh, v); }
	// 0 sunny, 1 foggy, 2 rainy, 3 snowy
	public static int GetWeather () { return PlayerPrefs.GetInt ("Weather", 0); }
	public static void SetWeather (int v) { PlayerPrefs.SetInt ("Weather", v); }
	// 0 km/h, 1 mph
	public static int GetSpeed () { return PlayerPrefs.GetInt ("Speed", 0); }
	public static void SetSpeed (int v) { PlayerPrefs.SetInt ("Speed", v); }
	public static int GetSetDrivingPopup () { return PlayerPrefs.GetInt ("SetDrivingPopup", 0); }
	public static void SetSetDrivingPopup (int v) { PlayerPrefs.SetInt ("SetDrivingPopup", v); }
	// 0 automatic, 1 manual
	public static int GetGear () { return PlayerPrefs.GetInt ("Gear", 0); }
	public static void SetGear (int v) { PlayerPrefs.SetInt ("Gear", v); }
	public static int GetSliderPedals () { return PlayerPrefs.GetInt ("SliderPedals", 0); }
	public static void SetSliderPedals (int v) { PlayerPrefs.SetInt ("SliderPedals", v); }
	/// <summary>
	/// Defaults to 1, which Options shows as MEDIUM.
	/// </summary>
	public static int GetDeviceRange () { return PlayerPrefs.GetInt ("DeviceRange", 1); }
	public static void SetDeviceRange (int v) { PlayerPrefs.SetInt ("DeviceRange", v); }
	public static int GetRemoveAds () { return PlayerPrefs.GetInt ("RemoveAds", 0); }
	public static void SetRemoveAds (int v) { PlayerPrefs.SetInt ("RemoveAds", v); }
	/// <summary>
	/// Stored as a float; MainMenu shows it with one decimal and a km suffix.
	/// </summary>
	public static float GetTotalDistance () { return PlayerPrefs.GetFloat ("TotalDistance", 0f); }
	public static void SetTotalDistance (float v) { PlayerPrefs.SetFloat ("TotalDistance", v); }
	/// <summary>
	/// Time played in whole seconds, as MainMenu splits it into hours and minutes.
	/// </summary>
	public static int GetTotalTime () { return PlayerPrefs.GetInt ("TotalTime", 0); }
	public static void SetTotalTime (int v) { PlayerPrefs.SetInt ("TotalTime", v); }
	public static int GetTotalRidesComplete () { return PlayerPrefs.GetInt ("TotalRidesComplete", 0); }
	public static void SetTotalRidesComplete (int v) { PlayerPrefs.SetInt ("TotalRidesComplete", v); }
	public static int GetTotalXP () { return PlayerPrefs.GetInt ("TotalXP", 0); }
	public static void SetTotalXP (int v) { PlayerPrefs.SetInt ("TotalXP", v); }
	/// <summary>
	/// The player level starts at 1, not 0.
	/// </summary>
	public static int GetLevel () { return PlayerPrefs.GetInt ("Level", 1); }
	public static void SetLevel (int v) { PlayerPrefs.SetInt ("Level", v); }

	/// <summary>
	/// Each of these four flags is 0 until set; MainMenu shows its offer button only while the flag
	/// is 0.
	/// </summary>
	public static int GetGameRated () { return PlayerPrefs.GetInt ("GameRated", 0); }
	public static int GetFbLiked () { return PlayerPrefs.GetInt ("FbLiked", 0); }
	public static int GetYoutubeSubscribed () { return PlayerPrefs.GetInt ("YoutubeSubscribed", 0); }
	public static int GetGoogleFollowed () { return PlayerPrefs.GetInt ("GoogleFollowed", 0); }
	public static void SetGameRated (int v) { PlayerPrefs.SetInt ("GameRated", v); }
	public static void SetFbLiked (int v) { PlayerPrefs.SetInt ("FbLiked", v); }
	public static void SetYoutubeSubscribed (int v) { PlayerPrefs.SetInt ("YoutubeSubscribed", v); }
	public static void SetGoogleFollowed (int v) { PlayerPrefs.SetInt ("GoogleFollowed", v); }
	/// <summary>
	/// Write-only here: this class defines no getter for these two keys.
	/// </summary>
	public static void SetLastTimeRewardedVideo (int v) { PlayerPrefs.SetInt ("LastTimeRewardedVideo", v); }
	public static void SetSavedOnce (int v) { PlayerPrefs.SetInt ("SavedOnce", v); }

	/// <summary>
	/// Each component goes to its own float key, since PlayerPrefs stores no vectors.
	/// </summary>
	public static void SetVehiclePos (Vector3 p)
	{
		PlayerPrefs.SetFloat ("VehiclePosX", p.x);
		PlayerPrefs.SetFloat ("VehiclePosY", p.y);
		PlayerPrefs.SetFloat ("VehiclePosZ", p.z);
	}

	public static void SetVehicleRot (Vector3 r)
	{
		PlayerPrefs.SetFloat ("VehicleRotX", r.x);
		PlayerPrefs.SetFloat ("VehicleRotY", r.y);
		PlayerPrefs.SetFloat ("VehicleRotZ", r.z);
	}

	/// <summary>
	/// The default is built at call time from the current vehicle, zero-padded to three digits:
	/// vehicle 7 gives TAXI 007, until a LicensePlate string is saved.
	/// </summary>
	public static string GetLicensePlateText ()
	{
		return PlayerPrefs.GetString ("LicensePlate", "TAXI " + GetVehicle ().ToString ("D3"));
	}
}
