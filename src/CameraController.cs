/*
 * Places the camera at the chosen camera point of the vehicle and keeps it there, easing its
 * position and adding a yaw from horizontal drags. NextCamera cycles through the points and
 * toggles the dashboard panel.
 */
using UnityEngine;

/// <summary>
/// Follows the car's camera points; a touch drag turns the view unless a button is held.
/// </summary>
public class CameraController : MonoBehaviour
{
	[HideInInspector]
	public MainGameplay main;
	[HideInInspector]
	public VehicleCameras veh_cameras;
	[HideInInspector]
	public int curr_cam = 0;
	public float follow_speed = 8f;
	public float turn_sensitivity = 0.3f;

	private Transform target;
	[HideInInspector]
	public float look_angle = 0f;
	private bool dragging = false;
	private float last_touch_x;

	public void UpdateTargets ()
	{
		target = veh_cameras.cameras [curr_cam];
		transform.position = target.position;
		transform.rotation = target.rotation;
		look_angle = 0f;
	}

	public void NextCamera ()
	{
		curr_cam = (curr_cam + 1) % veh_cameras.cameras.Length;
		UpdateTargets ();
		// The driver's seat shows the car's own dashboard
		if (curr_cam == 1) {
			main.Panel_Dashboard.Hide (false);
		} else if (!MainGameplay.paused) {
			main.Panel_Dashboard.Show (false);
		}
	}

	void LateUpdate ()
	{
		if (target == null) {
			return;
		}
		if (Input.GetMouseButton (0) && !InputController.CheckSomethingPressed ()) {
			if (dragging) {
				// Only frames after the first of a drag add the change in x, so a new touch does
				// not jump; 100 pixels at 0.3 turn the view by 30 degrees.
				look_angle += (Input.mousePosition.x - last_touch_x) * turn_sensitivity;
			}
			dragging = true;
			last_touch_x = Input.mousePosition.x;
		} else {
			dragging = false;
		}
		transform.position = Vector3.Lerp (transform.position, target.position, Time.deltaTime * follow_speed);
		// Rotation snaps to the camera point while position eases toward it.
		transform.rotation = target.rotation * Quaternion.Euler (0f, look_angle, 0f);
	}
}
