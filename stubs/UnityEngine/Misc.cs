// Stand-in for the rest of the engine the scripts touch: Camera (with its screen and viewport conversions),
// Light, Renderer, RenderSettings, ParticleSystem, AudioSource/AudioClip (sound is not played), Terrain.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = Color.black;
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;
        public float depth;

        /// <summary>The enabled camera tagged MainCamera (or the first enabled camera).</summary>
        public static Camera main
        {
            get
            {
                var cams = FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
                // With no enabled camera tagged MainCamera this falls back to the first enabled
                // camera, unlike Unity, which then gives null.
                return cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            if (orthographic)
                return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z));
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * v.z;
            Vector3 local = new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        }
    }

    public enum LightType { Spot, Directional, Point }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public LightType type = LightType.Directional;
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogStartDistance, fogEndDistance = 300, fogDensity;
    }

    public class Renderer : Component
    {
        bool on = true;
        Material mat;
        public bool enabled { get { return on; } set { on = value; } }
        public Material sharedMaterial;
        /// <summary>Like Unity, the first read makes this renderer's own copy of its shared material.</summary>
        public Material material
        {
            get { return mat ?? (mat = sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material()); }
            set { mat = value; }
        }
        public int sortingOrder;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
    public class LineRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class MeshFilter : Component { public Mesh mesh; }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool playOnAwake = true;
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
        /// <summary>
        /// Clear does nothing here, unlike Unity, which removes the particles that are alive.
        /// </summary>
        public void Clear() { }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip reports a fixed length of one second, unlike Unity, where this is the clip's
        /// real duration.
        /// </summary>
        public float length { get { return 1; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    /// <summary>Keeps what it is told to play; no sound comes out.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float volume = 1, pitch = 1;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { lastOneShot = c; }
        public void PlayOneShot(AudioClip c, float v) { lastOneShot = c; }
    }

    /// <summary>A flat terrain at its object's height.</summary>
    public class Terrain : Behaviour
    {
        /// <summary>
        /// Gives 0 for every position, unlike Unity, which samples the terrain's heightmap.
        /// </summary>
        public float SampleHeight(Vector3 worldPosition) { return 0; }
    }
}
