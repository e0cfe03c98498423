/*
 * Runs one taxi-driving session from loading to ride results. Init loads the map scene additively,
 * spawns the player car, car and bike traffic and pedestrians, then Init2 sets up the driving UI,
 * starts the fade-in and sets go, which unlocks LateUpdate. Update handles only pause and gamepad
 * input. LateUpdate is the per-frame state machine, with timers kept as Time.time stamps. A
 * passenger goes from waving, to onboard, to a finish point (EnteredFinish), to WinFail. Flags
 * such as passenger_waving, passenger_onboard, tablet_shown, win_or_fail and active_finish_point
 * hold the shared state, and persistent values go through the static Level class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using System;
using Prime31;

/// <summary>
/// Init hands this instance to the vehicle, the camera and each spawned passenger through their
/// main fields, so they can call back into the public methods below.
/// </summary>
public class MainGameplay : MonoBehaviour
{
	/// <summary>
	/// When set, Awake overrides the saved vehicle and category with the two indices below. Init
	/// reads the vehicle only after its first yield, so the override still reaches the spawn.
	/// </summary>
	public bool testmode;
	public int testmode_veh;
	public int testmode_cat;
	public MainLoader mainLoader;

	#region Vehicles, player info and player elements
	public CameraController main_camera;
	public VehicleController vController;
	public Vehicle vehicle;
	public Gameplay_GPGS multiplayer_gpgs;
	public Popup popup;
	private SoundController soundController;
	public Minimap minimap;

	private bool set_initial_gear;
	#endregion


	#region Map elements
	public UnityEngine.Light sun_light;
	public Transform sky_transform;
	public TOD_Sky sky_script;
	public Light sky_light;
	public TOD_Weather weather_script;
	public Skidmarks skidmarks;
	public HShifter hShifter;
	public GlowEffect.GlowEffect glow_script;
	[HideInInspector]
	public Color color_green = Color.green;
	[HideInInspector]
	public Color color_white = Color.white;
	[HideInInspector]
	public Color color_red = Color.red;
	#endregion


	#region Level driving elements
	[HideInInspector]
	public bool photomode;

	[HideInInspector]
	public bool go;

	private GameObject tempVehicle;
	private GameObject tempMap;
	private GameObject tempLevel;

	public Map map;
	[HideInInspector]
	public Transform spawnPos;
	/// <summary>
	/// Holds one AI_Traffic component per car waypoint route. Bike traffic components are added to
	/// the object but are not kept here.
	/// </summary>
	private List<AI_Traffic> traffic_scripts;

	/// <summary>
	/// Static, so other classes can read it. Escape and the gamepad Pause button flip it and pass
	/// the new value to Pause.
	/// </summary>
	public static bool paused;

	private Color temp_ambient_color;
	#endregion


	#region Gui Parts
	public FlyPanel Panel_Dashboard;
	public FlyPanel Panel_ControllerMapping;
	public FlyPanel Panel_Left;
	public FlyPanel Panel_Right;
	public FlyPanel Panel_Pause;
	public FlyPanel[] Panels_Tutorial;
	public FlyPanel Panel_DrivingMode;
	public FlyPanel Panel_LevelComplete;
	public FlyPanel Panel_Exam;
	public FlyPanel Panel_OutOfFuel;
	public FlyPanel Panel_Fuel_0;
	public FlyPanel Panel_Fuel_1;
	public FlyPanel Panel_Fuel_Wait;
	public FlyPanel Panel_Tablet;
	public FlyPanel Panel_MpStats;

	public UIWidget transition;
	public UIWidget transition2;
	/// <summary>
	/// One-shot triggers that LateUpdate turns into coroutines. FadeIn sets fade_to_transparent
	/// when it ends, so the black-in always comes before the fade-out.
	/// </summary>
	private bool fade_to_transparent;
	private bool fade_to_black;

	public GameObject btn_steer_left;
	public GameObject btn_steer_right;
	public TouchSteeringWheel steering_wheel;

	/// <summary>
	/// Set in Init2 when any joystick name is reported. While true, the touch steering and pedal
	/// widgets stay hidden and Update reads the input axes instead.
	/// </summary>
	public static bool controller_connected = false;

	public GameObject automatic_gearbox;
	public GameObject manual_gearbox;
	public GameObject hshifter_gearbox;
	public GameObject btn_clutch;

	// 0 = Auto, 1 = Manual, 2 = HShifter
	private int transmission_mode = 0;
	[HideInInspector]
	public bool gear_reverse = false;
	public Transform auto_gearbox_knob;
	public Transform auto_gearbox_top_pos;
	public Transform auto_gearbox_down_pos;

	public GameObject dashboard;
	public GameObject dashboard_hidden;
	public Transform rpm_needle;


	public UILabel val_speed_metric;
	public UILabel val_gear;
	public UILabel val_gear_man;
	public UISprite blink_left;
	public UISprite blink_right;
	public Transform headlights_indicator;
	public UISprite hazards;

	public UILabel val_reward;
	public UILabel val_ride_time;
	public UILabel val_speed;
	public UILabel val_finish_xp;
	public UILabel val_finish_time;
	public GameObject btn_start_stop;
	public GameObject btn_sharefb;
	public GameObject btn_sharegoogle;
	public GameObject btn_sportmode;
	public UILabel winfail_title;
	public GameObject txt_received_coins;

	public GameObject btn_handbrake;

	public UIProgressBar fuel_progress;
	public UISprite fuel_pump;

	public UIProgressBar pass_mood;

	public UILabel val_refill_cost;
	public UILabel val_timer;
	public UILabel val_curr_fare;
	public UILabel val_ontime_bonus;
	public UILabel val_mood_bonus;

	public GameObject btn_mpstats;

	public GameObject container_normalpedals;
	public GameObject container_sliderpedals;
	public GameObject container_normalpedals2;
	public GameObject container_sliderpedals2;

	public UISlider slider_gas;
	public UISlider slider_brake;
	public UISlider slider_clutch;

	public UILabel val_curr_earnings;
	public UILabel val_carried_people;
	public UILabel val_tot_money;
	public UILabel val_curr_xp;

	/// <summary>
	/// Weather code 0 to 3, in the same order as Level.GetWeather. Weather() writes it and derives
	/// the rain and snow flags from it.
	/// </summary>
	[HideInInspector]
	public int weather = 0;
	private bool isRaining = false;
	private bool isSnowing = false;
	private float last_update_random_weather = 0f;
	public GameObject fx_rain;
	public ParticleSystem rain_system;
	public GameObject fx_snow;
	public ParticleSystem snow_system;
	public AudioSource rain_sound;
	private float last_update_rearcams_color = 0f;
	#endregion


	#region Sounds
	public AudioSource fuel_refill_audio;
	public AudioSource level_complete;
	public AudioSource level_failed;

	public AudioSource sound_private_ride_eng;
	public AudioSource sound_private_ride_fra;
	public AudioSource sound_private_ride_ger;
	public AudioSource sound_private_ride_ita;
	public AudioSource sound_private_ride_spa;

	public AudioSource[] male_sounds;
	public AudioSource[] female_sounds;
	#endregion


	#region Engine, ignition
	/// <summary>
	/// Start time for the half-second delay after which LateUpdate unmutes audio and starts the
	/// engine once (guarded by doneOnce).
	/// </summary>
	private float initial_last_update = 0f;
	private bool hide_transition_init = false;
	private bool doneOnce = false;
	private bool disable_fog = false;
	[HideInInspector]
	public bool engine_on = false;
	/// <summary>
	/// True for 1.25 s after a successful ignition. During that time the rpm needle eases back to
	/// zero and engine sounds stay off.
	/// </summary>
	private bool ignited_engine = false;
	private float engine_last_update = 0f;
	#endregion


	#region Misc
	private bool sky_updated = false;
	private float last_update_playedsecs = 0f;
	private int total_played_seconds = 0;
	private float saved_distance_km = 0f;
	private Color winfail_title_color;
	private Color sky_light_color;
	private DateTime start_game_time = new DateTime ();
	private bool paused_once = false;
	private bool pressed_blink = false;
	private bool pressed_ehz = false;
	/// <summary>
	/// Cycles 0, 1, 2, 0. Stopping the engine resets it to 0.
	/// </summary>
	private int headlights_phase = 0;
	public GameObject led_engine_on;
	public GameObject led_engine_off;
	public GameObject led_cruisecontrol_on;
	public GameObject led_cruisecontrol_off;
	/// <summary>
	/// Tracks the one-time shift into forward gear a tenth of a second into the session (manual
	/// gearbox only).
	/// </summary>
	private float last_update_fwgear = 0f;
	private bool fwgearset = false;
	private float last_update_finish = 0f;
	private float last_update_swheel = 0f;
	/// <summary>
	/// Two delayed steps end a ride. 1.5 s after EnteredFinish the car is stopped and the passenger
	/// gets out; show_winfail then waits 1 s more before WinFail(true).
	/// </summary>
	private bool enteredfinish = false;
	private bool show_winfail = false;
	[HideInInspector]
	public int curr_tut = 0;
	/// <summary>
	/// Becomes true 2 s after last_update_swheel. Only then is the touch wheel revealed in driving
	/// mode 2.
	/// </summary>
	private bool swheel_set = false;
	private bool show_fullad = false;
	private float last_update_showfullad = 0f;
	private float last_update_wf = 0f;
	private bool headlights_set_when_night = false;
	/// <summary>
	/// 1 marks a fuel station reached with the engine running. LateUpdate calls PointFuel again
	/// once the engine is off, then clears the value.
	/// </summary>
	private int current_point_id = 0;
	/// <summary>
	/// While refilling, LateUpdate keeps the wait panel and pump sound going for 5 s from
	/// last_update_refilling.
	/// </summary>
	private bool refilling = false;
	private int refill_cost = 0;
	[HideInInspector]
	public int active_finish_point = -1;
	/// <summary>
	/// Set by the 5-second route check. out_of_path (over 300 units from the route) pauses fare
	/// counting. fail_if_stop (over 500) fails the ride if the car stops.
	/// </summary>
	private bool fail_if_stop = false;
	private float last_update_check_out_path = 0f;
	private bool out_of_path = false;
	[HideInInspector]
	public float last_update_started_waving = 0f;
	[HideInInspector]
	public bool tablet_shown = false;
	/// <summary>
	/// Set when a tablet ride is accepted. LateUpdate then keeps picking random pickup points until
	/// one is far enough away.
	/// </summary>
	private bool find_pickup_pos = false;
	[HideInInspector]
	public bool can_show_tablet = false;
	private float last_update_showtablet = 0f;
	private AI_Human selected_human;
	public Transform pointing_arrow;
	/// <summary>
	/// Passenger mood from 0 to 1. DecreaseMood lowers it, the mood bar follows it, and WinFail
	/// pays 250 times it as a bonus, then resets it to 1.
	/// </summary>
	private float mood_pass_value = 1f;
	private float updateRate = 4;
	private float last_update_speeding = 0f;
	[HideInInspector]
	public bool search_finish_point = false;
	[HideInInspector]
	public int curr_speed_limit = 50;
	private bool show_arrow_to_finish = false;
	private bool play_random_human_sound = false;
	private float last_update_rndsoundhuman = 0;
	[HideInInspector]
	public float acceleration_factor = 1.0f;
	/// <summary>
	/// Snapshot of the pooled human components taken by WaveForTaxi. LateUpdate searches it for a
	/// pedestrian who can wave.
	/// </summary>
	public AI_Human[] current_humans;
	private bool search_random_human = false;
	/// <summary>
	/// Sample count and running average for UpdateCumulativeMovingAverageFPS.
	/// </summary>
	private int qty;
	private float currentAverageFPS;
	private int frameCount = 0;
	private float dt = 0.0f;
	private float fps = 0.0f;
	private float last_update_devicerange_fps = 0f;
	private bool done_fps_test = false;
	private float last_update_search_waving_pass;
	public AI_Pedestrians pedestrians;
	[HideInInspector]
	public bool passenger_onboard = false;
	[HideInInspector]
	public bool passenger_waving = false;
	[HideInInspector]
	public bool park_in_reverse = false;
	private float last_update_speedlimit = 0f;
	/// <summary>
	/// Drivetrain values read in Init2 before any mode change, so SportMode can bring them back
	/// after scaling them down.
	/// </summary>
	private float init_hp = 0f;
	private float init_torque = 0f;
	[HideInInspector]
	public float init_gearup_rpm = 0f;
	private float init_geardown_rpm = 0f;
	private float init_shift_time = 0f;
	/// <summary>
	/// True while the full sport values are applied. Init2 sets it true and then calls SportMode,
	/// so category-0 sessions start in normal mode with the flag false.
	/// </summary>
	public bool sport_mode;
	public GameObject led_sport_on;
	public GameObject led_sport_off;
	[HideInInspector]
	public int curr_xp = 0;
	[HideInInspector]
	public int curr_money = 0;
	[HideInInspector]
	public int carried_people = 0;
	private int tot_mistakes = 0;
	/// <summary>
	/// Latch set by WinFail so a ride result is handled only once. While set, Pause is ignored and
	/// the ride timer stops. It is cleared only when HidePoints closes the level-complete panel.
	/// </summary>
	private bool win_or_fail;
	/// <summary>
	/// Fare earned in the current ride. It goes up with distance driven, gets the bonuses in
	/// WinFail, and is then moved into the saved money.
	/// </summary>
	[HideInInspector]
	public int curr_reward = 0;
	private float fare_dist = 0f;
	private float last_fare_add = 0f;
	/// <summary>
	/// timer_seconds counts down from a value based on route length, and can keep going below zero.
	/// tot_seconds counts the ride's elapsed seconds up.
	/// </summary>
	private float last_update_timer = 0f;
	private float last_update_refilling = 0f;
	private int timer_seconds = 0;
	private int tot_seconds = 0;
	#endregion


	void Awake ()
	{
		// Starts the 420-second interval after which LateUpdate may change the weather at random.
		last_update_random_weather = Time.time;
		// Both transition widgets start visible so the screen is covered while the map loads.
		transition.gameObject.SetActive (true);
		transition2.gameObject.SetActive (true);

		search_finish_point = false;

		// StartCoroutine runs Init at once up to its first yield. The testmode overrides below are
		// in place before Init resumes and spawns the vehicle.
		StartCoroutine (Init ());

		if (testmode) {
			Level.SetVehicle (testmode_veh);
			Level.SetCategory (testmode_cat);
		}
	}

	/// <summary>
	/// Coroutine that waits for the map scene to load additively, then spawns and wires everything
	/// that depends on it, ending in Init2. Audio is silenced until LateUpdate brings the volume
	/// back.
	/// </summary>
	IEnumerator Init ()
	{
		paused = false;
		AudioListener.volume = 0f;

		// Culling distances, quality level and physics step are set before the map loads, based on
		// the saved device range.
		DeviceRange ();

		string map_name = Level.map.ToString ();

		// Single player loads only the map scene and hides the multiplayer stats button.
		// Multiplayer also creates the level prefab from Resources. Both need a root object named
		// "map" plus the map number, which GameObject.Find looks up.
		if (Level.multiplayer == 0) {
			AsyncOperation loadLevel = Application.LoadLevelAdditiveAsync ("map" + map_name);
			
			yield return loadLevel;
			tempMap = GameObject.Find ("map" + map_name);
			btn_mpstats.SetActive (false);
		} else if (Level.multiplayer == 1) {

			AsyncOperation loadLevel = Application.LoadLevelAdditiveAsync ("map" + map_name);
			
			yield return loadLevel;
			tempMap = GameObject.Find ("map" + map_name);

			tempLevel = (GameObject)GameObject.Instantiate (Resources.Load ("Levels/multiplayer/map" + Level.map.ToString ()), Vector3.zero, Quaternion.identity);
		}

		map = tempMap.GetComponent<Map> ();
		spawnPos = map.spawn_point;

		// Every finish point starts disabled. ActivateRadomFinishPoint turns on one at a time as a
		// ride's destination.
		for (int i = 0; i < map.finish_points.Length; i++) {
			map.finish_points [i].gameObject.SetActive (false);
		}

		if (Level.multiplayer == 1) {
			GameObject mp_players = GameObject.Find ("MP_Players");
			multiplayer_gpgs.SetupPlayers (mp_players);
		}

		if (Level.multiplayer == 0) {
			tempVehicle = (GameObject)GameObject.Instantiate (Resources.Load ("Vehicles/car" + Level.GetVehicle ()), spawnPos.position, spawnPos.rotation);

			vehicle = tempVehicle.GetComponent<Vehicle> ();
			// A saved fuel of -1 means no fuel was stored for this vehicle, so the tank starts
			// full. Any other value, for example 35, is used as is.
			if (Level.GetFuel (Level.GetVehicle ()) == -1) {
				vehicle.current_fuel_left = vehicle.fuel_tank_capacity;
			} else {
				vehicle.current_fuel_left = Level.GetFuel (Level.GetVehicle ());
			}
		} else {
			tempVehicle = (GameObject)GameObject.Instantiate (Resources.Load ("Vehicles/car" + Level.GetVehicle ()), spawnPos.position, spawnPos.rotation);
			vehicle = tempVehicle.GetComponent<Vehicle> ();
		}

		vController = tempVehicle.GetComponent<VehicleController> ();

		soundController = tempVehicle.GetComponent<SoundController> ();

		LoadSteeringWheelTexture ();

		// The car is frozen (kinematic, handbrake on, no gas) until StartStopEngine(true) releases
		// it after the opening delay.
		vehicle.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		vehicle.GetComponent<Rigidbody> ().isKinematic = true;
		vController.handbrakeValue = 1;
		vController.gas = 0;

		vehicle.main = this;
		main_camera.main = this;
		main_camera.veh_cameras = vehicle.gameObject.GetComponent<VehicleCameras> ();
		main_camera.UpdateTargets ();

		// Each session starts sunny. Weather changes later come only from the random roll in
		// LateUpdate.
		Level.SetWeather (0);
		sky_light_color = sky_light.color;
		Weather ();

		// Distance band passed to the traffic spawners. It is wider on highway maps (200 to 400
		// instead of 120 to 250).
		int min_spawn_dist = 120;
		int max_spawn_dist = 250;
		if (map.isHighway) {
			min_spawn_dist = 200;
			max_spawn_dist = 400;
		}

		traffic_scripts = new List<AI_Traffic> ();

		// One AI_Traffic component per car route, in single player only. Each gets the route's
		// closed, highway and max-cars settings.
		for (int i = 0; i < map.waypoints.Length; i++) {
			if (Level.multiplayer == 0) {
				AI_Traffic tmp_traffic = gameObject.AddComponent<AI_Traffic> ();
				tmp_traffic.Go (this, map.waypoints [i].gameObject, vehicle.gameObject, min_spawn_dist, max_spawn_dist, map.waypoints [i].closed, map.waypoints [i].Highway, map.waypoints [i].max_cars, false, false);
				traffic_scripts.Add (tmp_traffic);
			}

		}

		for (int i = 0; i < map.bike_waypoints.Length; i++) {
			if (Level.multiplayer == 0) {
				AI_BikeTraffic tmp_traffic = gameObject.AddComponent<AI_BikeTraffic> ();
				tmp_traffic.Go (this, map.bike_waypoints [i].gameObject, vehicle.gameObject, min_spawn_dist, max_spawn_dist, map.bike_waypoints [i].closed, map.bike_waypoints [i].max_cars);
			}

		}

		// Parallel lists: index i in each refers to the same pedestrian route, so they must be
		// filled in the same loop.
		List<SWS.PathManager> list_pathmanager = new List<SWS.PathManager> ();
		List<GameObject> list_wpContainers = new List<GameObject> ();
		List<bool> list_closedPath = new List<bool> ();


		for (int i = 0; i < map.humans_waypoints.Length; i++) {
			list_pathmanager.Add (map.humans_waypoints [i].gameObject.GetComponent<SWS.PathManager> ());
			list_wpContainers.Add (map.humans_waypoints [i].gameObject);
			list_closedPath.Add (map.humans_waypoints [i].closed);
		}
	
		pedestrians.Go (this, list_pathmanager, list_wpContainers, vehicle.gameObject, 40, 140, list_closedPath, 10);

		// The first waving passenger is chosen 3 s after this stamp.
		last_update_search_waving_pass = Time.time;
		
		Init2 ();
	}

	private void Init2 ()
	{
		// Each session gets its own skidmarks instance, handed to the car's dynamics.
		if (skidmarks) {
			Skidmarks skidmarksInstance = Instantiate (skidmarks, Vector3.zero, Quaternion.identity) as Skidmarks;
			vehicle.transform.GetComponent<CarDynamics> ().skidmarks = skidmarksInstance;
		}
		// Pause sets timeScale to 0, so the session starts with it set back to 1 explicitly.
		Time.timeScale = 1;

		if (Level.GetSpeed () == 0) {
			val_speed_metric.text = "KM/H";
		} else {
			val_speed_metric.text = "MPH";
		}

		start_game_time = DateTime.Now;

		// Engine sounds stay off until the ignition delay in LateUpdate ends.
		soundController.playsounds = false;

		// Category 0 records the stock drivetrain and switches to normal mode at once. Other
		// categories cannot toggle sport mode, so the button is hidden.
		if (Level.GetCategory () == 0) {
			init_hp = vController.drivetrain.maxPower;
			init_torque = vController.drivetrain.maxTorque;
			init_gearup_rpm = vController.drivetrain.shiftUpRPM;
			init_geardown_rpm = vController.drivetrain.shiftDownRPM;
			init_shift_time = vController.drivetrain.shiftTime;
			sport_mode = true;
			SportMode ();
			led_sport_on.SetActive (false);
		} else {
			btn_sportmode.SetActive (false);
		}

		// With a gamepad attached, the main panels and the controller mapping panel are shown.
		// Note that HideMainPanels(true) shows panels and false hides them.
		if (Input.GetJoystickNames ().Length > 0) {
			controller_connected = true;
			HideMainPanels (true);
			Panel_ControllerMapping.Show (false);
		} else {
			controller_connected = false;
		}

		steering_wheel.visible = false;
		// Until a driving mode has been chosen once, the panels are hidden behind the driving-mode
		// popup. DrivingModeSet then applies the choice. Otherwise the saved steering layout is
		// applied directly.
		if (Level.GetSetDrivingPopup () == 0 && !controller_connected) {
			HideMainPanels (false);
			Panel_DrivingMode.Show (false);
		} else {
			SetGUISteering ();
		}

		if (Level.GetSpeed () == 0) {
			curr_speed_limit = 50;
		} else {
			curr_speed_limit = 30;
		}

		can_show_tablet = false;

		pass_mood.gameObject.SetActive (false);

		last_update_fwgear = Time.time;
		last_update_devicerange_fps = Time.time;

		Transform minimap_transform = GameObject.Find ("minimap").transform;
		minimap.SetMinimapTransform (minimap_transform);

		InputController.RestartPressed ();

		// Last setup step: stamps the audio and engine delay, queues the fade, and sets go so
		// LateUpdate starts running.
		initial_last_update = Time.time;
		fade_to_black = true;
		go = true;
	}

	void Start ()
	{
		winfail_title_color = winfail_title.color;
		// Banner and rewarded-ad fetch happen only when ads have not been removed and no gamepad
		// is in use.
		if (Level.GetRemoveAds () == 0 && !controller_connected) {
			Prime31.AdMobAndroid.createBanner ("YOUR_ADMOB_BANNER_UNIT_ID", AdMobAndroidAd.phone320x50, AdMobAdPlacement.TopCenter);
			Heyzap.HZIncentivizedAd.Fetch ();
		}
	}

	/// <summary>
	/// Stores position, rotation and fuel, adds the in-game distance driven and the seconds
	/// played since the previous save to the saved totals, and marks that a save exists. WinFail,
	/// Refill and RefillEmergency call it.
	/// </summary>
	public void SaveGame ()
	{
		Level.SetVehiclePos (vehicle.transform.position);
		Level.SetVehicleRot (vehicle.transform.eulerAngles);
		Level.SetTotalDistance (Level.GetTotalDistance () + vehicle.distance_in_game_km - saved_distance_km);
		saved_distance_km = vehicle.distance_in_game_km;
		start_game_time = DateTime.Now;
		Level.SetTotalTime (Level.GetTotalTime () + total_played_seconds);
		total_played_seconds = 0;
		Level.SetFuel (Level.GetVehicle (), vehicle.current_fuel_left);
		Level.SetSavedOnce (1);
	}

	/// <summary>
	/// Shows the touch controls that match the saved driving mode: 0 shows no steering widget, 1
	/// the left/right buttons, 2 the touch wheel, 3 the clutch. Pedals follow the slider setting.
	/// With a gamepad, every touch control is hidden.
	/// </summary>
	private void SetGUISteering ()
	{
		if (!controller_connected) {
			if (Level.GetDrivingMode () == 0) {
				btn_steer_left.SetActive (false);
				btn_steer_right.SetActive (false);
				steering_wheel.visible = false;
				btn_clutch.SetActive (false);
			} else if (Level.GetDrivingMode () == 1) {
				btn_steer_left.SetActive (true);
				btn_steer_right.SetActive (true);
				steering_wheel.visible = false;
				btn_clutch.SetActive (false);
			} else if (Level.GetDrivingMode () == 2) {
				btn_steer_left.SetActive (false);
				btn_steer_right.SetActive (false);

				btn_clutch.SetActive (false);
				// The wheel appears only after the 2-second delay in LateUpdate. Until then this
				// restarts that delay's clock.
				if (swheel_set) {
					steering_wheel.visible = true;
					steering_wheel.swheel_mode = true;
				} else {
					steering_wheel.visible = false;
					last_update_swheel = Time.time;
				}
			} else if (Level.GetDrivingMode () == 3) {
				btn_steer_left.SetActive (false);
				btn_steer_right.SetActive (false);
				steering_wheel.visible = false;
				btn_clutch.SetActive (true);
			}

			if (Level.GetSliderPedals () == 0) {
				container_normalpedals.SetActive (true);
				container_normalpedals2.SetActive (true);
				container_sliderpedals.SetActive (false);
				container_sliderpedals2.SetActive (false);
			} else {
				container_normalpedals.SetActive (false);
				container_normalpedals2.SetActive (false);
				container_sliderpedals.SetActive (true);
				container_sliderpedals2.SetActive (true);
			}

		} else {
			btn_steer_left.SetActive (false);
			btn_steer_right.SetActive (false);
			steering_wheel.visible = false;
			btn_clutch.SetActive (false);
			
			container_normalpedals.SetActive (false);
			container_normalpedals2.SetActive (false);
			container_sliderpedals.SetActive (false);
			container_sliderpedals2.SetActive (false);
		}

		// Driving mode 3 always uses the H-shifter and lets the engine stall. Otherwise gear
		// setting 0 gives automatic and 1 gives manual. Any other value leaves transmission_mode
		// unchanged.
		if (Level.GetDrivingMode () == 3) {
			manual_gearbox.SetActive (false);
			automatic_gearbox.SetActive (false);
			hshifter_gearbox.SetActive (true);
			transmission_mode = 2;
			vController.drivetrain.canStall = true;
		} else {
			vController.drivetrain.canStall = false;
			if (Level.GetGear () == 0) {
				automatic_gearbox.SetActive (true);
				manual_gearbox.SetActive (false);
				hshifter_gearbox.SetActive (false);
				transmission_mode = 0;
			} else if (Level.GetGear () == 1) {
				manual_gearbox.SetActive (true);
				automatic_gearbox.SetActive (false);
				hshifter_gearbox.SetActive (false);
				transmission_mode = 1;
			}
		}
	}

	/// <summary>
	/// Despite the name, true shows the dashboard and side panels and false hides them. The
	/// dashboard is left alone while camera 1 is active. With a gamepad, the side panels are always
	/// hidden.
	/// </summary>
	public void HideMainPanels (bool on)
	{
		if (!controller_connected) {
			if (on) {
				if (main_camera.curr_cam != 1)
					Panel_Dashboard.Show (false);
				Panel_Left.Show (false);
				Panel_Right.Show (false);
			} else {
				if (main_camera.curr_cam != 1)
					Panel_Dashboard.Hide (false);
				Panel_Left.Hide (false);
				Panel_Right.Hide (false);
			}

			if (Level.GetDrivingMode () == 2) {
				steering_wheel.visible = on;
			}

			// Showing or hiding panels can change which touch widgets should be active, so the
			// steering layout is applied again.
			SetGUISteering ();
		} else {
			if (on) {
				if (main_camera.curr_cam != 1)
					Panel_Dashboard.Show (false);
				Panel_Left.Hide (false);
				Panel_Right.Hide (false);
			} else {
				if (main_camera.curr_cam != 1)
					Panel_Dashboard.Hide (false);
				Panel_Left.Hide (false);
				Panel_Right.Hide (false);
			}
		}
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// The assignment flips the static flag first, then passes the new value to Pause.
			Pause (paused = !paused);
		}

		if (controller_connected) {
			// The gamepad axes overwrite gas and brake every frame, so touch input has no effect
			// while a controller is connected.
			vController.gas = Input.GetAxis ("Throttle");
			vController.brakeValue = Input.GetAxis ("Brake");

			if (Input.GetButtonUp ("Camera")) {
				main_camera.NextCamera ();
			}

			// Edge detection on a stick axis. Past ±0.5 the signal toggles once, and pressed_blink
			// latches until the axis comes back inside ±0.1. For example, pushing to 0.8 calls
			// TurnSignals(1) once, and holding it does nothing more.
			if (Input.GetAxis ("Blinker") > 0.5f) {
				if (!pressed_blink) {
					TurnSignals (1);
					pressed_blink = true;
				}	
			} else if (Input.GetAxis ("Blinker") < -0.5f) {
				if (!pressed_blink) {
					TurnSignals (-1);
					pressed_blink = true;
				}	
			} else if (Input.GetAxis ("Blinker") > -0.1f && Input.GetAxis ("Blinker") < 0.1f && pressed_blink) {
				pressed_blink = false;
			}

			if (Input.GetButtonUp ("GearForward")) {
				if (transmission_mode == 0) {
					AutoGearSwitch (1);
				} else {
					vController.ManualUp ();
				}
			}

			// Ignored while the controller mapping panel is open, because that panel's input would
			// otherwise also change gear.
			if (Input.GetButtonUp ("GearReverse") && !Panel_ControllerMapping.active) {
				if (transmission_mode == 0) {
					AutoGearSwitch (-1);
				} else {
					vController.ManualDown ();
				}
			}

			if (Input.GetButtonUp ("Pause")) {
				Pause (paused = !paused);
			}

			if (Input.GetButtonUp ("LightsSwitch")) {
				HeadlightsPhase ();
			}

			if (Input.GetButtonUp ("CruiseControl")) {
				if (vehicle.cruiseControl) {
					vehicle.CruiseControl (false);
				} else {
					vehicle.CruiseControl (true);
				}			 
			}

			if (Input.GetButtonDown ("Horn")) {
				vehicle.Horn (true);
			}

			if (Input.GetButtonUp ("Horn")) {
				vehicle.Horn (false);
			}

			// One axis does two jobs: positive toggles the hazards, negative toggles the engine.
			// It uses the same latch-until-centred scheme as the blinker.
			if (Input.GetAxis ("EngineHazards") > 0.5f) {
				if (!pressed_ehz) {
					vehicle.Hazards ();
					pressed_ehz = true;
				}	
			} else if (Input.GetAxis ("EngineHazards") < -0.5f) {
				if (!pressed_ehz) {
					if (engine_on) {
						StartStopEngine (false);
					} else {
						StartStopEngine (true);
					}
					pressed_ehz = true;
				}	
			} else if (Input.GetAxis ("EngineHazards") > -0.1f && Input.GetAxis ("EngineHazards") < 0.1f && pressed_ehz) {
				pressed_ehz = false;
			}
		}
	}

	/// <summary>
	/// Main per-frame loop, gated by go. Each block checks a flag or a Time.time stamp, so the
	/// order of blocks matters only where one block sets a flag that a later block reads in the
	/// same frame.
	/// </summary>
	void LateUpdate ()
	{
		if (go) {
			// Shows the interstitial 1 s after WinFail. If ads are removed or a gamepad is
			// connected, the flag stays set and the check simply repeats.
			if (show_fullad) {
				if (Level.GetRemoveAds () == 0 && !controller_connected && Time.time - last_update_showfullad > 1f) {
					Heyzap.HZInterstitialAd.show ();
					show_fullad = false;
				}
			}

			// Finishes a fuel stop that began with the engine running: once the engine is off,
			// PointFuel shows the refill offer.
			if (current_point_id != 0 && !engine_on) {
				if (current_point_id == 1) {
					PointFuel ();
				}

				current_point_id = 0;
			}

			// When no passenger is waving, onboard, entering or offered by tablet, a new waving
			// pedestrian is requested. passenger_waving is set at once so only one search starts.
			if (Level.freeride == 0 && Level.multiplayer == 0) {
				if (!passenger_waving && !passenger_onboard && !tablet_shown && !vehicle.pass_is_entering) {
					if (Time.time - last_update_search_waving_pass > 3f) {
						WaveForTaxi ();
						passenger_waving = true;
					}
				}
			}

			// Manual gearbox only (not H-shifter): shifts into first gear once. This repeats every
			// frame until the driving-mode popup has been confirmed.
			if (!fwgearset) {
				if (Time.time - last_update_fwgear > 0.1f) {
					if (Level.GetSetDrivingPopup () == 1) {
						if (Level.GetGear () == 1) {
							if (Level.GetDrivingMode () != 3) {
								AutoGearSwitch (1);
							}
						}

						fwgearset = true;
					}
				}
			}

			// Ends the ignition phase 1.25 s after start, turning engine sounds on and clearing
			// the drivetrain's start request.
			if (ignited_engine) {
				if (Time.time - engine_last_update > 1.25f) {
					ignited_engine = false;
					soundController.playsounds = true;

					vController.start_engine = false;
				}
			}

			if (!swheel_set) {
				if (Time.time - last_update_swheel > 2f) {
					if (Level.GetDrivingMode () == 2) {
						steering_wheel.visible = true;
						steering_wheel.swheel_mode = true;
					}

					swheel_set = true;
				}
			}

			// Adds roughly one second per real second to the played time. At most one is added per
			// frame.
			if (Time.time - last_update_playedsecs > 1f) {
				total_played_seconds++;
				last_update_playedsecs = Time.time;
			}

			int spd = (int)vController.vehicleSpeed;
			val_speed.text = spd.ToString ();

			if (Level.GetSpeed () == 1) {
				val_speed_metric.text = "MPH";
			} else {
				val_speed_metric.text = "KM/H";
			}

			// The needle angle grows with rpm up to -90° at 8000 rpm. For example, 4000 rpm gives
			// -45°. During ignition or with the engine off, the needle eases back to zero.
			if (engine_on) {
				if (ignited_engine) {
					rpm_needle.eulerAngles = new Vector3 (0, 0, Mathf.LerpAngle (rpm_needle.eulerAngles.z, 0, Time.deltaTime * 2f));
				} else {
					if (vController.drivetrain.rpm > 0) {
						rpm_needle.eulerAngles = new Vector3 (0, 0, -(90f * (vController.drivetrain.rpm / 8000f)));
					}
				}
			} else {
				rpm_needle.eulerAngles = new Vector3 (0, 0, Mathf.LerpAngle (rpm_needle.eulerAngles.z, 0, Time.deltaTime * 1f));
			}


			// Treats the engine as stalled when rpm falls below 100 after ignition. The H-shifter
			// goes to neutral and the engine is stopped.
			if (vController.drivetrain.rpm < 100 && engine_on && !ignited_engine) {
				hShifter.ReturnToN ();
				StartStopEngine (false);
			}

			// Drivetrain gear 0 is reverse and 1 is neutral. Automatic shows D for every forward
			// gear. Manual shows the gear minus one, so drivetrain gear 3 shows "2".
			if (transmission_mode == 0) {

				if (vController.drivetrain.gear == 0) {
					val_gear.text = "R";
				} else if (vController.drivetrain.gear == 1) {
					val_gear.text = "N";
				} else if (vController.drivetrain.gear >= 2) {
					val_gear.text = "D";
				}
			} else if (transmission_mode == 1) {
				if (vController.drivetrain.gear == 0) {
					val_gear_man.text = "R";
				} else if (vController.drivetrain.gear == 1) {
					val_gear_man.text = "N";
				} else {
					val_gear_man.text = (vController.drivetrain.gear - 1).ToString ();
				}
			}

			if (!gear_reverse) {
				auto_gearbox_knob.position = Vector3.Lerp (auto_gearbox_knob.position, auto_gearbox_down_pos.position, Time.deltaTime * 2f);
			} else {
				auto_gearbox_knob.position = Vector3.Lerp (auto_gearbox_knob.position, auto_gearbox_top_pos.position, Time.deltaTime * 2f);
			}


			// Applied every frame so nothing else can switch the drivetrain back to automatic. The
			// H-shifter also needs the clutch worked by hand.
			if (transmission_mode == 1) {
				if (vController.drivetrain != null) {
					vController.drivetrain.automatic = false;
				}
			} else if (transmission_mode == 2) {
				if (vController.drivetrain != null) {
					vController.drivetrain.automatic = false;
					vController.drivetrain.autoClutch = false;
				}
			}

			//set to reverse if clutch engaged
			if (gear_reverse) {
				if (vController.drivetrain.gear != 0) {
					vController.GearReverse ();
				}
			}

			if (vehicle.current_fuel_left <= 0) {
				if (!Panel_OutOfFuel.active) {
					Panel_OutOfFuel.Show (false);
				}
			}

			// Picks a random finish point each frame until one is more than 800 units from the
			// car. On a map with no point that far, the search never ends.
			if (search_finish_point) {
				int t;
				t = UnityEngine.Random.Range (0, map.finish_points.Length);
				if (Vector3.Distance (vehicle.transform.position, map.finish_points [t].transform.position) > 800) {
					ActivateRadomFinishPoint (t);
					search_finish_point = false;
				}
			}

			// Fare rises by one each time fare_dist (distance / 100 * 15) goes more than 1 past
			// the last step, about every 6.7 distance units. Off route the step still advances
			// without paying, so that fare is lost.
			if (passenger_onboard) {
				if (!pass_mood.gameObject.activeSelf) {
					pass_mood.gameObject.SetActive (true);
				}


				pass_mood.value = Mathf.Lerp (pass_mood.value, mood_pass_value, Time.deltaTime * 1f);

				fare_dist = (vehicle.distance / 100f) * 15f;
				if (fare_dist > last_fare_add + 1) {
					if (!out_of_path)
						curr_reward++;
					last_fare_add = fare_dist;
				}

				val_curr_fare.text = curr_reward.ToString ();

				if (vehicle.money_text != null) {
					vehicle.money_text.text = curr_reward.ToString ();
				}

				// Once a second, until the result is shown: counts the ride time up and the
				// deadline down. For example, 125 remaining shows "02:05". The deadline keeps
				// counting below zero, and WinFail checks it for the on-time bonus.
				if (Time.time - last_update_timer > 1f && !win_or_fail) {
					if (Level.multiplayer == 0) {
						tot_seconds++;
						timer_seconds--;
						int min = timer_seconds / 60; //Divide the guiTime by sixty to get the minutes.
						int sec = timer_seconds % 60;//Use the euclidean division for the seconds.

						val_timer.text = min.ToString ("D2") + ":" + sec.ToString ("D2");

						last_update_timer = Time.time;
					}
				}
			} else {
				val_curr_fare.text = "----";
				val_timer.text = "--:--";

				if (vehicle.money_text != null) {
					vehicle.money_text.text = "----";
				}
			}

			// The fuel gauge eases toward the vehicle's fuel fraction and falls to empty while the
			// engine is off. The pump icon turns orange below 15%.
			if (engine_on) {
				fuel_progress.value = Mathf.LerpAngle (fuel_progress.value, vehicle.fuel_percent, Time.deltaTime * 1.5f);
				if (vehicle.fuel_percent < 0.15f) {
					fuel_pump.color = new Color (1f, 0.549f, 0f);
				} else {
					fuel_pump.color = Color.white;
				}
			} else {
				fuel_progress.value = Mathf.LerpAngle (fuel_progress.value, 0, Time.deltaTime * 1.5f);
			}


			// After 5 s of refilling, the pump sound stops, the wait panel closes and the driving
			// panels come back.
			if (refilling) {
				if (Time.time - last_update_refilling > 5f) {
					fuel_refill_audio.Stop ();
					refilling = false;
					Panel_Fuel_Wait.Hide (true);
					HideMainPanels (true);
				}
			}

			// Every 5 s with a passenger aboard, finds the nearest route-line vertex to the
			// minimap player marker. Over 300 pauses the fare, over 500 arms the fail-on-stop
			// rule. For example, 420 pauses the fare without risking a fail. A line of one point
			// or none clears both.
			if (passenger_onboard && minimap.myLine != null) {
				if (Time.time - last_update_check_out_path > 5f) {
					float min_distance = 10000000;
					List<Vector3> line_pos = minimap.myLine.points3;
					for (int i = 0; i < line_pos.Count; i++) {
						float d = Vector3.Distance (minimap.gps_player.position, line_pos [i]);
						if (d < min_distance) {
							min_distance = d;
						}
					}

					last_update_check_out_path = Time.time;
					if (line_pos.Count > 1) {
						if (min_distance > 300) {
							out_of_path = true;
						} else {
							out_of_path = false;
						}

						if (min_distance > 500) {
							fail_if_stop = true;
						} else {
							fail_if_stop = false;
						}

						show_arrow_to_finish = true;
					} else {
						out_of_path = false;
						fail_if_stop = false;
						show_arrow_to_finish = true;
					}
				}
			} else if (passenger_onboard && !win_or_fail) {
				show_arrow_to_finish = true;
			}



			// Far off route and almost stopped (under 1 km/h): the passenger gets out, the
			// destination is cleared and the ride fails.
			if (passenger_onboard && !win_or_fail && fail_if_stop && vController.vehicleSpeed_Km < 1.00f) {
				passenger_onboard = false;
				vehicle.GetComponent<Rigidbody> ().velocity = Vector3.zero;
				vehicle.GetComponent<Rigidbody> ().isKinematic = true;
				vController.brakeValue = 1;
				vController.handbrakeValue = 1;
				vController.gas = 0;

				vehicle.current_human.ExitCar ();
				
				active_finish_point = -1;
				
				Debug.Log ("Exit from car, too far from route...");
				WinFail (false);

				
			}



			// Points the arrow at the waving passenger. Height is ignored so it turns only around
			// the vertical axis, anchored outside or inside the car by camera, with a fixed ±15°
			// pitch for visibility.
			if (passenger_waving && selected_human != null) {
				if (!pointing_arrow.gameObject.activeSelf) {
					pointing_arrow.gameObject.SetActive (true);
				}

				if (main_camera.curr_cam == 0) {
					pointing_arrow.position = vehicle.arrow_ext.position;
				} else {
					pointing_arrow.position = vehicle.arrow_int.position;
				}

				Vector3 d = (selected_human.transform.position - pointing_arrow.position);
				d.y = 0;
				Quaternion rot = Quaternion.LookRotation (d);				
				pointing_arrow.rotation = Quaternion.Slerp (pointing_arrow.rotation, rot, Time.deltaTime * 3f);
				if (main_camera.curr_cam != 0) {
					pointing_arrow.rotation = Quaternion.Euler (-15, pointing_arrow.eulerAngles.y, pointing_arrow.eulerAngles.z);
				} else {
					pointing_arrow.rotation = Quaternion.Euler (15, pointing_arrow.eulerAngles.y, pointing_arrow.eulerAngles.z);
				}

			} else if (show_arrow_to_finish) {
				if (active_finish_point != -1) {
					if (!pointing_arrow.gameObject.activeSelf) {
						pointing_arrow.gameObject.SetActive (true);
					}

					if (main_camera.curr_cam == 0) {
						pointing_arrow.position = vehicle.arrow_ext.position;
					} else {
						pointing_arrow.position = vehicle.arrow_int.position;
					}

					Vector3 d = map.finish_points [active_finish_point].transform.position - pointing_arrow.position;
					d.y = 0;
					Quaternion rot = Quaternion.LookRotation (d);				
					pointing_arrow.rotation = Quaternion.Slerp (pointing_arrow.rotation, rot, Time.deltaTime * 3f);
					if (main_camera.curr_cam != 0) {
						pointing_arrow.rotation = Quaternion.Euler (-15, pointing_arrow.eulerAngles.y, pointing_arrow.eulerAngles.z);
					} else {
						pointing_arrow.rotation = Quaternion.Euler (15, pointing_arrow.eulerAngles.y, pointing_arrow.eulerAngles.z);
					}
				} else if (pointing_arrow.gameObject.activeSelf) {
					pointing_arrow.gameObject.SetActive (false);
				}
			} else {
				if (pointing_arrow.gameObject.activeSelf) {
					pointing_arrow.gameObject.SetActive (false);
				}
				
			}

			// Offers a tablet ride 5 s after WinFail allowed it, which happens after every even
			// number of carried passengers.
			if (Level.freeride == 0 && Level.multiplayer == 0) {
				if (!tablet_shown && !passenger_onboard) {
					if (can_show_tablet) {
						if (Time.time - last_update_showtablet > 5f) {
							ShowTabletRide ();
						}
					}
				}
			}

			// If the chosen pedestrian has waved for over 45 s and the car is more than 80 units
			// away, that pedestrian walks on and another is picked.
			if (Level.freeride == 0 && Level.multiplayer == 0 && !passenger_onboard && !vehicle.pass_is_entering) {
				if (selected_human != null) {
					if (!tablet_shown) {
						if (Time.time - last_update_started_waving > 45f && Vector3.Distance (vehicle.transform.position, selected_human.transform.position) > 80) {
							selected_human.StopWavingAndContinuePath ();
							WaveForTaxi ();
						}
					}
				} 
			}

			// Accepted tablet ride: picks random pickup points until one is over 700 units away,
			// spawns the passenger there, and routes the minimap to the minimap child nearest that
			// spot, compared at a fixed height.
			if (find_pickup_pos) {
				int t;
				t = UnityEngine.Random.Range (0, map.pickup_points.Length);
				if (Vector3.Distance (map.pickup_points [t].position, vehicle.transform.position) > 700) {
					SpawnHumanTopPickup (t);
					find_pickup_pos = false;

					float min_distance = 1000000;
					Transform closest_point = null;
					minimap.map_transform = GameObject.Find ("minimap").transform;
					foreach (Transform child in minimap.map_transform) {
						float dist = Vector3.Distance (new Vector3 (map.pickup_points [t].position.x, 1000, map.pickup_points [t].position.z), child.position);
						if (dist < min_distance) {
							min_distance = dist;
							closest_point = child;
						}
					}

					minimap.NewDestination (closest_point.position, new Vector3 (map.pickup_points [t].position.x, 1004, map.pickup_points [t].position.z));
				}
			}

			// Driving above 90 km/h lowers passenger mood by 0.1 every 6 s. For example, 30 s of
			// speeding takes mood from 1.0 to 0.5.
			if (vController.vehicleSpeed_Km > 90) {
				if (Time.time - last_update_speeding > 6f) {
					DecreaseMood (0.1f);
					last_update_speeding = Time.time;
				}
			}

			// Scans from a random start index to the end for an active pedestrian who has not been
			// hit or already taken. If none qualifies, the flag stays set and the next frame tries
			// a new start.
			if (search_random_human) {
				int random_start = UnityEngine.Random.Range (0, current_humans.Length);
				for (int i = random_start; i < current_humans.Length && search_random_human; i++) {
					if (!current_humans [i].hit && !current_humans [i].been_taken && current_humans [i].gameObject.activeSelf) {
						selected_human = current_humans [i];
						if (selected_human != null) {
							selected_human.WaveTaxi (vehicle.transform, true);
						}
						last_update_started_waving = Time.time;
						search_random_human = false;
					}
				}

			}

			if (fade_to_black) {
				StartCoroutine (FadeIn (transition, 1.00f));
				fade_to_black = false;
			}

			if (fade_to_transparent) {
				StartCoroutine (FadeOuter (transition, 3f));
				fade_to_transparent = false;
			}

			// Turns the transition widget off once its alpha is nearly zero.
			if (hide_transition_init) {
				if (transition.gameObject.activeSelf) {
					if (transition.color.a <= 0.1f) {
						transition.gameObject.SetActive (false);
						hide_transition_init = false;
					}
				}
			}

			// Half a second after Init2 finishes: unmutes audio and starts the engine, once.
			if (Time.time - initial_last_update > 0.5f && !doneOnce) {
				doneOnce = true;
				AudioListener.pause = false;
				AudioListener.volume = 1f;

				StartStopEngine (true);
			}

			if (Level.multiplayer == 0) {

				// Every 420 s, rolls Random.Range(0, 2), which is 0 or 1, so the weather becomes
				// sunny (code 0) or rainy (code 2).
				if (Time.time - last_update_random_weather > 420f) {
					last_update_random_weather = Time.time;

					weather = UnityEngine.Random.Range (0, 2);
					if (weather == 0) {
						Level.SetWeather (0);
					} else {
						Level.SetWeather (2);
					}

					Weather ();
				}
			}

			if (vehicle != null) {
				sky_transform.position = main_camera.transform.position;
			}

			// Rain emission is raised to 100 and follows 10 units above the car. When rain stops,
			// emission and sound are cut first, and the effect object is disabled on a later
			// frame.
			if (isRaining) {
				if (!fx_rain.activeSelf) {
					fx_rain.SetActive (true);
				}
				if (rain_system.emissionRate < 100f) {
					rain_system.emissionRate = 100f;
					rain_sound.volume = 0.75f;
				}
				fx_rain.transform.position = new Vector3 (vehicle.transform.position.x, vehicle.transform.position.y + 10f, vehicle.transform.position.z);
			} else {
				if (rain_system.emissionRate > 0f) {
					rain_system.emissionRate = 0;
					rain_sound.volume = 0f;
				} else if (fx_rain.activeSelf) {
					fx_rain.SetActive (false);
				}
			}

			if (isSnowing) {
				if (!fx_snow.activeSelf) {
					fx_snow.SetActive (true);
				}
				if (snow_system.emissionRate < 100f) {
					snow_system.emissionRate = 100f;
				}
				fx_snow.transform.position = new Vector3 (vehicle.transform.position.x, vehicle.transform.position.y + 10f, vehicle.transform.position.z);
			} else {
				if (snow_system.emissionRate > 0f) {
					snow_system.emissionRate = 0;
				}

				if (fx_snow.activeSelf) {
					fx_snow.SetActive (false);
				}
			}

			if (Time.time - 5f > last_update_rearcams_color) {
				vehicle.RearCamL.backgroundColor = sky_script.SampleSkyColor ();
				vehicle.RearCamR.backgroundColor = sky_script.SampleSkyColor ();
			}

			// The start/stop button is shown only at speeds of 5 or less.
			if (vController.vehicleSpeed > 5f && btn_start_stop.activeSelf) {
				btn_start_stop.SetActive (false);
			} else if (vController.vehicleSpeed <= 5f && !btn_start_stop.activeSelf) {
				btn_start_stop.SetActive (true);
			}


			// The minimap player marker follows the car on x and z and keeps its own height,
			// turning only around the vertical axis.
			minimap.gps_player.position = new Vector3 (vehicle.transform.position.x, minimap.gps_player.position.y, vehicle.transform.position.z);
			minimap.gps_player.eulerAngles = new Vector3 (0f, vehicle.transform.eulerAngles.y, 0f);

			// Plays a random male or female voice clip (sex 0 is male) 1 s after
			// PlayRandomHumanSound armed it, if a passenger is aboard.
			if (play_random_human_sound) {
				if (Time.time - last_update_rndsoundhuman > 1f) {
					if (vehicle.current_human != null) {
						if (vehicle.current_human.sex == 0) {
							int rnd = UnityEngine.Random.Range (0, male_sounds.Length);
							male_sounds [rnd].Play ();
						} else {
							int rnd = UnityEngine.Random.Range (0, female_sounds.Length);
							female_sounds [rnd].Play ();
						}
					}

					play_random_human_sound = false;
				}
			}

			// Second stage of the finish: 1.5 s after EnteredFinish, freezes the car, opens a
			// door, sends the passenger to the finish point and clears the destination.
			if (enteredfinish) {
				if (Time.time - last_update_finish > 1.5f) {
					//Stop vehicle
					vehicle.GetComponent<Rigidbody> ().velocity = Vector3.zero;
					vehicle.GetComponent<Rigidbody> ().isKinematic = true;
					vController.brakeValue = 1;
					vController.handbrakeValue = 1;
					vController.gas = 0;

					vehicle.Door (1, 2);
					vehicle.current_human.ExitCar (map.finish_points [active_finish_point]);

					active_finish_point = -1;
					last_update_wf = Time.time;
					show_winfail = true;

					enteredfinish = false;
				}
			}

			if (show_winfail) {
				if (Time.time - last_update_wf > 1f) {
					WinFail (true);
					show_winfail = false;
				}
			}
		}
	}

	/// <summary>
	/// Yields one frame at a time until the animation stops playing.
	/// </summary>
	private IEnumerator WaitForAnimation (Animation animation, int tot_stars, int c_star)
	{
		do {
			yield return null;
		} while (animation.isPlaying);
	}

	/// <summary>
	/// Ignored while a ride result is shown. Multiplayer keeps time and audio running. Zero values
	/// get explicit "0000" text because the "#,###" format turns 0 into an empty string, while
	/// 12345 becomes "12,345" (separator depends on culture).
	/// </summary>
	public void Pause (bool on)
	{
		if (!win_or_fail) {
			paused = on;

			if (on) {
				if (Level.multiplayer == 0) {
					Time.timeScale = 0;
					AudioListener.pause = true;
				}
				if (Level.GetMoney () != 0) {
					val_tot_money.text = Level.GetMoney ().ToString ("#,###") + " $";
				} else {
					val_tot_money.text = "0000 $";
				}
				if (curr_money != 0) {
					val_curr_earnings.text = curr_money.ToString ("#,###") + " $";
				} else {
					val_curr_earnings.text = "0000 $";
				}
				if (curr_xp != 0) {
					val_curr_xp.text = curr_xp.ToString ("#,###") + " XP";
				} else {
					val_curr_xp.text = "0000 XP";
				}
				if (carried_people != 0) {
					val_carried_people.text = carried_people.ToString ("#,###");
				} else {
					val_carried_people.text = "0";
				}
				popup.HideWhenPaused ();
				// Pausing hides the transition overlay and the gameplay panels and opens the pause
				// panel. Resuming shows the panels, applies the steering layout again and restores
				// timeScale.
				transition.gameObject.SetActive (false);
				Panel_ControllerMapping.Hide (false);
				HideMainPanels (false);
				HidePoints ();
				Panel_Pause.Show (false);
				steering_wheel.visible = false;
			} else {
				UICamera.selectedObject = null;
				Panel_Pause.Hide (false);
				HideMainPanels (true);

				SetGUISteering ();

				Time.timeScale = 1;
				AudioListener.pause = false;
			}
		}
	}

	/// <summary>
	/// Starting needs fuel above zero. Otherwise only the no-fuel sound plays. A start releases the
	/// handbrake and physics and asks the drivetrain to crank if rpm is below 100. Stopping cuts
	/// gas and cruise control, sets the handbrake and turns the headlights off.
	/// </summary>
	public void StartStopEngine (bool start)
	{
		if (start) {
			if (vehicle.current_fuel_left > 0) {
				ignited_engine = true;
				engine_on = true;
				vehicle.start_engine.Play ();
				engine_last_update = Time.time;

				vController.handbrakeValue = 0;
				vehicle.GetComponent<Rigidbody> ().isKinematic = false;

				led_engine_on.SetActive (true);
				led_engine_off.SetActive (false);

				if (vController.drivetrain.rpm < 100) {
					vController.start_engine = true;
				}
			} else {
				vehicle.sound_start_no_fuel.Play ();
			}
		} else {
			engine_on = false;
			soundController.playsounds = false;
			if (vehicle.stop_engine != null) {
				vehicle.stop_engine.Play ();
			}
			vehicle.cruiseControl = false;
			vController.gas = 0;
			vController.handbrakeValue = 1f;
			vehicle.Headlights (0);
			headlights_phase = 0;

			led_engine_on.SetActive (false);
			led_engine_off.SetActive (true);
		}
	}

	/// <summary>
	/// 1 selects forward and -1 selects reverse. Any other value is ignored.
	/// </summary>
	public void AutoGearSwitch (int g)
	{
		if (g == 1) {
			gear_reverse = false;
			vController.GearForward ();
		} else if (g == -1) {
			gear_reverse = true;
			vController.GearReverse ();
		}
	}

	/// <summary>
	/// Closes every gameplay popup. Closing the level-complete panel also releases the car and
	/// clears win_or_fail, which lets the next ride start. Needs at least four tutorial panels.
	/// </summary>
	public void HidePoints ()
	{
		if (Panels_Tutorial [0].active) {
			Panels_Tutorial [0].Hide (true);
		}
		if (Panels_Tutorial [1].active) {
			Panels_Tutorial [1].Hide (true);
		}
		if (Panels_Tutorial [2].active) {
			Panels_Tutorial [2].Hide (true);
		}
		if (Panels_Tutorial [3].active) {
			Panels_Tutorial [3].Hide (true);
		}
		if (Panel_Exam.active) {
			Panel_Exam.Hide (true);
		}
		if (Panel_Fuel_0.active) {
			Panel_Fuel_0.Hide (true);
		}
		if (Panel_Fuel_1.active) {
			Panel_Fuel_1.Hide (true);
		}
	
		if (Panel_LevelComplete.active) {
			Panel_LevelComplete.Hide (true);
			vehicle.GetComponent<Rigidbody> ().isKinematic = false;
			vController.brakeValue = 0;
			vController.handbrakeValue = 0;
			vController.gas = 0;
			win_or_fail = false;
		}
		Panel_ControllerMapping.Hide (true);
		InputController.menuPressed = false;
	}

	/// <summary>
	/// First stage of the two-step finish. LateUpdate does the rest after 1.5 s.
	/// </summary>
	public void EnteredFinish ()
	{
		last_update_finish = Time.time;
		enteredfinish = true;
	}

	/// <summary>
	/// Runs once per ride, in single player only. On a win it adds XP, the ride count and level
	/// progress, then pays fare plus bonuses. Both outcomes reset the ride state, freeze the car,
	/// show the result panel and save.
	/// </summary>
	public void WinFail (bool win)
	{
		if (!win_or_fail) {
			if (Level.multiplayer == 0) {
				win_or_fail = true;
				popup.HideWhenPaused ();

				last_update_showfullad = Time.time;
				show_fullad = true;
				if (win) {
					Level.SetTotalRidesComplete (Level.GetTotalRidesComplete () + 1);

					winfail_title.text = Localization.Get ("levelcomplete");
					curr_xp += 1000;
					int a = curr_xp;
					Level.SetTotalXP (Level.GetTotalXP () + a);
					// Level goes up when total XP passes level times 3000. For example, level 2
					// with 6500 XP becomes level 3.
					if (Level.GetTotalXP () > Level.GetLevel () * 3000 && Level.GetLevel () < Level.GetLevel () + 1) {
						Level.SetLevel (Level.GetLevel () + 1);
					}

					level_complete.Play ();
					winfail_title.color = winfail_title_color;
					btn_sharefb.SetActive (true);
					btn_sharegoogle.SetActive (true);

					val_finish_xp.text = a.ToString ("#,###") + " XP";
					int min = tot_seconds / 60; //Divide the guiTime by sixty to get the minutes.
					int sec = tot_seconds % 60;//Use the euclidean division for the seconds.
					val_finish_time.text = min.ToString ("D2") + ":" + sec.ToString ("D2");

					// Pays 500 if the deadline has not run out, plus 250 times mood. For example,
					// fare 40 with mood 0.6 gives 40 + 500 + 150 = 690.
					if (timer_seconds > 0) {
						curr_reward += 500;
						val_ontime_bonus.text = "500 $";
					} else {
						val_ontime_bonus.text = "0 $";
					}
					int max_bonus_mood = (int)(250f * mood_pass_value);
					curr_reward += max_bonus_mood;
					val_mood_bonus.text = max_bonus_mood.ToString () + " $";

					val_reward.text = curr_reward.ToString ("#,###") + " $";

					Level.SetMoney (Level.GetMoney () + curr_reward);
					curr_money += curr_reward;
					curr_reward = 0;

					carried_people++;

					passenger_waving = false;
					passenger_onboard = false;
				} else {
					level_failed.Play ();

					winfail_title.text = Localization.Get ("levelfail");
					winfail_title.color = popup.color_red;
					btn_sharefb.SetActive (false);
					btn_sharegoogle.SetActive (false);

					val_finish_xp.text = "0000 XP";
					int min = tot_seconds / 60; //Divide the guiTime by sixty to get the minutes.
					int sec = tot_seconds % 60;//Use the euclidean division for the seconds.
					val_finish_time.text = min.ToString ("D2") + ":" + sec.ToString ("D2");

					val_reward.text = "0000 $";
					val_mood_bonus.text = "0000 $";
					curr_reward = 0;
				}

				show_arrow_to_finish = false;
				search_finish_point = false;

				pass_mood.gameObject.SetActive (false);
				mood_pass_value = 1f;
				passenger_onboard = false;

				fail_if_stop = false;
				out_of_path = false;

				tablet_shown = false;

				tot_seconds = 0;

				// A tablet ride is offered only while the carried count is even after the result. A
				// failed ride leaves the count as it was.
				if (carried_people % 2 == 0) {
					last_update_showtablet = Time.time;
					can_show_tablet = true;
				} else {
					can_show_tablet = false;
				}

				vehicle.TaxiSign (false);
				minimap.DestroyLine ();
				minimap.DisableFinishPoint ();

				HideMainPanels (false);
				Panel_LevelComplete.Show (true);

				vehicle.GetComponent<Rigidbody> ().velocity = Vector3.zero;
				vehicle.GetComponent<Rigidbody> ().isKinematic = true;
				vController.brakeValue = 1;
				vController.handbrakeValue = 1;
				vController.gas = 0;

				SaveGame ();
			}
		}
	}

	/// <summary>
	/// Confirms the driving-mode popup, which also lets the forward-gear step in LateUpdate finish.
	/// Then it refreshes steering and opens the first tutorial panel.
	/// </summary>
	public void DrivingModeSet ()
	{
		Level.SetSetDrivingPopup (1);
		Panel_DrivingMode.Hide (true);
		vController.RefreshSteeringMode ();
		HideMainPanels (false);
		Panels_Tutorial [0].Show (false);
	}

	/// <summary>
	/// Spawns pooled prefab "human0" to "human15" (Random.Range excludes 16) just above the pickup
	/// point, and makes it the selected waving passenger.
	/// </summary>
	void SpawnHumanTopPickup (int pickup_pos_id)
	{
		int numberofhumans = 16;
		int h = UnityEngine.Random.Range (0, numberofhumans);
		Vector3 pickup_pos = map.pickup_points [pickup_pos_id].position;
		GameObject h_obj = PoolManager.Pools ["Humans"].Spawn ("human" + h.ToString (), new Vector3 (pickup_pos.x, pickup_pos.y + 0.2f, pickup_pos.z), map.pickup_points [pickup_pos_id].rotation).gameObject;
		h_obj.SetActive (true);
		selected_human = h_obj.GetComponent<AI_Human> ();
		selected_human.main = this;
		selected_human.Initiate (vehicle.transform);
		selected_human.WaveTaxi (vehicle.transform, false);
	}

	/// <summary>
	/// Plays the offer voice line for the current language (no sound for other languages), shows
	/// the tablet, and sets tablet_shown, which pauses the normal waving search.
	/// </summary>
	public void ShowTabletRide ()
	{
		if (Level.freeride == 0 && Level.multiplayer == 0) {
			if (!vehicle.pass_is_entering && !passenger_onboard) {
				if (Localization.language == string.Empty || Localization.language == "English") {
					sound_private_ride_eng.Play ();
				} else if (Localization.language == "French") {
					sound_private_ride_fra.Play ();
				} else if (Localization.language == "Italian") {
					sound_private_ride_ita.Play ();
				} else if (Localization.language == "German") {
					sound_private_ride_ger.Play ();
				} else if (Localization.language == "Spanish") {
					sound_private_ride_spa.Play ();
				}
				Panel_Tablet.Show (true);
				tablet_shown = true;
			}
		}
	}

	/// <summary>
	/// Drops the current waving pedestrian and starts the far pickup-point search in LateUpdate.
	/// tablet_shown stays set until WinFail clears it.
	/// </summary>
	public void TakeTabletRide ()
	{
		Panel_Tablet.Hide (false);
		passenger_waving = false;
		if (selected_human != null) {
			selected_human.StopWavingAndContinuePath ();
		}
		
		find_pickup_pos = true;
	}

	public void DeclineTabletRide ()
	{
		Panel_Tablet.Hide (false);
	}

	//TurnSignals
	public void TurnSignals (int dir)
	{
		// -1 is left and 1 is right. Pressing the side already on cancels it, pressing the other
		// side switches over, and with both off the requested side turns on.
		if (vehicle.leftBlinkers && dir == -1) {
			vehicle.TurnSignals (0);
		} else if (vehicle.rightBlinkers && dir == 1) {
			vehicle.TurnSignals (0);
		} else if (vehicle.leftBlinkers && dir == 1) {
			vehicle.TurnSignals (1);
		} else if (vehicle.rightBlinkers && dir == -1) {
			vehicle.TurnSignals (-1);
		} else if (!vehicle.rightBlinkers && !vehicle.leftBlinkers) {
			vehicle.TurnSignals (dir);
		}
	}

	/// <summary>
	/// Cycles the headlight mode 0, 1, 2 and turns the dash indicator to 90°, 0° or -90° to match.
	/// </summary>
	public void HeadlightsPhase ()
	{
		headlights_phase++;
		if (headlights_phase > 2) {
			headlights_phase = 0;
		}
		vehicle.Headlights (headlights_phase);

		if (headlights_phase == 0) {
			headlights_indicator.localEulerAngles = new Vector3 (0, 0, 90);
		} else if (headlights_phase == 1) {
			headlights_indicator.localEulerAngles = new Vector3 (0, 0, 0);
		} else if (headlights_phase == 2) {
			headlights_indicator.localEulerAngles = new Vector3 (0, 0, -90);
		}

	}

	/// <summary>
	/// Arms the delayed passenger voice in LateUpdate, only while a passenger is aboard.
	/// </summary>
	public void PlayRandomHumanSound ()
	{
		if (passenger_onboard) {
			last_update_rndsoundhuman = Time.time;
			play_random_human_sound = true;
		}
	}

	/// <summary>
	/// Toggle. From sport, it scales power and torque by the vehicle's normal-mode factor (for
	/// example, 200 hp at 0.8 gives 160) and uses slower throttle and shifts. From normal, it
	/// brings back the values recorded in Init2.
	/// </summary>
	public void SportMode ()
	{
		if (sport_mode) {
			vController.drivetrain.maxPower = init_hp * vehicle.normalmode_decrease_factor;
			vController.drivetrain.maxTorque = init_torque * vehicle.normalmode_decrease_factor;
			vController.drivetrain.shiftUpRPM = vehicle.shift_up_normalmode;
			vController.drivetrain.shiftDownRPM = vehicle.shift_down_normalmode;
			vController.throttleTime = 1f;
			vController.drivetrain.shiftTime = 0.5f;
			acceleration_factor = 0.85f;
			sport_mode = false;
			led_sport_on.SetActive (false);
			led_sport_off.SetActive (true);
		} else {
			vController.drivetrain.maxPower = init_hp;
			vController.drivetrain.maxTorque = init_torque;
			vController.drivetrain.shiftUpRPM = init_gearup_rpm;
			vController.drivetrain.shiftDownRPM = init_geardown_rpm;
			vController.throttleTime = 0.1f;
			vController.drivetrain.shiftTime = init_shift_time;
			acceleration_factor = 1f;
			sport_mode = true;
			led_sport_on.SetActive (true);
			led_sport_off.SetActive (false);
		}
	}

	/// <summary>
	/// Enables the chosen finish point, routes the minimap to it and sets the deadline to a quarter
	/// of the route length. For example, 1200 units gives 300 s. A route of 10 or less uses twice
	/// the straight-line distance. Without a route line, the deadline keeps its old value.
	/// </summary>
	public void ActivateRadomFinishPoint (int p)
	{
		map.finish_points [p].gameObject.SetActive (true);
		active_finish_point = p;
		minimap.NewDestination (map.finish_points [active_finish_point].minimap_point.position, map.finish_points [active_finish_point].exact_point.position);


		if (minimap.myLine != null) {
			float tot_distance = 0f;
			List<Vector3> line_pos = minimap.myLine.points3;
			for (int i = 0; i < line_pos.Count - 1; i++) {
				tot_distance += Vector3.Distance (line_pos [i], line_pos [i + 1]);
			}

			if (tot_distance <= 10f) {
				tot_distance = Vector3.Distance (vehicle.transform.position, map.finish_points [active_finish_point].transform.position) * 2f;
			}

			timer_seconds = (int)(tot_distance * 0.25f);
		}
	}

	/// <summary>
	/// Category 0 uses the car wheel texture. Every other category uses the big-vehicle wheel.
	/// </summary>
	public void LoadSteeringWheelTexture ()
	{
		Texture2D wheel_tex = null;
	
		if (Level.GetCategory () == 0) {
			wheel_tex = (Texture2D)Resources.Load ("SteeringWheels/car_swheel");
		} else {
			wheel_tex = (Texture2D)Resources.Load ("SteeringWheels/big_swheel");
		}

		steering_wheel.wheelTexture = wheel_tex;
	}

	/// <summary>
	/// With the engine running, it only shows the stop-the-engine prompt and remembers the station.
	/// With the engine off, it prices the missing fuel at 0.7 each, rounded down (capacity 60, 20
	/// left gives 28), and shows the refill offer.
	/// </summary>
	public void PointFuel ()
	{
		if (engine_on) {
			current_point_id = 1; //Fuel station
			Panel_Fuel_0.Show (true);
		} else {
			refill_cost = (int)((vehicle.fuel_tank_capacity - vehicle.current_fuel_left) * 0.7f);
			val_refill_cost.text = refill_cost.ToString () + " €";

			HideMainPanels (false);
			Panel_Fuel_0.Hide (true);
			Panel_Fuel_1.Show (true);
		}
	}

	/// <summary>
	/// Does nothing if money falls short. Otherwise it charges, fills the tank at once, saves, and
	/// shows the 5-second wait panel that LateUpdate later closes.
	/// </summary>
	public void Refill ()
	{
		if (Level.GetMoney () >= refill_cost) {
			fuel_refill_audio.Play ();
			Level.SetMoney (Level.GetMoney () - refill_cost);

			last_update_refilling = Time.time;
			refilling = true;

			Panel_Fuel_1.Hide (true);
			Panel_Fuel_Wait.Show (true);
			vehicle.current_fuel_left = vehicle.fuel_tank_capacity;
			SaveGame ();
		}

	}

	/// <summary>
	/// Fixed charge of 2500 for a full tank when stranded. It restarts the engine if needed and
	/// closes the out-of-fuel panel. Does nothing without enough money.
	/// </summary>
	public void RefillEmergency ()
	{
		if (Level.GetMoney () >= 2500) {
			Level.SetMoney (Level.GetMoney () - 2500);
			vehicle.current_fuel_left = vehicle.fuel_tank_capacity;
			SaveGame ();
			if (!engine_on) {
				StartStopEngine (true);
			}
			Panel_OutOfFuel.Hide (false);
		}
	}

	/// <summary>
	/// Clears the current choice and takes the pool's human components. The actual pick happens in
	/// LateUpdate.
	/// </summary>
	public void WaveForTaxi ()
	{
		selected_human = null;

		current_humans = PoolManager.Pools ["Humans"].GetComponentsInChildren<AI_Human> ();
		search_random_human = true;
	}

	/// <summary>
	/// Only while a passenger is aboard. A drop that would go below zero is skipped entirely, so
	/// 0.05 minus 0.1 stays at 0.05.
	/// </summary>
	public void DecreaseMood (float m)
	{
		if (passenger_onboard) {
			if (mood_pass_value - m >= 0) {
				mood_pass_value -= m;
			}
		}
	}

	/// <summary>
	/// Raises the widget's alpha from 0 to 1 over the duration using scaled time, so it stalls
	/// while paused. It then removes the second cover and triggers the fade-out.
	/// </summary>
	private IEnumerator FadeIn (UIWidget w, float durationInSeconds)
	{
		float currentTime = 0f;

		while (currentTime < durationInSeconds) {
			w.alpha = Mathf.Lerp (0f, 1f, currentTime / durationInSeconds);
			currentTime += Time.deltaTime;
			yield return null;
		}

		w.alpha = 1f;
		hide_transition_init = true;
		transition2.gameObject.SetActive (false);
		fade_to_transparent = true;
	}

	/// <summary>
	/// Lowers alpha from its current value to 0, then deactivates the transition widget.
	/// </summary>
	private IEnumerator FadeOuter (UIWidget w, float durationInSeconds)
	{
		float startA = w.alpha;
		float currentTime = 0f;

		while (currentTime < durationInSeconds) {
			w.alpha = Mathf.Lerp (startA, 0f, currentTime / durationInSeconds);
			currentTime += Time.deltaTime;
			yield return null;
		}

		w.alpha = 0f;
		transition.gameObject.SetActive (false);
	}

	/// <summary>
	/// Ramps the global audio volume up from 0 or down from its current value over the given time.
	/// </summary>
	private IEnumerator VolumeFader (bool on, float durationInSeconds)
	{
		if (on) {
			float currentTime = 0f;

			while (currentTime < durationInSeconds) {
				AudioListener.volume = Mathf.Lerp (0f, 1f, currentTime / durationInSeconds);
				currentTime += Time.deltaTime;
				yield return null;
			}
			AudioListener.volume = 1f;
		} else {
			float startA = AudioListener.volume;
			float currentTime = 0f;
			while (currentTime < durationInSeconds) {
				AudioListener.volume = Mathf.Lerp (startA, 0f, currentTime / durationInSeconds);
				currentTime += Time.deltaTime;
				yield return null;
			}
			AudioListener.volume = 0f;
		}
	}

	/// <summary>
	/// The slider value is inverted, so a slider at 0 gives full throttle and 1 gives none. Brake
	/// and clutch below work the same way.
	/// </summary>
	public void SliderGas ()
	{
		if (vController != null) {
			vController.gas = 1f - slider_gas.value;
		}
	}

	public void SliderBrake ()
	{
		if (vController != null) {
			vController.brakeValue = 1f - slider_brake.value;
		}
	}

	public void SliderClutch ()
	{
		if (vController != null) {
			vController.clutch = 1f - slider_clutch.value;
		}
	}

	/// <summary>
	/// Turns the saved weather code into sky cloud and weather settings (fog values only for
	/// foggy), then sets the rain and snow flags that LateUpdate uses for the particle effects.
	/// Snow also puts the vehicle into its wet state.
	/// </summary>
	private void Weather ()
	{
		MapLevel.WeatherType curr_weather = MapLevel.WeatherType.Sunny;

		if (Level.GetWeather () == 0) {
			curr_weather = MapLevel.WeatherType.Sunny;
		} else if (Level.GetWeather () == 1) {
			curr_weather = MapLevel.WeatherType.Foggy;
		} else if (Level.GetWeather () == 2) {
			curr_weather = MapLevel.WeatherType.Rainy;
		} else if (Level.GetWeather () == 3) {
			curr_weather = MapLevel.WeatherType.Snowy;
		}


		sky_light.color = sky_light_color;
		if (curr_weather == MapLevel.WeatherType.Sunny) {
			weather_script.Clouds = TOD_CloudType.Few;
			weather_script.Weather = TOD_WeatherType.Clear;
			
			weather = 0;
		} else if (curr_weather == MapLevel.WeatherType.Foggy) {
			weather_script.Clouds = TOD_CloudType.Scattered;
			weather_script.Weather = TOD_WeatherType.Dust;
			RenderSettings.fogStartDistance = 50f;
			RenderSettings.fogDensity = 0.008f;

			weather = 1;
		} else if (curr_weather == MapLevel.WeatherType.Rainy) {
			weather_script.Clouds = TOD_CloudType.Overcast;
			weather_script.Weather = TOD_WeatherType.Dust;
			sky_light.color = Color.red;

			weather = 2;
		} else if (curr_weather == MapLevel.WeatherType.Snowy) {
			weather_script.Clouds = TOD_CloudType.Overcast;
			weather_script.Weather = TOD_WeatherType.Dust;

			weather = 3;
		}

		if (weather == 0) {
			isRaining = false;
			isSnowing = false;
			vehicle.Raining (false);
		} else if (weather == 1) {
			isRaining = false;
			isSnowing = false;
			vehicle.Raining (false);
		} else if (weather == 2) {
			isRaining = true;
			isSnowing = false;
			vehicle.Raining (true);
		} else if (weather == 3) {
			isRaining = false;
			isSnowing = true;
			vehicle.Raining (true);
		}

	}

	public static string GetMapName (string m)
	{
		string s = string.Empty;

		return s;
	}

	/// <summary>
	/// Shows the text in popup style 0, outside free ride only.
	/// </summary>
	public void PopupXP (string s, int xp)
	{
		if (Level.freeride == 0) {
			popup.PopupText (s, 0);
		}
	}

	/// <summary>
	/// Straight-line distance from the car scaled by a fixed factor. For example, 1000 units
	/// returns 61.4.
	/// </summary>
	public float GetDistanceToPoint (Transform t)
	{
		float tot_distance = 0f;
		float distance = Vector3.Distance (vehicle.transform.position, t.position);
		
		tot_distance = distance * 0.0614f;
		return tot_distance;
	}

	/// <summary>
	/// Sets the camera's far clip and per-layer cull distances indexed by layer number, where
	/// layers left at 0 use the far clip. Fog ends at the far clip, and the sky is scaled just
	/// under it.
	/// </summary>
	void CameraCullDistances (float d_main, float d_buildings, float d_traffic, float d_vegetation, float d_streetobjects, float d_roads)
	{
		Camera cam = main_camera.gameObject.GetComponent<Camera> ();
		cam.farClipPlane = d_main;
		float[] distances = new float[32];
		distances [4] = 200;
		distances [14] = d_buildings;
		distances [11] = d_traffic;
		distances [16] = d_vegetation;
		distances [15] = d_streetobjects;
		distances [17] = d_roads;
		distances [23] = d_traffic - 50;
		distances [28] = 200;
		distances [26] = 100;
      
		cam.layerCullDistances = distances;
		RenderSettings.fogStartDistance = 80f;
		RenderSettings.fogEndDistance = d_main;
		sky_transform.localScale = new Vector3 (d_main - 2, d_main - 2, d_main - 2);
	}

	/// <summary>
	/// Four device tiers raise the draw distances. Tier 0 also turns fog off. Tiers 0 and 1 force
	/// quality level 0. Every tier uses a 0.035 s physics step, about 28.6 steps per second, with
	/// no shadows.
	/// </summary>
	private void DeviceRange ()
	{
		if (Level.GetDeviceRange () == 0) {

			CameraCullDistances (120, 120, 110, 70, 70, 120);	
			disable_fog = true;
			RenderSettings.fog = false;
			sun_light.shadows = LightShadows.None;
			QualitySettings.SetQualityLevel (0, true);
			Time.fixedDeltaTime = 0.035f;

            //Glow
            glow_script.enabled = false;

		} else if (Level.GetDeviceRange () == 1) {

			CameraCullDistances (150, 150, 135, 70, 70, 150);
			disable_fog = false;
			sun_light.shadows = LightShadows.None;
			QualitySettings.SetQualityLevel (0, true);
			Time.fixedDeltaTime = 0.035f;

            //Glow
            glow_script.enabled = false;
		} else if (Level.GetDeviceRange () == 2) {
			CameraCullDistances (170, 170, 150, 70, 70, 160);
			disable_fog = false;
			sun_light.shadows = LightShadows.None;
			Time.fixedDeltaTime = 0.035f;

            //Glow
            glow_script.enabled = false;
		} else if (Level.GetDeviceRange () == 3) {
			CameraCullDistances (220, 220, 180, 100, 100, 220);
			disable_fog = false;
			sun_light.shadows = LightShadows.None;
			Time.fixedDeltaTime = 0.035f;
		}

		if (SystemInfo.graphicsDeviceName.Contains ("nvidia") || SystemInfo.graphicsDeviceName.Contains ("NVIDIA")) {
			disable_fog = true;
		}
	}
	

	
	/// <summary>
	/// Parses six hex digits as RRGGBB with full alpha. For example, "FF8000" gives (255, 128, 0).
	/// Fewer than six characters throws, and a leading '#' is not skipped.
	/// </summary>
	public static Color HexToColor (string hex)
	{
		byte r = byte.Parse (hex.Substring (0, 2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse (hex.Substring (2, 2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse (hex.Substring (4, 2), System.Globalization.NumberStyles.HexNumber);
		return new Color32 (r, g, b, 255);
	}

	/// <summary>
	/// Resamples bilinearly into a new texture. The increments reduce to 1/targetWidth and
	/// 1/targetHeight. Pixel index px maps to column px % width and row px / width.
	/// </summary>
	Texture2D ScaleTexture (Texture2D source, int targetWidth, int targetHeight)
	{
		Texture2D result = new Texture2D (targetWidth, targetHeight, source.format, true);
		Color[] rpixels = result.GetPixels (0);
		float incX = ((1.0f / source.width) * ((float)source.width / targetWidth));
		float incY = ((1.0f / source.height) * ((float)source.height / targetHeight));
		for (int px = 0; px < rpixels.Length; px++) {
			rpixels [px] = source.GetPixelBilinear (incX * ((float)px % targetWidth), incY * ((float)Mathf.Floor (px / targetWidth)));
		}
		result.SetPixels (rpixels, 0);
		result.Apply ();
		return result;
	}

	/// <summary>
	/// Running mean with a sample count. For example, with a mean of 30 and a third sample of 60,
	/// the result is 30 + (60 - 30) / 3 = 40.
	/// </summary>
	private float UpdateCumulativeMovingAverageFPS (float newFPS)
	{
		qty++;
		currentAverageFPS += (newFPS - currentAverageFPS) / qty;

		return currentAverageFPS;
	}
}
