// Stand-in for Unity's built-in components (engine not available here): rendering, physics, audio, animation hold state only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity's material returns a per-renderer copy of sharedMaterial; here both properties
        /// read and write the same single material, created on first use.
        /// </summary>
        public Material material { get => m_material ?? (m_material = new Material { name = "Default-Material (Instance)" }); set => m_material = value; }
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Canvas : Behaviour { }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool IsSleeping() => sleeping;
        bool sleeping;
        public void Sleep() => sleeping = true;
        public void WakeUp() => sleeping = false;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public AudioClip LastOneShot { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop or Pause even after a non-looping clip would end, unlike
        /// Unity.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => LastOneShot = clip;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state != null && (state == name || "Base Layer." + state == name);
    }

    public class Animator : Behaviour
    {
        [System.NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        /// <summary>
        /// Triggers and other parameters are only stored and never cause transitions; the state
        /// changes only through Play or SetCurrentState, unlike a Unity Animator driven by its
        /// controller.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
        public void SetCurrentState(string stateName) => state = stateName;
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() => isPlaying = true;
        public bool Play(string animation) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class ParticleSystem : Component
    {
        Particle[] particles = new Particle[0];
        int max = 1000;
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule { system = this };
        public int particleCount => particles.Length;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Emit(int count) => particles = particles.Concat(Enumerable.Repeat(new Particle { position = transform.position }, count)).Take(max).ToArray();
        public int GetParticles(Particle[] buffer)
        {
            int n = System.Math.Min(buffer.Length, particles.Length);
            System.Array.Copy(particles, buffer, n);
            return n;
        }
        public void SetParticles(Particle[] buffer, int size) => particles = buffer.Take(size).ToArray();

        public struct MainModule
        {
            internal ParticleSystem system;
            public int maxParticles { get => system.max; set => system.max = value; }
        }
        public struct Particle
        {
            public Vector3 position { get; set; }
        }
    }
}
