/*
 * Settings panel: each Change method moves one PlayerPrefs setting by one through Level, clamped
 * to its range, and ShowValues rewrites all five labels from the saved values.
 */
using UnityEngine;

/// <summary>
/// Settings panel: each arrow steps one saved setting within its range and shows its value.
/// </summary>
public class Options : MonoBehaviour
{
	public UILabel val_metrics;
	public UILabel val_steering;
	public UILabel val_gear;
	public UILabel val_graphics;
	public UILabel val_pedals;

	/// <summary>
	/// Names are indexed by the stored value, so their order must match the values Level documents.
	/// </summary>
	private string[] metrics_names = { "KM/H", "MPH" };
	private string[] steering_names = { "TILT", "BUTTONS", "WHEEL", "REAL MODE" };
	private string[] gear_names = { "AUTOMATIC", "MANUAL" };
	private string[] graphics_names = { "LOW", "MEDIUM", "HIGH", "ULTRA" };
	private string[] pedals_names = { "BUTTONS", "SLIDERS" };

	void Start ()
	{
		// Labels are filled at Start so they show the saved values before any press.
		ShowValues ();
	}

	int Step (int v, bool right, int max)
	{
		// Clamps instead of wrapping: pressing right on REAL MODE (3) stays at 3, and pressing
		// left on 0 stays at 0.
		return Mathf.Clamp (v + (right ? 1 : -1), 0, max);
	}

	public void ChangeMetrics (bool right)
	{
		Level.SetSpeed (Step (Level.GetSpeed (), right, 1));
		ShowValues ();
	}

	public void ChangeSteering (bool right)
	{
		Level.SetDrivingMode (Step (Level.GetDrivingMode (), right, 3));
		ShowValues ();
	}

	public void ChangeGear (bool right)
	{
		Level.SetGear (Step (Level.GetGear (), right, 1));
		ShowValues ();
	}

	public void ChangeGraphics (bool right)
	{
		Level.SetDeviceRange (Step (Level.GetDeviceRange (), right, 3));
		ShowValues ();
	}

	public void ChangePedals (bool right)
	{
		Level.SetSliderPedals (Step (Level.GetSliderPedals (), right, 1));
		ShowValues ();
	}

	void ShowValues ()
	{
		val_metrics.text = metrics_names [Level.GetSpeed ()];
		val_steering.text = steering_names [Level.GetDrivingMode ()];
		val_gear.text = gear_names [Level.GetGear ()];
		val_graphics.text = graphics_names [Level.GetDeviceRange ()];
		val_pedals.text = pedals_names [Level.GetSliderPedals ()];
	}
}
