// Stand-in for Unity's engine services and components (UnityEngine): time, input, layers, console, physics bodies and state holders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; }
    }

    /// <summary>Values per input name ("Horizontal0", "Sonar1", ...) that the host sets.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> values = new Dictionary<string, float>();
        static readonly Dictionary<string, float> previous = new Dictionary<string, float>();

        public static void Set(string inputName, float value) { values[inputName] = value; }

        /// <summary>
        /// An input name that was never set reads as 0 here, and GetButton then reads false; Unity
        /// instead throws an ArgumentException for an axis or button that is not defined in the
        /// input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return values.TryGetValue(axisName, out var v) ? v : 0; }
        public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0; }

        /// <summary>Only in the step in which the button went down.</summary>
        public static bool GetButtonDown(string buttonName)
        {
            return GetButton(buttonName) && !(previous.TryGetValue(buttonName, out var v) && v != 0);
        }

        internal static void EndFrame()
        {
            previous.Clear();
            foreach (var pair in values) previous[pair.Key] = pair.Value;
        }

        internal static void Reset()
        {
            values.Clear();
            previous.Clear();
        }
    }

    public struct LayerMask
    {
        /// <summary>Unity's built-in layers; the project's own are set by the host from its settings.</summary>
        public static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI",
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null };

        public static int NameToLayer(string layerName) { return Array.IndexOf(Names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < Names.Length ? Names[layer] ?? "" : ""; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum KeyCode { None }
    public enum ForceMode { Force, Impulse }
    public enum DepthTextureMode { None, Depth }

    public class Collision { }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;

        /// <summary>Impulses only: they change the velocity at once.</summary>
        public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
        /// <summary>
        /// The ForceMode argument is ignored by both AddForce and AddTorque, and so are mass and
        /// inertia, so every call changes the velocity at once by the full amount. Unity treats
        /// Force mode as acting over the physics step and divides by the body's mass or inertia.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += torque; }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float range = 10;
        public float intensity = 1;
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public DepthTextureMode depthTextureMode;
        public float farClipPlane = 1000;
        public float fieldOfView = 60;
        /// <summary>
        /// The value is fixed and does not follow rect. Unity computes the aspect from the camera's
        /// pixel width and height unless a script sets it.
        /// </summary>
        public float aspect = 16f / 9;
    }

    /// <summary>Keeps the parameters it is given; a trigger reads as a bool that is set.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetTrigger(string name) { bools[name] = true; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0; }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetVector(string name, Vector4 value) { values[name] = value; }
        public void SetTexture(string name, RenderTexture value) { values[name] = value; }
        /// <summary>
        /// The call always returns true and draws nothing. Unity returns false when the shader pass
        /// cannot be used.
        /// </summary>
        public bool SetPass(int pass) { return true; }
        public float GetFloat(string name) { return values.TryGetValue(name, out var v) ? (float)v : 0; }
        public Vector4 GetVector(string name) { return values.TryGetValue(name, out var v) ? (Vector4)v : default(Vector4); }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
    }

    /// <summary>No renderer: every call does nothing.</summary>
    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void MultiTexCoord2(int unit, float x, float y) { }
        public static void MultiTexCoord(int unit, Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public class AudioClip : Object { }

    /// <summary>The speaker: prints what plays and what stops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[" + name + "] plays " + (clip == null ? "nothing" : clip.name) + (loop ? " (loop)" : ""));
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Console.WriteLine("[" + name + "] plays " + (oneShot == null ? "nothing" : oneShot.name));
        }

        public void Stop()
        {
            if (isPlaying) Console.WriteLine("[" + name + "] stops " + clip?.name);
            isPlaying = false;
        }
    }
}
