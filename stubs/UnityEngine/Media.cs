// Part of a plain stand-in of the Unity engine: animation, audio and particle components (no real playback).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    // A playing state counts Time.time forward at its speed until the clip's length; then it stops and rewinds.
    public class AnimationState
    {
        internal AnimationClip clip;
        internal bool playing;
        float t, at, spd = 1f;

        void Sync()
        {
            if (playing)
            {
                t += (Time.time - at) * spd;
                if (t >= length || t < 0) { playing = false; t = 0; }
            }
            at = Time.time;
        }
        public float length { get { return clip.length; } }
        public float speed { get { return spd; } set { Sync(); spd = value; } }
        public float time { get { Sync(); return t; } set { Sync(); t = value; } }
        internal bool IsPlaying { get { Sync(); return playing; } }
        internal void Start() { Sync(); playing = true; }
        internal void Stop() { playing = false; t = 0; at = Time.time; }
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) { Debug.LogError("Animation.AddClip: the clip is null"); return; }
            states[newName] = new AnimationState { clip = clip };
        }

        public AnimationState this[string name] { get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; } }

        // As in Unity, the other clips stop and a clip already playing goes on from where it is.
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in states.Values) if (o != s) o.Stop();
            if (!s.IsPlaying) s.Start();
            return true;
        }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Stop(); }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.IsPlaying; }
        public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.IsPlaying) return true; return false; } }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public float pitch = 1f;
        internal bool playing;
        /// <summary>
        /// Play only sets a flag here. Unity starts audio output from the source's clip.
        /// </summary>
        public void Play() { playing = true; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
        /// <summary>
        /// The clip is ignored and no sound plays in this stub, unlike Unity, where PlayOneShot
        /// plays the given clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public class EllipsoidParticleEmitter : ParticleEmitter { }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        internal int emitted;
        public void Emit() { emitted++; }
    }
}
