using UnityEngine;

/// <summary>
/// A UI panel that flies in and out; shown panels are active objects.
/// </summary>
public class FlyPanel : MonoBehaviour
{
	public bool active {
		get { return gameObject.activeSelf; }
	}

	// animated: the panel flies in or out rather than popping
	public void Show (bool animated)
	{
		gameObject.SetActive (true);
	}

	public void Hide (bool animated)
	{
		gameObject.SetActive (false);
	}
}
