using UnityEngine;

/// <summary>
/// A UI panel that flies in and out; shown panels are active objects.
/// </summary>
public class FlyPanel : MonoBehaviour
{
	public AudioSource sound_fly;

	public bool active {
		get { return gameObject.activeSelf; }
	}

	// with_sound plays the panel's fly sound
	public void Show (bool with_sound)
	{
		gameObject.SetActive (true);
		if (with_sound && sound_fly != null) {
			sound_fly.Play ();
		}
	}

	public void Hide (bool with_sound)
	{
		gameObject.SetActive (false);
		if (with_sound && sound_fly != null) {
			sound_fly.Play ();
		}
	}
}
