// Stand-in for UnityEngine's legacy animation and audio (Unity can't be had here): an Animation
// holds named states over clips that the host adds; time advances each frame and a clip that does
// not loop stops after its length. Sounds are not played: AudioSource records what it was asked.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public class AnimationClip : Object
    {
        AnimationClip()
        {
        }

        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class TrackedReference
    {
        public static implicit operator bool(TrackedReference exists)
        {
            return (object)exists != null;
        }
    }

    public class AnimationState : TrackedReference
    {
        internal Animation owner;
        internal bool playing;
        internal float fadeOut = -1f;   // seconds left of a cross-fade out; < 0 when not fading
        internal bool queued;

        AnimationState()
        {
        }

        internal AnimationState(Animation owner, string name, AnimationClip clip)
        {
            this.owner = owner;
            this.name = name;
            this.clip = clip;
            speed = 1f;
        }

        internal AnimationState CopyFor(Animation newOwner)
        {
            AnimationState copy = new AnimationState(newOwner, name, clip);
            copy.speed = speed;
            copy.time = time;
            copy.wrapMode = wrapMode;
            copy.playing = playing;
            copy.fadeOut = fadeOut;
            copy.queued = queued;
            return copy;
        }

        public string name { get; private set; }
        public AnimationClip clip { get; private set; }
        public float speed { get; set; }
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }

        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }

        internal void Halt()
        {
            playing = false;
            fadeOut = -1f;
            time = 0f;
        }
    }

    public class Animation : Behaviour
    {
        const float FadeLength = 0.3f;

        List<AnimationState> states = new List<AnimationState>();
        List<AnimationState> queue = new List<AnimationState>();   // waiting queued copies
        List<AnimationState> running = new List<AnimationState>(); // queued copies now playing
        AnimationClip defaultClip;

        public WrapMode wrapMode { get; set; }

        public AnimationClip clip
        {
            get { return defaultClip; }
            set
            {
                defaultClip = value;
                if (value != null && Find(value.name) == null)
                {
                    states.Add(new AnimationState(this, value.name, value));
                }
            }
        }

        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        public bool isPlaying
        {
            get
            {
                Own();
                foreach (AnimationState s in states)
                {
                    if (s.playing)
                    {
                        return true;
                    }
                }
                return running.Count > 0;
            }
        }

        // Host: adds (or replaces) the state `newName` over `clip`.
        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState old = Find(newName);
            if (old != null)
            {
                states.Remove(old);
            }
            states.Add(new AnimationState(this, newName, clip));
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = Find(name);
            return s != null ? s.clip : null;
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = Find(name);
            if (s != null && s.playing)
            {
                return true;
            }
            foreach (AnimationState r in running)
            {
                if (r.name == name)
                {
                    return true;
                }
            }
            return false;
        }

        public bool Play()
        {
            if (defaultClip == null)
            {
                return false;
            }
            return Play(defaultClip.name);
        }

        // Plays the state and stops the others; a state already playing goes on from where it is.
        public bool Play(string animation)
        {
            AnimationState s = Find(animation);
            if (s == null)
            {
                Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            StopAllBut(s);
            s.playing = true;
            s.fadeOut = -1f;
            return true;
        }

        // The named state starts (or goes on); the others fade out over 0.3 s and then stop.
        public void CrossFade(string animation)
        {
            AnimationState s = Find(animation);
            if (s == null)
            {
                Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!");
                return;
            }
            queue.Clear();
            foreach (AnimationState other in states)
            {
                if (other != s && other.playing && other.fadeOut < 0f)
                {
                    other.fadeOut = FadeLength;
                }
            }
            foreach (AnimationState other in running)
            {
                if (other.fadeOut < 0f)
                {
                    other.fadeOut = FadeLength;
                }
            }
            s.playing = true;
            s.fadeOut = -1f;
        }

        // A copy of the named state starts once everything before it has finished.
        public AnimationState CrossFadeQueued(string animation)
        {
            AnimationState s = Find(animation);
            if (s == null)
            {
                return null;
            }
            AnimationState copy = s.CopyFor(this);
            copy.playing = false;
            copy.fadeOut = -1f;
            copy.time = 0f;
            copy.queued = true;
            queue.Add(copy);
            if (!isPlaying)
            {
                StartNextQueued();
            }
            return copy;
        }

        public void Rewind(string name)
        {
            AnimationState s = Find(name);
            if (s != null)
            {
                s.time = 0f;
            }
        }

        public void Stop()
        {
            StopAllBut(null);
        }

        public void Stop(string name)
        {
            AnimationState s = Find(name);
            if (s != null)
            {
                s.Halt();
            }
        }

        internal override void EngineFrame(float deltaTime)
        {
            Own();
            foreach (AnimationState s in states)
            {
                Advance(s, deltaTime);
            }
            for (int i = 0; i < running.Count; i++)
            {
                Advance(running[i], deltaTime);
                if (!running[i].playing)
                {
                    running.RemoveAt(i);
                    i--;
                }
            }
            if (!isPlaying)
            {
                StartNextQueued();
            }
        }

        void Advance(AnimationState s, float deltaTime)
        {
            if (!s.playing)
            {
                return;
            }
            s.time += deltaTime * s.speed;
            if (s.fadeOut >= 0f)
            {
                s.fadeOut -= deltaTime;
                if (s.fadeOut <= 0f)
                {
                    s.Halt();
                    return;
                }
            }
            if (EffectiveWrap(s) != WrapMode.Loop && s.time >= s.length)
            {
                s.Halt();
            }
        }

        WrapMode EffectiveWrap(AnimationState s)
        {
            if (s.wrapMode != WrapMode.Default)
            {
                return s.wrapMode;
            }
            return wrapMode != WrapMode.Default ? wrapMode : WrapMode.Once;
        }

        void StartNextQueued()
        {
            if (queue.Count == 0)
            {
                return;
            }
            AnimationState next = queue[0];
            queue.RemoveAt(0);
            next.playing = true;
            running.Add(next);
        }

        void StopAllBut(AnimationState keep)
        {
            Own();
            foreach (AnimationState s in states)
            {
                if (s != keep)
                {
                    s.Halt();
                }
            }
            queue.Clear();
            running.Clear();
        }

        AnimationState Find(string name)
        {
            Own();
            foreach (AnimationState s in states)
            {
                if (s.name == name)
                {
                    return s;
                }
            }
            return null;
        }

        // A copy made by Instantiate may still share the original's states: give it its own.
        void Own()
        {
            if (states.Count > 0 && states[0].owner != this)
            {
                states = Copy(states);
                queue = Copy(queue);
                running = Copy(running);
            }
        }

        List<AnimationState> Copy(List<AnimationState> list)
        {
            List<AnimationState> copy = new List<AnimationState>();
            foreach (AnimationState s in list)
            {
                copy.Add(s.CopyFor(this));
            }
            return copy;
        }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
    }

    public struct AnimatorStateInfo
    {
    }

    public class AudioClip : Object
    {
        AudioClip()
        {
        }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        // One entry per sound asked for, in order.
        public class Played
        {
            public AudioClip clip;
            public Vector3 position;
        }

        public static readonly List<Played> played = new List<Played>();

        float playingFor;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return playingFor > 0f; }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            playingFor = clip.length;
            Record(clip, transform.position);
        }

        // Plays on a temporary object at the point, which removes itself after the clip's length.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip == null)
            {
                return;
            }
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(go, clip.length);
        }

        internal override void EngineFrame(float deltaTime)
        {
            if (playingFor > 0f)
            {
                playingFor -= deltaTime;
            }
        }

        internal static void Reset()
        {
            played.Clear();
        }

        static void Record(AudioClip clip, Vector3 position)
        {
            played.Add(new Played { clip = clip, position = position });
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[sound] {0} at ({1:0.##}, {2:0.##}, {3:0.##})",
                clip.name, position.x, position.y, position.z));
        }
    }
}
