/*
 * Drives the main menu: SetPanel activates one entry of panels and records the panel left on a
 * stack that Back pops, so Back retraces the path taken and panel 0 resets it. It also shows the
 * balances, statistics, map and free-ride choices, and packs progress into a semicolon-separated
 * string for a cloud snapshot, which LoadFromCloud unpacks into PlayerPrefs when a snapshot is
 * picked.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// Main menu: one panel of panels[] shows at a time, Back returns along the way taken. Panel 12 is
/// the multiplayer lobby and panel 13 the future-ad panel.
/// </summary>
public class MainMenu : MonoBehaviour
{
	public static bool invite_pressed = false;

	public GameObject[] panels;
	public GameObject container_notenough_coins;
	public MainMenu_GPGS multiplayer_gpgs;
	public VehicleChooser vehChooser;
	public AchievementsWrapper ach_wrapper;
	public InAppWrapper in_app_wrapper;
	public FutureAd futureAd;

	public UILabel val_gold;
	public UILabel val_money;
	public UILabel val_map;

	// The free-ride panel's day/night (day, night) and weather (clear, rain, snow, fog) buttons
	public UIButton[] daynight_buttons;
	public UIButton[] weather_buttons;

	// One-time offers, shown until claimed
	public GameObject btn_rate;
	public GameObject btn_like_fb;
	public GameObject btn_subscribe_youtube;
	public GameObject btn_follow_google;

	// Statistics panel (10)
	public UILabel val_stats_rides;
	public UILabel val_stats_xp;
	public UILabel val_stats_level;
	public UILabel val_stats_distance;
	public UILabel val_stats_time;

	/// <summary>
	/// -1 means no panel counts as current, so the next SetPanel pushes nothing onto prev_panels.
	/// </summary>
	private int curr_panel = -1;
	private List<int> prev_panels = new List<int> ();

	void Start ()
	{
		if (PlayerPrefs.HasKey ("lang")) {
			Localization.language = PlayerPrefs.GetString ("lang");
		}
		container_notenough_coins.SetActive (false);
		RefreshCoins ();
		SetPanel (0);
		// The future-ad panel shows over the main panel until the next SetPanel
		if (PlayerPrefs.GetInt (futureAd.variabila) < 100) {
			futureAd.gameObject.SetActive (true);
		}
	}

	void OnEnable ()
	{
		PlayGameServices.snapshotPickedEvent += LoadFromCloud;
	}

	void OnDisable ()
	{
		PlayGameServices.snapshotPickedEvent -= LoadFromCloud;
	}

	public void SetPanel (int p)
	{
		if (p == 0) {
			prev_panels.Clear ();
		} else if (curr_panel != -1 && curr_panel != p) {
			prev_panels.Add (curr_panel);
		}
		curr_panel = p;
		for (int i = 0; i < panels.Length; i++) {
			panels [i].SetActive (i == p);
		}
		btn_rate.SetActive (Level.GetGameRated () == 0);
		btn_like_fb.SetActive (Level.GetFbLiked () == 0);
		btn_subscribe_youtube.SetActive (Level.GetYoutubeSubscribed () == 0);
		btn_follow_google.SetActive (Level.GetGoogleFollowed () == 0);
		if (p == 10) {
			ShowStats ();
		}
	}

	void ShowStats ()
	{
		int t = Level.GetTotalTime ();
		val_stats_rides.text = Level.GetTotalRidesComplete ().ToString ();
		val_stats_xp.text = Level.GetTotalXP ().ToString ();
		val_stats_level.text = Level.GetLevel ().ToString ();
		val_stats_distance.text = Level.GetTotalDistance ().ToString ("0.0") + " km";
		// 3725 seconds shows as 1h 02m.
		val_stats_time.text = (t / 3600) + "h " + (t / 60 % 60).ToString ("D2") + "m";
	}

	public void Back ()
	{
		if (curr_panel == 12) {
			GPGMultiplayer.leaveRoom ();
			multiplayer_gpgs.ClearPlayersList ();
		}
		int p = 0;
		if (prev_panels.Count > 0) {
			p = prev_panels [prev_panels.Count - 1];
			prev_panels.RemoveAt (prev_panels.Count - 1);
		}
		// Cleared so that SetPanel does not push the panel being left, which would let Back bounce
		// between two panels.
		curr_panel = -1;
		SetPanel (p);
	}

	public void StartGame ()
	{
		Level.loadGame = 1;
		Application.LoadLevel ("LoadGameplay");
	}

	public void RefreshCoins ()
	{
		val_gold.text = Level.GetGold ().ToString ();
		val_money.text = Level.GetMoney ().ToString () + " $";
	}

	public void ChangeMap (bool next)
	{
		// Adding 9 modulo 10 steps back one of ten maps: 0 goes to 9, and next from 9 goes to 0.
		Level.map = (Level.map + (next ? 1 : 9)) % 10;
		val_map.text = "map" + Level.map;
	}

	public void DayNight (int x)
	{
		MarkChosen (daynight_buttons, x);
		multiplayer_gpgs.DayNight (x);
	}

	public void WeatherChange (int x)
	{
		MarkChosen (weather_buttons, x);
		multiplayer_gpgs.WeatherChange (x);
	}

	void MarkChosen (UIButton[] buttons, int x)
	{
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].defaultColor = i == x ? multiplayer_gpgs.selected_color : Color.white;
		}
	}

	public void SaveToCloud ()
	{
		string owned = string.Empty;
		for (int i = 0; i < vehChooser.vehicles.Length; i++) {
			owned += Level.GetVehicleOwned (i);
		}
		// Eight fields in a fixed order; owned holds one digit per vehicle, as 100 when only the
		// first of three vehicles is owned.
		string data = Level.GetMoney () + ";" + Level.GetGold () + ";" + Level.GetTotalXP () + ";" + Level.GetLevel () + ";" + Level.GetTotalRidesComplete () + ";" + owned + ";" + Level.GetVehicle () + ";" + Level.GetCategory ();
		PlayGameServices.saveSnapshot ("save_" + System.DateTime.Now.ToString ("yyyyMMdd_HHmmss"), data);
	}

	// A saved game tapped in the list shown by cloud_get.
	void LoadFromCloud (string name, string data)
	{
		// Reads the fields in the order SaveToCloud writes them; int.Parse throws on a malformed
		// field, leaving the fields before it already saved.
		string[] v = data.Split (';');
		Level.SetMoney (int.Parse (v [0]));
		Level.SetGold (int.Parse (v [1]));
		Level.SetTotalXP (int.Parse (v [2]));
		Level.SetLevel (int.Parse (v [3]));
		Level.SetTotalRidesComplete (int.Parse (v [4]));
		for (int i = 0; i < v [5].Length; i++) {
			// Each character minus '0' gives its digit; only as many vehicles are written as the
			// string has characters.
			Level.SetVehicleOwned (i, v [5] [i] - '0');
		}
		Level.SetVehicle (int.Parse (v [6]));
		Level.SetCategory (int.Parse (v [7]));
		// Refreshes the chooser and the balances so the loaded values show at once.
		vehChooser.ShowSelected ();
		RefreshCoins ();
	}
}
