using UnityEngine;

/// <summary>
/// Short messages over the driving view; style 0 is normal, 1 a warning in red.
/// </summary>
public class Popup : MonoBehaviour
{
	public UILabel label;
	public float show_time = 2f;
	[HideInInspector]
	public Color color_red = Color.red;
	private float last_update_shown;

	public void PopupText (string text, int style)
	{
		label.text = text;
		label.color = style == 1 ? color_red : Color.white;
		label.gameObject.SetActive (true);
		last_update_shown = Time.time;
	}

	public void HideWhenPaused ()
	{
		label.gameObject.SetActive (false);
	}

	void Update ()
	{
		if (label.gameObject.activeSelf && Time.time - last_update_shown > show_time) {
			label.gameObject.SetActive (false);
		}
	}
}
