// Stand-in for the Unity engine's assets and built-in components: nothing is drawn or heard, the state is recorded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public sealed class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) => this.text = text;
        public string text { get; set; } = "";
    }

    public sealed class Sprite : Object { }
    public class Texture : Object { }
    public class Mesh : Object { }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public Color color { get; set; } = Color.white;
        public void SetFloat(string name, float value) => _floats[name] = value;
        /// <summary>
        /// A value set by int id is stored under the id's decimal text, so an id from PropertyToID
        /// and the same name given as a string reach different entries. In Unity both address one
        /// property.
        /// </summary>
        public void SetFloat(int id, float value) => _floats[id.ToString()] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out float v) ? v : 0f;
        public float GetFloat(int id) => GetFloat(id.ToString());
    }

    public sealed class Shader : Object
    {
        private static readonly List<string> Ids = new List<string>();
        public static int PropertyToID(string name)
        {
            if (!Ids.Contains(name)) Ids.Add(name);
            return Ids.IndexOf(name);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        /// <summary>The one-shot clips played, with their volume scale.</summary>
        public readonly List<(AudioClip clip, float volume)> OneShots = new List<(AudioClip, float)>();

        public AudioSource() => EngineLoop.Update += Advance;

        public void Play()
        {
            time = 0f;
            isPlaying = clip != null;
        }
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => OneShots.Add((clip, volumeScale));

        /// <summary>Audio runs in real time: a clip that does not loop stops after its length.</summary>
        private void Advance()
        {
            if (!this) { EngineLoop.Update -= Advance; return; }
            if (!isPlaying) return;
            time += Time.unscaledDeltaTime;
            // Here time passes at one second per second whatever the pitch. In Unity, pitch
            // changes the playback speed.
            if (time >= clip.length)
            {
                if (loop) time -= clip.length;
                else isPlaying = false;
            }
        }
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        private Material _material;
        public Material material { get => _material ??= new Material(); set => _material = value; }
        /// <summary>
        /// Both properties return one object here. In Unity, reading material gives this renderer
        /// its own copy of the shared material.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshRenderer : Renderer { }
    public sealed class SkinnedMeshRenderer : Renderer { }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>Moves by its velocity each frame; an impulse adds to the velocity. No collisions.</summary>
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 linearVelocity { get => velocity; set => velocity = value; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;

        public Rigidbody() => EngineLoop.EarlyUpdate += Move;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // ForceMode.Acceleration falls to the last case and is divided by mass; in Unity,
            // acceleration ignores mass.
            velocity += mode == ForceMode.Impulse ? force / mass : mode == ForceMode.VelocityChange ? force : force * Time.deltaTime / mass;
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) angularVelocity += torque / mass;
        }

        public void MovePosition(Vector3 position) => transform.position = position;

        private void Move()
        {
            if (!this) { EngineLoop.EarlyUpdate -= Move; return; }
            // Unlike Unity, useGravity adds no gravity here, and angularVelocity never turns the
            // transform.
            if (!isKinematic && gameObject.activeInHierarchy) transform.position += velocity * Time.deltaTime;
        }
    }

    /// <summary>Moves by its velocity each frame. No collisions.</summary>
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public Vector2 linearVelocity { get => velocity; set => velocity = value; }
        public Vector2 position { get => transform.position; set => transform.position = value; }
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;

        public Rigidbody2D() => EngineLoop.EarlyUpdate += Move;

        public void MovePosition(Vector2 position) => transform.position = position;

        private void Move()
        {
            if (!this) { EngineLoop.EarlyUpdate -= Move; return; }
            // gravityScale and bodyType are never read, so a Static body with a velocity still
            // moves, unlike in Unity.
            if (!isKinematic && gameObject.activeInHierarchy) transform.position += (Vector3)(velocity * Time.deltaTime);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public sealed class BoxCollider : Collider { }
    public sealed class CapsuleCollider : Collider { }

    public class Collider2D : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>No shapes: the closest point is the object's own position.</summary>
        public Vector2 ClosestPoint(Vector2 position) => transform.position;
    }


    public sealed class Collision
    {
        public Collision(Collider collider) => this.collider = collider;
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Play(bool withChildren) => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Stop(bool withChildren) => isPlaying = false;
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => isPlaying = false;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
        public float scaleFactor { get; set; } = 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
