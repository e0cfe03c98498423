using UnityEngine;

/// <summary>
/// On-screen steering wheel: a touch that starts on the wheel steers the car by how far sideways
/// from the centre it is dragged, until the finger is lifted.
/// </summary>
public class TouchSteeringWheel : MonoBehaviour
{
	public MainGameplay main;
	public Texture2D wheelTexture;
	[HideInInspector]
	public bool swheel_mode = false;
	// How far from the centre, in screen units, gives full lock
	public float full_lock_distance = 100f;
	public float return_speed = 3f;
	[HideInInspector]
	public float wheel_angle = 0f;
	private bool was_down;
	private bool held;

	public bool visible {
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive (value); }
	}

	void Update ()
	{
		if (!swheel_mode || main.vController == null) {
			return;
		}
		bool down = Input.GetMouseButton (0);
		if (down && !was_down) {
			held = Vector3.Distance (Input.mousePosition, transform.position) <= full_lock_distance;
		}
		was_down = down;
		if (down && held) {
			wheel_angle = Mathf.Clamp ((Input.mousePosition.x - transform.position.x) / full_lock_distance, -1f, 1f);
			InputController.sWheelPressed = true;
		} else {
			wheel_angle = Mathf.MoveTowards (wheel_angle, 0f, Time.deltaTime * return_speed);
			InputController.sWheelPressed = false;
		}
		main.vController.steer = wheel_angle;
		transform.localEulerAngles = new Vector3 (0f, 0f, -wheel_angle * 450f);
	}
}
