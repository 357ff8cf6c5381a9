// Stand-in for the Unity engine: cameras, renderers, lights, audio, animation and particles (state only: nothing is drawn or heard).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { materials = new[] { value }; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get; set; } = { new Material() };
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public bool receiveShadows { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public void GetPropertyBlock(MaterialPropertyBlock block) { }
        public void SetPropertyBlock(MaterialPropertyBlock block) { }
    }
    public class MaterialPropertyBlock { public void SetColor(string name, Color value) { } public void SetFloat(string name, float value) { } }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
    public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; }
    public class MeshFilter : Component { public Mesh mesh { get; set; } = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 1f;
        public bool emitting { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public void Clear() { }
    }

    public class Projector : Behaviour
    {
        public Material material { get; set; } = new Material();
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 1f;
        public float farClipPlane { get; set; } = 10f;
        public int ignoreLayers { get; set; }
    }

    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Directional;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float shadowStrength { get; set; } = 1f;
        public LightShadows shadows { get; set; }
        public float range { get; set; } = 10f;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = Color.black;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        Vector3 ToView(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }

        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = ToView(position);
            if (orthographic)
                return new Vector3((v.x / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width, (v.y / orthographicSize + 1f) * 0.5f * Screen.height, v.z);
            float f = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Mathf.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
            return new Vector3((v.x * f / (aspect * z) + 1f) * 0.5f * Screen.width, (v.y * f / z + 1f) * 0.5f * Screen.height, v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var s = WorldToScreenPoint(position);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var ray = ScreenPointToRay(position);
            if (orthographic) return ray.origin + ray.direction * position.z;
            var fwd = transform.forward;
            float along = Vector3.Dot(ray.direction, fwd);
            return ray.origin + ray.direction * (position.z / (along == 0f ? 1f : along));
        }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z)); }
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
        public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z); }
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            if (orthographic)
            {
                var origin = transform.position + transform.rotation * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0f);
                return new Ray(origin, transform.forward);
            }
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var dir = transform.rotation * new Vector3(nx * t * aspect, ny * t, 1f);
            return new Ray(transform.position, dir.normalized);
        }
        public Ray ViewportPointToRay(Vector3 position) { return ScreenPointToRay(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z)); }
        public void Render() { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples { get; set; }
        public int frequency { get; set; } = 44100;
    }
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>Keeps what it was told to play; a clip "plays" for its length in game time.</summary>
    public class AudioSource : Behaviour
    {
        float startedAt = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; }
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public int priority { get; set; } = 128;
        public float time { get { return isPlaying ? Time.time - startedAt : 0f; } set { startedAt = Time.time - value; } }
        public bool isPlaying { get { return startedAt >= 0f && clip != null && (loop || Time.time - startedAt < clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch))); } }
        public void Play() { startedAt = Time.time; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { startedAt = Time.time + delay; }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { startedAt = -1f; }
        public void Pause() { startedAt = -1f; }
        public void UnPause() { }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
    }

    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; set; }
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip?.length ?? 1f; } }
        public float weight { get; set; } = 1f;
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    /// <summary>The legacy Animation component: a named clip plays for its length in game time.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;
        float startedAt;
        /// <summary>The clip the editor set: a blank placeholder clip.</summary>
        public AnimationClip clip { get; set; } = new AnimationClip { name = "clip", length = 0.5f };
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationState this[string name] { get { return State(name); } }
        AnimationState State(string name)
        {
            if (name == null) return null;
            if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name, length = 0.5f } };
            return s;
        }
        public void AddClip(AnimationClip c, string newName) { State(newName).clip = c; }
        public int GetClipCount() { return states.Count; }
        public bool isPlaying { get { return playing != null && (State(playing).wrapMode == WrapMode.Loop || Time.time - startedAt < State(playing).length / Mathf.Max(0.01f, Mathf.Abs(State(playing).speed))); } }
        public bool IsPlaying(string name) { return playing == name && isPlaying; }
        public bool Play() { return Play(clip?.name ?? states.Keys.FirstOrDefault() ?? "default"); }
        public bool Play(string animation) { playing = animation; startedAt = Time.time; State(animation).enabled = true; return true; }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public AnimationState PlayQueued(string animation) { Play(animation); return State(animation); }
        public void Stop() { playing = null; }
        public void Stop(string name) { if (playing == name) playing = null; }
        public void Sample() { }
        public void Rewind() { startedAt = Time.time; }
        public void Rewind(string name) { Rewind(); }
        public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
    }

    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) ? (float)v : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) ? (int)v : 0; }
        public void Play(string stateName) { Playing = stateName; }
        public void Play(string stateName, int layer) { Playing = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { Playing = stateName; }
        public void Rebind() { }
        public string Playing { get; private set; }
        public static int StringToHash(string name) { return name.GetHashCode(); }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxGradient startColor { get { return ps.startColorValue; } set { ps.startColorValue = value; } }
            public MinMaxCurve startSize { get { return ps.startSizeValue; } set { ps.startSizeValue = value; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetimeValue; } set { ps.startLifetimeValue = value; } }
            public MinMaxCurve startSpeed { get; set; }
            public float duration { get { return ps.durationValue; } set { ps.durationValue = value; } }
            public bool loop { get { return ps.loopValue; } set { ps.loopValue = value; } }
            public float simulationSpeed { get; set; }
            public int maxParticles { get; set; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.rateValue; } set { ps.rateValue = value; } }
            public MinMaxCurve rateOverDistance { get; set; }
        }
        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public MinMaxCurve(float value) { constant = value; constantMin = value; constantMax = value; }
            public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float value) { return new MinMaxCurve(value); }
        }
        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); }
        }
        internal MinMaxGradient startColorValue = new MinMaxGradient(Color.white);
        internal MinMaxCurve startSizeValue = 1f, startLifetimeValue = 1f, rateValue = 10f;
        internal float durationValue = 1f;
        internal bool loopValue, emissionEnabled = true;
        public MainModule main { get { return new MainModule { ps = this }; } }
        public EmissionModule emission { get { return new EmissionModule { ps = this }; } }
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public bool isEmitting { get { return playing && emissionEnabled; } }
        public int particleCount { get; private set; }
        public Color startColor { get { return startColorValue.color; } set { startColorValue = value; } }
        public float startSize { get { return startSizeValue.constant; } set { startSizeValue = value; } }
        public float startLifetime { get { return startLifetimeValue.constant; } set { startLifetimeValue = value; } }
        public float duration { get { return durationValue; } }
        public bool loop { get { return loopValue; } set { loopValue = value; } }
        public bool playOnAwake { get; set; } = true;
        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; if (withChildren) foreach (var c in Children()) c.playing = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { playing = false; if (withChildren) foreach (var c in Children()) c.playing = false; }
        public void Pause() { playing = false; }
        public void Clear() { particleCount = 0; }
        public void Clear(bool withChildren) { particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
        public void Simulate(float t) { }
        public bool IsAlive() { return playing; }
        public bool IsAlive(bool withChildren) { return playing; }
        IEnumerable<ParticleSystem> Children() { return GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static float ambientIntensity { get; set; }
        public static Rendering.AmbientMode ambientMode { get; set; }
        public static Rendering.SphericalHarmonicsL2 ambientProbe { get; set; }
        public static Rendering.DefaultReflectionMode defaultReflectionMode { get; set; }
        public static Cubemap customReflection { get; set; }
        public static float reflectionIntensity { get; set; }
        public static Material skybox { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static FogMode fogMode { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static Light sun { get; set; }
    }
    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum DefaultReflectionMode { Skybox, Custom }
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public struct SphericalHarmonicsL2 { }
}
