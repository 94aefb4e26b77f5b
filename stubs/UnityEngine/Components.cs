// Stand-in for Unity's built-in components and assets (Camera, Animator, colliders, Rigidbody,
// CanvasGroup, AudioSource, ScriptableObject) and blank placeholders for art (Texture2D, Sprite,
// Material, AudioClip). Nothing is drawn or heard: an AudioSource keeps what it last played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public class Animator : Behaviour
    {
    }

    public class Rigidbody : Component
    {
    }

    public class Collider : Behaviour
    {
        public bool isTrigger { get; set; }

        internal virtual Vector3 HalfSize => Vector3.zero;

        // Boxes around the transforms' positions, aligned to the axes.
        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position, e = HalfSize + other.HalfSize;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 HalfSize => size * 0.5f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>The clip last played, by Play or PlayOneShot, and its volume scale.</summary>
        public AudioClip LastPlayed { get; private set; }
        public float LastVolumeScale { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            LastPlayed = clip;
            LastVolumeScale = 1f;
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            LastPlayed = clip;
            LastVolumeScale = volumeScale;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Asset : Object
    {
        public Asset(string name) => this.name = name;
    }

    public class Texture2D : Asset
    {
        public Texture2D(string name) : base(name)
        {
        }
    }

    public class Sprite : Asset
    {
        public Sprite(string name) : base(name)
        {
        }
    }

    public class Material : Asset
    {
        public Material(string name) : base(name)
        {
        }
    }

    public class AudioClip : Asset
    {
        public AudioClip(string name) : base(name)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public AudioMixer(string name) => this.name = name;

        public bool SetFloat(string name, float value)
        {
            // Stores any name and returns true; Unity's mixer returns false for a name it does not
            // expose. GetFloat gives false, with 0, for a name never set.
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }
}
