/*
 * Turns touch presses on a UI control into driving, menu and sharing actions for the game. Each
 * InputController instance is meant to carry one action flag; OnPress gets each press and release,
 * walks an else-if chain and acts on the first flag that is true. Most actions write gas, brake,
 * clutch, handbrake or steer values to main.vController, or call methods on main and main.vehicle.
 * Steering is split in two: OnPress records which side is held, and Update writes the steer value
 * every frame until release. The static Pressed flags are shared by every instance, so
 * CheckSomethingPressed can tell whether any control anywhere is held, and RestartPressed clears
 * them all at once.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class InputController : MonoBehaviour
{
	// Liberalized static calls since most of the variables must be called on Update()
	
	// Main gameplay
	public MainGameplay main;
	// Vehicle (for some variables)
	public Vehicle vehicle;
	
	// DRIVING //
	// bool for gas
	public bool accelerate;
	// bool for brake
	public bool brake;
	// Steers left
	public bool steer_left;
	// Steers right
	public bool steer_right;
	// Start engine
	public bool start_engine;
	// Cycles through available cameras
	public bool camera;
	// Pauses the game
	public bool pause;
	
	// Automatically changes gears
	public bool gear_change_auto;
	// Blink left
	public bool blink_left;
	// Blink right
	public bool blink_right;
	// Lights
	public bool lights_switch;
	// Gear up
	public bool gear_up;
	// Gear down
	public bool gear_down;
	/// Wipers
	public bool wipers;
	// Horn
	public bool horn;
	// Hazard
	public bool hazards;
	// Sport mode
	public bool sportmode;
	// Cruise control
	public bool cruisecontrol;
	// MP Chat
	public bool multiplayer_cb;
	public bool multiplayer_chat;
	public bool multiplayer_stats;
	// Close
	public bool close;
	
	// Clutch
	public bool clutch;
	// Handbrake
	public bool handbrake;
	// Tutorial - Next
	public bool tut_next;
	// Bool used for not turning the camera
	public bool no_turn_cam;
	// Bool for hiding the dashboard
	public bool hide_dashboard;
	// Bool for restricting the camera
	public bool restrict_cam;
	// Refill
	public bool refill;
	// Refill
	public bool refill_sos;
	// Take ride
	public bool take_tablet_ride;
	// Decline ride
	public bool decline_tablet_ride;
	// Change zoom
	public bool minimap_zoom;
	// MP STATS
	public bool mp_stats;
	// Steer bools
	bool goLeft;
	/// <summary>
	/// These persist between frames so Update keeps applying steering for as long as the button
	/// stays held, not just on the frame of the press.
	/// </summary>
	bool goRight;
	
	// OPTIONS //
	public bool options_tilt;
	public bool options_buttons;
	public bool options_wheels;
	public bool options_realmode;
	
	// MENUS //
	// Resume
	public bool resume;
	// Restart
	public bool restart;
	// Main menu
	public bool main_menu;
	// Next level
	public bool next_level;
	// Facebook
	public bool share_fb;
	// Google+
	public bool share_google;
	// Google+ Challenge Friend
	public bool challenge_friend;
	// Request Call
	public bool request_call;
	// Respawn Vehicle
	public bool flip_car;
	
	// PRESSED DELAY //
	public static bool menuPressed = false;
	/// <summary>
	/// Static, so one flag is shared by all instances; OnPress sets it true on press and false on
	/// release, and CheckSomethingPressed reads them together. One flag can cover several controls:
	/// brakePressed serves brake and handbrake, gearPressed serves all three gear buttons, and
	/// clutchPressed also marks lights, horn, hazards, sport mode, engine start, close and the
	/// driving-mode options.
	/// </summary>
	public static bool gasPressed;
	public static bool brakePressed;
	public static bool leftPressed;
	public static bool rightPressed;
	public static bool sWheelPressed;
	public static bool gearPressed;
	public static bool blinkerPressed;
	public static bool clutchPressed;
	public static bool cruisePressed;
	public static bool noturnPressed;
	public static bool restrictPressed;
	/// WHEELS
	public static bool slider_gas_Pressed;
	public static bool slider_brake_Pressed;
	public static bool slider_clutch_Pressed;
	
	// PAUSE
	public static bool pause_center_view;
	
	// Custom methods
	void OnPress(bool isDown)
	{
		// ACCELERATE //
		if (accelerate)
		{			
			// isDown is treated as true on press and false on release. Gas only reacts while
			// main.go is true, and a press with the engine off starts the engine instead of giving
			// gas, so the first tap starts the car and a later press accelerates.
			if (isDown)
			{
				if (main.go)
				{
					// If the engine is on, accelerate
					if (main.engine_on)
					{
						// Accelerate
						main.vController.gas = main.acceleration_factor;
					}
					// If the engine is off, do the start engine action
					else
					{
						main.StartStopEngine(true);
					}
					// Disable cruise control
					main.vehicle.CruiseControl(false);
					// Disable delay
					gasPressed = true;
				}
			}
			else
			{
				if (main.go)
				{
					main.vController.gas = 0;
					gasPressed = false;
				}
			}
		}
		// BRAKE //
		else if (brake)
		{
			if (isDown)
			{
				// Brake strength uses the same acceleration_factor as gas and also cancels cruise
				// control, but unlike gas it is not gated on main.go.
				main.vController.brakeValue = main.acceleration_factor;
				main.vehicle.CruiseControl(false);
				brakePressed = true;
			}
			else
			{
				main.vController.brakeValue = 0;
				brakePressed = false;
			}
		}
		// HANDBRAKE //
		else if (handbrake)
		{
			if (isDown)
			{
				// The handbrake sounds are optional; a null clip is skipped and the handbrake
				// still engages at full value 1.
				if (main.vehicle.sound_handbrake_on != null)
				{
					main.vehicle.sound_handbrake_on.Play();
				}				
				main.vController.handbrakeValue = 1;
				main.vehicle.CruiseControl(false);
				brakePressed = true;
			}
			else
			{
				if (main.vehicle.sound_handbrake_off != null)
				{
					main.vehicle.sound_handbrake_off.Play();
				}
				main.vController.handbrakeValue = 0;
				brakePressed = false;
			}
		}
		// CLUTCH //
		else if (clutch)
		{
			if (isDown)
			{
				main.vController.clutch = 1;
				main.vehicle.CruiseControl(false);
				clutchPressed = true;
			}
			else
			{
				main.vController.clutch = 0;
				clutchPressed = false;
			}
		}
		// STEER //
		else if (steer_left)
		{
			if (isDown)
			{
				// Only flags are set here; Update writes steer -1 every frame while goLeft is
				// true, and release writes 0 directly so the wheels recentre at once.
				goLeft = true;
				leftPressed = true;
			}
			else
			{
				goLeft = false;
				leftPressed = false;
				main.vController.steer = 0;
			}
		}
		else if (steer_right)
		{
			if (isDown)
			{
				goRight = true;
				rightPressed = true;
			}
			else
			{
				goRight = false;
				rightPressed = false;
				main.vController.steer = 0;
			}
		}
		// CAMERA //
		else if (camera)
		{
			if (isDown)
			{
				main.main_camera.NextCamera();
			}
		}
		
		// AUTO GEAR //
		else if (gear_change_auto)
		{
			if (isDown)
			{
				// The value passed depends on main.gear_reverse: when not in reverse num is -1,
				// when in reverse num is 1.
				int num = 1;
				if (!main.gear_reverse)
				{
					num = -1;
				}
				main.AutoGearSwitch(num);
				gearPressed = true;
			}
			else
			{
				gearPressed = false;
			}
		}
		// MANUAL GEARS //
		else if (gear_up)
		{
			if (isDown)
			{
				main.vController.ManualUp();
				gearPressed = true;
			}
			else
			{
				gearPressed = false;
			}
		}
		else if (gear_down)
		{
			if (isDown)
			{
				main.vController.ManualDown();
				gearPressed = true;
			}
			else
			{
				gearPressed = false;
			}
		}
		else if (pause)
		{
			if (isDown)
			{
				main.Pause(true);
			}
		}
		else if (blink_left)
		{
			if (isDown)
			{
				main.TurnSignals(-1);
				blinkerPressed = true;
			}
			else
			{
				blinkerPressed = false;
			}
		}
		else if (blink_right)
		{
			if (isDown)
			{
				main.TurnSignals(1);
				blinkerPressed = true;
			}
			else
			{
				blinkerPressed = false;
			}
		}
		else if (lights_switch)
		{
			if (isDown)
			{
				// Headlights only cycle while the engine runs, but the press is still recorded so
				// CheckSomethingPressed sees it.
				if (main.engine_on)
				{
					main.HeadlightsPhase();
				}
				clutchPressed = true;
			}
			else
			{
				clutchPressed = false;
			}
		}
		else if (wipers)
		{
			if (isDown)
			{
				main.vehicle.WiperSwitch();
			}
		}
		else if (horn)
		{
			if (isDown)
			{
				main.vehicle.Horn(true);
				clutchPressed = true;
			}
			else
			{
				main.vehicle.Horn(false);
				clutchPressed = false;
			}
		}
		else if (hazards)
		{
			// This and the following toggles act on release rather than on press; the press itself
			// only marks the shared flag, so a held button blocks whatever checks
			// CheckSomethingPressed.
			if (!isDown)
			{
				main.vehicle.Hazards();
				clutchPressed = false;
			}
			else
			{
				clutchPressed = true;
			}
		}
		else if (sportmode)
		{
			if (!isDown)
			{
				main.SportMode();
				clutchPressed = false;
			}
			else
			{
				clutchPressed = true;
			}
		}
		else if (cruisecontrol)
		{
			if (!isDown)
			{
				// Disable the cruise control
				if (main.vehicle.cruiseControl)
				{
					main.vehicle.CruiseControl(false);
				}
				// Otherwise, enable it
				else
				{
					main.vehicle.CruiseControl(true);
				}
				cruisePressed = false;
			}
			else
			{
				cruisePressed = true;
			}
		}
		
		else if (start_engine)
		{
			if (!isDown)
			{
				if (main.engine_on)
				{
					main.StartStopEngine(false);
				}
				else
				{
					main.StartStopEngine(true);
				}
				clutchPressed = false;
			}
			else
			{
				clutchPressed = true;
			}
		}
		else if (close)
		{
			if (!isDown)
			{
				main.HidePoints();
				main.HideMainPanels(true);
				clutchPressed = false;
			}
			else
			{
				clutchPressed = true;
			}
		}
		
		// Driving modes
		else if (options_tilt)
		{
			if (!isDown)
			{
				// The four option buttons map to driving mode indexes 0 for tilt, 1 for buttons, 2
				// for wheels and 3 for real mode, and DrivingModeSet is called after the mode is
				// stored.
				Level.SetDrivingMode(0);
				main.DrivingModeSet();
				clutchPressed = false;
			}
			else
			{
				clutchPressed = true;
			}
		}
		else if (options_buttons)
		{
			if (!isDown)
			{
				Level.SetDrivingMode(1);
				main.DrivingModeSet();
				clutchPressed = false;
			}
			else
			{
				clutchPressed = true;
			}
		}
		else if (options_wheels)
		{
			if (!isDown)
			{
				Level.SetDrivingMode(2);
				main.DrivingModeSet();
				clutchPressed = false;
			}
			else
			{
				clutchPressed = true;
			}
		}		
		else if (options_realmode)
		{
			if (!isDown)
			{
				Level.SetDrivingMode(3);
				main.DrivingModeSet();
				clutchPressed = false;
			}
			else
			{
				clutchPressed = true;
			}
		}
		else if (no_turn_cam)
		{
			// This button has no action of its own; it only holds noturnPressed true while down.
			if (!isDown)
			{
				noturnPressed = false;
			}
			else
			{
				noturnPressed = true;
			}
		}
		// MENUS //
		else if (resume)
		{
			// Menu button released
			if (!isDown)
			{
				// Resume unpauses on release, and pause_center_view is true only while the button
				// is held down.
				main.Pause(false);
				pause_center_view = false;
			}
			else
			{
				pause_center_view = true;
			}
		}
		else if (main_menu)
		{
			if (!isDown)
			{
				// If on multiplayer send a leave room just in case is logged in
				if (Level.multiplayer == 1)
				{
					GPGMultiplayer.leaveRoom();
				}
				else
				{
					main.SaveGame();
				}
				
				// loadGame is set to 0 here and to 1 by restart and next level, before the same
				// LoadGameplay scene is loaded in every case.
				Level.loadGame = 0;
				Application.LoadLevel("LoadGameplay");
			}
		}
		else if (restart)
		{
			if (!isDown)
			{
				Level.loadGame = 1;
				Application.LoadLevel("LoadGameplay");
			}
		}
		else if (next_level)
		{
			if (!isDown)
			{
				// Advances Level.map_level by one, for example 3 to 4, then reloads the same way
				// as restart.
				Level.map_level++;
				Level.loadGame = 1;
				Application.LoadLevel("LoadGameplay");
			}
		}
		else if (tut_next)
		{
			if (!isDown)
			{
				// Next on the last tutorial panel is ignored; its close ends the tutorial.
				if (main.curr_tut < main.Panels_Tutorial.Length - 1)
				{
					// With three panels, curr_tut goes from 0 to 1 and from 1 to 2, and at 2
					// nothing happens; the current panel is hidden before the index moves so the
					// next one is shown.
					main.Panels_Tutorial[main.curr_tut].Hide(true);
					main.curr_tut++;
					main.Panels_Tutorial[main.curr_tut].Show(true);
				}
			}
		}
		else if (share_fb)
		{
			if (!isDown)
			{
				// Log in
				if (!FacebookAndroid.isSessionValid())
				{
					// Without a valid session the tap only starts a login with read permissions;
					// the share dialog opens on a later tap once the session is valid.
					FacebookAndroid.loginWithReadPermissions(new string[] {"email", "user_birthday", "user_friends"});
				}
				else
				{
					// The link you want to share.
					Dictionary<string,object> parameters = new Dictionary<string, object> ();
					parameters.Add("contentURL", "https://play.google.com/store/apps/details?id=com.selvonex.taxisim2016");
		    		parameters.Add("title", "Taxi Sim 2016");
		    		parameters.Add("imageURL", "http://www.selvonex.com/wp-content/uploads/2016/06/icon_128.png");
		    		parameters.Add("description", "Become a real taxi driver!");
					
					FacebookAndroid.showFacebookShareDialog(parameters);
				}
				pause_center_view = false;
			}
			else
			{
				pause_center_view = true;
			}
		}
		else if (share_google)
		{
			if (!isDown)
			{
				// Not signed in, share through the browser
				if (!PlayGameServices.isSignedIn())
				{
					// Without a Play Games sign-in, sharing falls back to opening a share page in
					// the browser instead of the in-game dialog.
					Application.OpenURL("https://plus.google.com/share?url=https://play.google.com/store/apps/details?id=com.selvonex.taxisim2016");
				}
				else
				{
					PlayGameServices.showShareDialog("Become a real taxi driver, play Taxi Sim 2016!", "https://play.google.com/store/apps/details?id=com.selvonex.taxisim2016");
				}
				pause_center_view = false;
			}
			else
			{
				pause_center_view = true;
			}
		}
		else if (challenge_friend)
		{
			if (!isDown)
			{
				// Log in
				if (!FacebookAndroid.isSessionValid())
				{
					FacebookAndroid.loginWithReadPermissions(new string[] {"email", "user_birthday", "user_friends"});
				}
				else
				{
					// Same login-first pattern as the share button: the invite dialog only opens
					// once a session exists.
					FacebookAndroid.showAppInviteDialog("https://fb.me/APP_LINK_ID", null);
				}
				pause_center_view = false;
			}
			else
			{
				pause_center_view = true;
			}
		}
		else if (hide_dashboard)
		{
			if (!isDown)
			{
				// The full and hidden dashboards are swapped, so after each release exactly one of
				// the two is active.
				if (main.dashboard.activeSelf)
				{				
					main.dashboard.SetActive(false);
					main.dashboard_hidden.SetActive(true);
				}
				else
				{
					main.dashboard.SetActive(true);
					main.dashboard_hidden.SetActive(false);
				}
			}
		}
		else if (restrict_cam)
		{
			if (isDown)
			{
				// Only records the hold in restrictPressed; no camera call is made here.
				restrictPressed = true;
			}
			else
			{
				restrictPressed = false;
			}
		}
		else if (refill)
		{
			if (!isDown)
			{
				// Refill acts on release after hiding the points display, while the emergency
				// refill below acts on press.
				main.HidePoints();
				main.Refill();
			}
		}
		else if (refill_sos)
		{
			if (isDown)				
			{
				main.RefillEmergency();
			}
		}
		else if (take_tablet_ride)
		{
			if (isDown)
			{
				main.TakeTabletRide();
			}
		}
		else if (decline_tablet_ride)
		{
			if (isDown)
			{
				main.DeclineTabletRide();
			}
		}
		else if (minimap_zoom)
		{
			if (isDown)
			{
				main.minimap.ChangeZoom();
			}
		}
		else if (request_call)
		{
			if (isDown)
			{
				main.Pause(false);
				main.ShowTabletRide();
			}
		}
		else if (mp_stats)
		{
			if (isDown)
			{
				// Toggles the multiplayer stats panel based on whether it is currently active.
				if (main.Panel_MpStats.active)
				{
					main.Panel_MpStats.Hide(true);
				}
				else
				{
					main.Panel_MpStats.Show(true);
				}
			}
		}
		else if (flip_car)
		{
			if (isDown)
			{
				// Lifts the vehicle 1.5 units, for example y 2.0 becomes 3.5, then keeps only the
				// yaw so pitch and roll become 0 and the car stands upright facing the same way.
				main.vehicle.transform.position = new Vector3(main.vehicle.transform.position.x, main.vehicle.transform.position.y + 1.5f, main.vehicle.transform.position.z);
				main.vehicle.transform.eulerAngles = new Vector3(0, main.vehicle.transform.eulerAngles.y, 0);
				
				// Physics is switched back on and both brakes are released so the righted car can
				// move, then the game is unpaused.
				main.vehicle.rigidbody.isKinematic = false;
				
				main.vController.handbrakeValue = 0;
				main.vController.brakeValue = 0;
				
				main.Pause(false);
			}
		}
	}
	
	// Steering
	void Update()
	{
		// Only steering instances do work here; other instances leave steer alone.
		if (steer_left || steer_right)
		{
			if (goLeft)
			{
				main.vController.steer = -1;
			}
			// If going right, go right
			if (goRight)
			{
				main.vController.steer = 1;
			}
		}
	}
	
	/// <summary>
	/// Clears every static press flag, including pause_center_view, so CheckSomethingPressed
	/// returns false until some control is pressed again.
	/// </summary>
	public static void RestartPressed()
	{
		menuPressed = false;
		gasPressed = false;
		brakePressed = false;
		leftPressed = false;
		rightPressed = false;
		sWheelPressed = false;
		gearPressed = false;
		blinkerPressed = false;
		pause_center_view = false;
		cruisePressed = false;
		noturnPressed = false;
		restrictPressed = false;
		slider_gas_Pressed = false;
		slider_brake_Pressed = false;
		slider_clutch_Pressed = false;
		clutchPressed = false;
	}
	
	/// <summary>
	/// Checks the flags in order and returns true at the first one that is set; pause_center_view
	/// is not part of this check.
	/// </summary>
	public static bool CheckSomethingPressed()
	{
		if (menuPressed)
		{
			return true;
		}
		if (gasPressed)
		{
			return true;
		}
		if (brakePressed)
		{
			return true;
		}
		if (leftPressed)
		{
			return true;
		}
		if (rightPressed)
		{
			return true;
		}
		if (sWheelPressed)
		{
			return true;
		}
		if (gearPressed)
		{
			return true;
		}
		if (blinkerPressed)
		{
			return true;
		}
		if (clutchPressed)
		{
			return true;
		}
		if (cruisePressed)
		{
			return true;
		}
		if (noturnPressed)
		{
			return true;
		}
		if (restrictPressed)
		{
			return true;
		}
		if (slider_gas_Pressed)
		{
			return true;
		}
		if (slider_brake_Pressed)
		{
			return true;
		}
		if (slider_clutch_Pressed)
		{
			return true;
		}
		return false;
	}

	void completionHandler( string error, object result )
	{
		// Logs the error when one is given; otherwise logs the result object through
		// Utils.logObject.
		if( error != null )
		{
			Debug.LogError( error );
		}
		else
		{
			Utils.logObject( result );
		}
	}
	
}
