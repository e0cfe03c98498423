using UnityEngine;

/// <summary>
/// The cross-promotion panel's data: the promoted app's link and the PlayerPrefs key that counts
/// how often the panel was closed (100 once the link was opened).
/// </summary>
public class FutureAd : MonoBehaviour
{
	public string link_app;
	public string variabila;
}
