// Stand-in for the Unity engine (not the real one): camera, renderers, animation, colliders, sound and UI
// text. They hold what the scripts set; nothing is drawn, and a played sound is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Orthographic, 100 screen pixels a unit, centred on the camera.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first active object with any Camera, ignoring tags and whether it is enabled;
        /// Unity's Camera.main needs an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Find(g => g.activeInHierarchy && g.GetComponent<Camera>() != null)?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x - Screen.width / 2f) / 100, (p.y - Screen.height / 2f) / 100, p.z);
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// Rect and pivot are ignored here; Unity uses them for the sprite's area and origin.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Component
    {
        public int sortingLayerID;
        public Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) => Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class AnimationClip : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController;

        public AnimationClip this[string name]
        {
            get => clips.TryGetValue(name, out AnimationClip clip) ? clip : null;
            set => clips[name] = value;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public RuntimeAnimatorController runtimeAnimatorController;
        internal string state;
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// Only records the state name and ignores layer and time; Unity plays the state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }

    /// <summary>The stand-in's speaker prints the sound; it plays for 1 s of game time.</summary>
    public class AudioSource : Behaviour
    {
        float until = -1;
        public bool isPlaying => Time.time < until;

        public void Play()
        {
            until = Time.time + 1;
            Console.WriteLine("sound: " + name);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
