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
        internal bool playing;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
            speed = 1f;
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
            time = 0f;
        }
    }

    /// <summary>
    /// Play and Stop here treat every state as one layer, and Play also empties the queue.
    /// </summary>
    public class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();
        List<AnimationState> queue = new List<AnimationState>();   // states waiting to play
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
                    states.Add(new AnimationState(value.name, value));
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
                foreach (AnimationState s in states)
                {
                    if (s.playing)
                    {
                        return true;
                    }
                }
                return false;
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
            states.Add(new AnimationState(newName, clip));
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = Find(name);
            return s != null ? s.clip : null;
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = Find(name);
            return s != null && s.playing;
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
            return true;
        }

        // No fading here: the named state plays at once, as with Play.
        public void CrossFade(string animation)
        {
            Play(animation);
        }

        // The named state starts from 0 once nothing else plays.
        public AnimationState CrossFadeQueued(string animation)
        {
            AnimationState s = Find(animation);
            if (s == null)
            {
                return null;
            }
            queue.Add(s);
            if (!isPlaying)
            {
                StartNextQueued();
            }
            return s;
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
            foreach (AnimationState s in states)
            {
                Advance(s, deltaTime);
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
            // With both the state and the component at Default this falls back to Once; Unity
            // would read the clip's own wrap mode, which this stub's AnimationClip lacks.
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
            next.time = 0f;
            next.playing = true;
        }

        void StopAllBut(AnimationState keep)
        {
            foreach (AnimationState s in states)
            {
                if (s != keep)
                {
                    s.Halt();
                }
            }
            queue.Clear();
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in states)
            {
                if (s.name == name)
                {
                    return s;
                }
            }
            return null;
        }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>
    /// Empty here, unlike Unity's Animator, which plays state machines; nothing in this stub drives
    /// it or calls OnStateEnter.
    /// </summary>
    public class Animator : Behaviour
    {
    }

    public struct AnimatorStateInfo
    {
    }

    public class AudioClip : Object
    {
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

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            Record(clip, transform.position);
        }

        // Records the clip at the point; nothing is played.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip == null)
            {
                return;
            }
            Record(clip, position);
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
