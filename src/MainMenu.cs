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
		Level.map = (Level.map + (next ? 1 : 9)) % 10;
		val_map.text = "map" + Level.map;
	}

	public void DayNight (int x)
	{
		multiplayer_gpgs.DayNight (x);
	}

	public void WeatherChange (int x)
	{
		multiplayer_gpgs.WeatherChange (x);
	}

	public void SaveToCloud ()
	{
		string owned = string.Empty;
		for (int i = 0; i < vehChooser.vehicles.Length; i++) {
			owned += Level.GetVehicleOwned (i);
		}
		string data = Level.GetMoney () + ";" + Level.GetGold () + ";" + Level.GetTotalXP () + ";" + Level.GetLevel () + ";" + Level.GetTotalRidesComplete () + ";" + owned;
		PlayGameServices.saveSnapshot ("save_" + System.DateTime.Now.ToString ("yyyyMMdd_HHmmss"), data);
	}

	// A saved game tapped in the list shown by cloud_get.
	void LoadFromCloud (string name, string data)
	{
		string[] v = data.Split (';');
		Level.SetMoney (int.Parse (v [0]));
		Level.SetGold (int.Parse (v [1]));
		Level.SetTotalXP (int.Parse (v [2]));
		Level.SetLevel (int.Parse (v [3]));
		Level.SetTotalRidesComplete (int.Parse (v [4]));
		for (int i = 0; i < v [5].Length; i++) {
			Level.SetVehicleOwned (i, v [5] [i] - '0');
		}
		RefreshCoins ();
	}
}
