// Stand-in for the NGUI user-interface library: widgets keep their values, nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture2D mainTexture;
}

public class UIButton : MonoBehaviour
{
    public Color defaultColor = Color.white;
}

public class UIGrid : MonoBehaviour
{
    public void AddChild(Transform t, bool sort) { t.parent = transform; }
}

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

// The host moves the thumb: it sets value and calls onChange, as NGUI's slider event would.
public class UISlider : UIProgressBar
{
    public Action onChange;
}

public class UICamera : MonoBehaviour
{
    public static GameObject selectedObject;
}
