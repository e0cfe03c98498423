using UnityEngine;

/// <summary>
/// Sits in the LoadGameplay scene: loads the menu (Level.loadGame 0) or a driving session (1).
/// </summary>
public class MainLoader : MonoBehaviour
{
	void Start ()
	{
		if (Level.loadGame == 0) {
			Application.LoadLevel ("MainMenu");
		} else if (Level.loadGame == 1) {
			Application.LoadLevel ("Gameplay");
		}
	}
}
