// Stand-in for the Unity engine: renderers, colliders, cameras, animation, sound and assets. No
// drawing, physics or sound output: each keeps the state the game reads.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Camera : Behaviour
    {
        public float aspect = 16f / 9f;
        public float orthographicSize = 5f;

        public static Camera[] allCameras
        {
            get { return Engine.Components(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToArray(); }
        }

        /// <summary>
        /// Returns the first enabled camera of any tag; Unity's Camera.main returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return allCameras.FirstOrDefault(); } }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        internal float length;
        internal bool playing;
        public float normalizedTime { set { time = value * length; } }
    }

    public class AnimationEvent
    {
        public int intParameter;
        public float floatParameter;
    }

    /// <summary>Plays clips by their length: isPlaying until the clip has run through, on scaled time.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        internal override Component Copy()
        {
            Animation copy = (Animation)base.Copy();
            copy.states = states.Values.ToDictionary(s => s.name, s => new AnimationState { name = s.name, length = s.length });
            return copy;
        }

        public void AddClip(AnimationClip newClip, string newName)
        {
            states[newName] = new AnimationState { name = newName, length = newClip.length };
        }

        public AnimationState this[string stateName]
        {
            get { states.TryGetValue(stateName, out AnimationState s); return s; }
        }

        public bool isPlaying { get { return states.Values.Any(s => s.playing); } }

        public bool Play()
        {
            if (clip == null) return false;
            if (!states.ContainsKey(clip.name)) AddClip(clip, clip.name);
            return Play(clip.name);
        }

        public bool Play(string animationName)
        {
            AnimationState s = this[animationName];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animationName + " could not be played because it couldn't be found!", this);
                return false;
            }
            foreach (AnimationState other in states.Values) other.playing = false;
            s.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0; }
        }

        /// <summary>
        /// Empty here, so nothing is evaluated; Unity's Sample applies the current states' poses at
        /// once.
        /// </summary>
        public void Sample() { }

        internal void Tick(float deltaTime)
        {
            foreach (AnimationState s in states.Values.Where(s => s.playing))
            {
                s.time += deltaTime * s.speed;
                if (s.time > s.length || s.time < 0) { s.playing = false; s.time = 0; }
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;
        public int frequency = 44100;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>Keeps a playback time that runs on scaled time and stops at the clip's end.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        bool playing;

        public bool isPlaying { get { return playing; } }

        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(time * clip.frequency); }
            set { time = clip == null ? 0 : value / (float)clip.frequency; }
        }

        public void Play() { playing = clip != null; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; time = 0; }
        /// <summary>
        /// Does nothing here; Unity plays the given clip once over whatever the source is already
        /// playing.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { }

        internal void Tick(float deltaTime)
        {
            if (!playing) return;
            time += deltaTime;
            if (time >= clip.length) Stop();
        }
    }

    public class Material : Object
    {
        public Texture2D mainTexture;
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public float GetFloat(int nameID) { floats.TryGetValue(nameID, out float v); return v; }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Sprite : Object { }

    public class Texture2D : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }
}
