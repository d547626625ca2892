// Stand-in for Unity's built-in components (namespace UnityEngine): Camera, Animation with clips
// and their events, Renderer/Material, ParticleSystem, AudioSource and MeshFilter. Nothing is
// drawn or heard; animations keep time and send their events.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The Camera on the first active object tagged MainCamera.
        public static Camera main
        {
            get { return Engine.Scene().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public int intParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public class AnimationState
    {
        public string name;
    }

    /// <summary>
    /// Plays one clip at a time; the clip's events are sent to this object as its time passes
    /// them, and the clip stops at its end.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationClip> _clips = new List<AnimationClip>();
        private AnimationClip _playing;
        private float _time;
        public AnimationClip clip;

        public void AddClip(AnimationClip newClip, string newName)
        {
            newClip.name = newName;
            _clips.Add(newClip);
        }

        public AnimationClip GetClip(string name)
        {
            return _clips.FirstOrDefault(c => c.name == name);
        }

        public bool IsPlaying(string name)
        {
            return _playing != null && _playing.name == name;
        }

        public void Play()
        {
            Begin(clip);
        }

        public void Play(string animation)
        {
            Begin(GetClip(animation));
        }

        public void CrossFade(string animation)
        {
            // The stub switches at once with no blend, whereas Unity fades from the current clip
            // to the new one over a default 0.3 seconds.
            Begin(GetClip(animation));
        }

        public void Stop()
        {
            _playing = null;
        }

        public IEnumerator GetEnumerator()
        {
            return _clips.Select(c => new AnimationState { name = c.name }).GetEnumerator();
        }

        private void Begin(AnimationClip c)
        {
            if (c == null) return;
            _playing = c;
            _time = -1f;
        }

        private void Update()
        {
            var c = _playing;
            if (c == null) return;
            var from = _time;
            _time = System.Math.Max(_time, 0f) + Time.deltaTime;
            foreach (var e in c.events.Where(e => e.time > from && e.time <= _time).ToList())
                gameObject.SendMessage(e.functionName, e.stringParameter ?? (object)e.intParameter);
            if (_playing == c && _time >= c.length) _playing = null;
        }
    }

    public class Material
    {
        public Color color;

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
        }
    }

    public class Renderer : Component
    {
        private Material _material;
        public bool enabled = true;

        public Material material
        {
            get { return _material ?? (_material = new Material()); }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Play(bool withChildren)
        {
            // withChildren is ignored and only this system starts, whereas Unity with true also
            // plays the child particle systems.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;

        public void Play()
        {
        }
    }

    public class MeshFilter : Component
    {
    }
}
