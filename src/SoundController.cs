using UnityEngine;

/// <summary>
/// The engine's sound: plays while playsounds is set, its pitch following the rpm.
/// </summary>
public class SoundController : MonoBehaviour
{
	[HideInInspector]
	public bool playsounds = false;
	public AudioSource engine_sound;
	private Drivetrain drivetrain;

	void Awake ()
	{
		drivetrain = GetComponent<Drivetrain> ();
	}

	void Update ()
	{
		if (playsounds) {
			if (!engine_sound.isPlaying) {
				engine_sound.loop = true;
				engine_sound.Play ();
			}
			engine_sound.pitch = 0.5f + drivetrain.rpm / drivetrain.maxRPM;
		} else if (engine_sound.isPlaying) {
			engine_sound.Stop ();
		}
	}
}
