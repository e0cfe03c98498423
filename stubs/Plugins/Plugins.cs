// Stand-ins for plain asset-store plug-ins: SWS paths, TOD sky and weather, GlowEffect,
// Vectrosity lines, UnityCar's car dynamics and skidmarks, and the DG.Tweening namespace.
using System.Collections.Generic;
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints;
    }
}

public enum TOD_CloudType { Few, Scattered, Overcast }
public enum TOD_WeatherType { Clear, Dust }

public class TOD_Sky : MonoBehaviour
{
    public Color sky_color = new Color(0.5f, 0.7f, 1f);
    /// <summary>
    /// Gives the fixed sky_color; TOD samples the sky as the time of day changes.
    /// </summary>
    public Color SampleSkyColor() { return sky_color; }
}

public class TOD_Weather : MonoBehaviour
{
    public TOD_CloudType Clouds;
    public TOD_WeatherType Weather;
}

namespace GlowEffect
{
    public class GlowEffect : MonoBehaviour { }
}

namespace Vectrosity
{
    public class VectorLine
    {
        public string name;
        public List<Vector3> points3;
        public VectorLine(string name, List<Vector3> points, float width) { this.name = name; points3 = points; }
        /// <summary>
        /// Draws nothing; Vectrosity renders the line.
        /// </summary>
        public void Draw3D() { }
        public static void Destroy(ref VectorLine line) { line = null; }
    }
}

public class Skidmarks : MonoBehaviour { }

public class CarDynamics : MonoBehaviour
{
    public Skidmarks skidmarks;
}

namespace DG.Tweening
{
    public static class Placeholder { }
}
