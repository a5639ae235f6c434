// Plain stand-in for the Unity engine's audio, animation, particles, video and art assets: state the code and the host set and read, timed by the frame clock.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool loop;
        public bool playOnAwake = true;
        public float minDistance = 1;
        public float maxDistance = 500;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float startedAt, pausedAt;

        /// <summary>
        /// Playback end is judged on unscaled time with pitch ignored, unlike Unity, where pitch
        /// changes how fast and so how long a clip plays.
        /// </summary>
        public bool isPlaying => playing && !paused && enabled && clip != null && (loop || Time.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            paused = false;
            startedAt = Time.unscaledTime;
        }

        public void Pause()
        {
            if (paused) return;
            paused = true;
            pausedAt = Time.unscaledTime;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt += Time.unscaledTime - pausedAt;
        }

        void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }
    }

    public enum HumanBodyBones { Hips, LeftFoot, RightFoot, Head }

    public struct AnimatorStateInfo
    {
        internal string state, stateTag;
        public bool IsName(string name) => state == name;
        public bool IsTag(string tag) => stateTag == tag;
    }

    /// <summary>Keeps parameters; clips are not played: the host sets the current state and sends animation events.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        public string state = "";
        public string stateTag = "";
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        /// <summary>
        /// The layer index is ignored: every layer reports the same host-set state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state, stateTag = stateTag };

        public Transform GetBoneTransform(HumanBodyBones bone)
        {
            // The bone is found as a child named like the enum value, unlike Unity, which uses the
            // humanoid avatar's bone mapping.
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
                if (t.name == bone.ToString()) return t;
            return null;
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    /// <summary>Emits for its duration (or until stopped, when it loops); alive until its last particles' lifetime has passed.</summary>
    public class ParticleSystem : Behaviour
    {
        public bool playOnAwake = true;
        public bool loop;
        public float duration = 1;
        public float lifetime = 1;
        [NonSerialized] float emissionEnd = float.NegativeInfinity;

        public void Play() => emissionEnd = loop ? float.PositiveInfinity : Time.time + duration;

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            // withChildren is ignored here, unlike Unity, which also stops child systems when it
            // is true.
            emissionEnd = Mathf.Min(emissionEnd, stopBehavior == ParticleSystemStopBehavior.StopEmitting ? Time.time : float.NegativeInfinity);
        }

        public bool IsAlive() => Time.time < emissionEnd + lifetime;

        void OnEnable()
        {
            if (playOnAwake) Play();
        }
    }

    public class Light : Behaviour { }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material material;
    }

    public class Sprite : Object { }

    /// <summary>Art is not here: an asset is a blank placeholder named after its path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object, new()
        {
            // A missing asset never gives null here, unlike Unity: any path yields a blank object,
            // made once per path and reused.
            if (!loaded.TryGetValue(path, out Object asset)) loaded[path] = asset = new T { name = path };
            return (T)asset;
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name) => Resources.Load<Sprite>(this.name + "/" + name);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Returns true for any name, unlike Unity, which returns false when the parameter is
            // not exposed.
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; }
        public ulong frameCount { get; }

        public VideoClip(string name, double length, ulong frameCount)
        {
            this.name = name;
            this.length = length;
            this.frameCount = frameCount;
        }
    }

    /// <summary>Plays its clip on the frame clock: frame follows time, loopPointReached fires when the clip has passed.</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public VideoClip clip;
        public bool playOnAwake = true;
        public event EventHandler loopPointReached;
        [NonSerialized] double time;

        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public long frame => clip == null ? 0 : (long)(time / clip.length * clip.frameCount);

        public void Play()
        {
            // Preparation is instant here, unlike Unity, where a player prepares its clip over
            // time before playing.
            isPrepared = isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        void OnEnable()
        {
            if (playOnAwake) Play();
        }

        void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (time < clip.length) return;
            time = clip.length;
            isPlaying = false;
            loopPointReached?.Invoke(this);
        }
    }
}
