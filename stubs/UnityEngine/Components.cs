// Stand-in for Unity's built-in components and services (audio, physics body, camera, light,
// render and quality settings, particles, textures, animation, WWW): plain data, no output device.
using System;

namespace UnityEngine
{
    public class HideInInspector : Attribute { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f, pitch = 1f;
        public bool loop, isPlaying;
        /// <summary>
        /// Only prints the source's name; no sound is played.
        /// </summary>
        public void Play() { isPlaying = true; Console.WriteLine("[sound] " + name); }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Only stored; nothing here moves the transform by it, as Unity's physics does.
        /// </summary>
        public Vector3 velocity;
        public bool isKinematic;
    }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000f, orthographicSize = 100f;
        public float[] layerCullDistances = new float[32];
        public Color backgroundColor;
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows;
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static bool fog = true;
        public static float fogStartDistance, fogEndDistance, fogDensity;
    }

    public static class QualitySettings
    {
        public static int level;
        public static void SetQualityLevel(int l, bool expensive) { level = l; }
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceName = "none";
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;
    }

    public enum TextureFormat { RGBA32 }

    public class Texture2D : Object
    {
        public int width, height;
        public TextureFormat format;
        Color[] pixels;
        public Texture2D(int w, int h) : this(w, h, TextureFormat.RGBA32, false) { }
        public Texture2D(int w, int h, TextureFormat f, bool mipmap) { width = w; height = h; format = f; pixels = new Color[w * h]; }
        public Color[] GetPixels(int mip) { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] c, int mip) { pixels = (Color[])c.Clone(); }
        /// <summary>
        /// Takes the nearest pixel with no blending, unlike Unity's bilinear filtering.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) { return pixels.Length == 0 ? new Color() : pixels[Mathf.Clamp((int)(v * height), 0, height - 1) * width + Mathf.Clamp((int)(u * width), 0, width - 1)]; }
        public void Apply() { }
        public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
        /// <summary>
        /// Returns no bytes, where Unity returns the encoded PNG.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    // Loads a local file's bytes; a texture is a blank one of the file's name.
    public class WWW
    {
        public string url;
        public Texture2D texture;
        public WWW(string url) { this.url = url; texture = new Texture2D(1, 1) { name = url }; }
    }
}
