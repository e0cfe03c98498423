using UnityEngine;

/// <summary>
/// The H-pattern gear stick of real mode: touching a slot moves the knob there, and the slot's
/// gear engages only while the clutch is pressed (neutral always does).
/// </summary>
public class HShifter : MonoBehaviour
{
	public MainGameplay main;
	public Transform knob;
	// Slots in gear order: R, N, 1 to 5
	public Transform[] slots;
	public float touch_radius = 30f;
	private bool on_slot;

	void Update ()
	{
		// gearPressed holds only while a finger is on a slot
		if (on_slot) {
			InputController.gearPressed = on_slot = false;
		}
		if (!Input.GetMouseButton (0) || main.vController == null) {
			return;
		}
		for (int i = 0; i < slots.Length; i++) {
			Vector3 p = slots [i].position;
			if (Mathf.Abs (Input.mousePosition.x - p.x) < touch_radius && Mathf.Abs (Input.mousePosition.y - p.y) < touch_radius) {
				InputController.gearPressed = on_slot = true;
				if (i != main.vController.drivetrain.gear && (i == 1 || main.vController.clutch > 0.5f)) {
					main.vController.drivetrain.gear = i;
					knob.position = p;
				}
				return;
			}
		}
	}

	public void ReturnToN ()
	{
		main.vController.drivetrain.gear = 1;
		knob.position = slots [1].position;
	}
}
