// Stand-in for the Unity engine: legacy Animation and Mecanim Animator. Nothing is sampled or moved:
// Animation tracks which clip plays (a queued clip plays only when none does; clips never end), and Animator
// stores its parameters and the state the host plays, whose normalizedTime grows with Time.time,
// and a transition to a next state when the host plays one. There are no state machines, layers or blending.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal AnimationClip() { }

        /// <summary>
        /// A clip lasts one second unless the host gives a length, unlike Unity, where the length
        /// comes from the clip's keys.
        /// </summary>
        public float length { get; internal set; } = 1f;
    }

    public class AnimationState
    {
        internal AnimationState() { }

        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        internal AnimationClip[] clips = new AnimationClip[0];
        internal Dictionary<string, AnimationState> states;
        internal string playing;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                if (FindClip(name) == null) return null;
                if (states == null) states = new Dictionary<string, AnimationState>();
                AnimationState state;
                if (!states.TryGetValue(name, out state)) states[name] = state = new AnimationState();
                return state;
            }
        }

        // Adds a clip the way the inspector would; the first one becomes the default clip.
        internal void AddClip(AnimationClip animationClip)
        {
            Array.Resize(ref clips, clips.Length + 1);
            clips[clips.Length - 1] = animationClip;
            if (clip == null) clip = animationClip;
        }

        private AnimationClip FindClip(string name)
        {
            foreach (AnimationClip animationClip in clips)
                if (animationClip != null && animationClip.name == name) return animationClip;
            return null;
        }

        public bool Play()
        {
            if (clip == null) return false;
            playing = clip.name;
            return true;
        }

        public bool Play(string animation)
        {
            if (FindClip(animation) == null) return false;
            playing = animation;
            return true;
        }

        public AnimationState PlayQueued(string animation)
        {
            return PlayQueued(animation, QueueMode.CompleteOthers);
        }

        /// <summary>
        /// The queue mode is ignored and the clip's own state is returned, unlike Unity, which
        /// queues and returns a copy of the state.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            AnimationState state = this[animation];
            if (state == null) return null;
            if (playing == null) playing = animation;
            return state;
        }

        public void Stop()
        {
            playing = null;
        }
    }

    public struct AnimatorStateInfo
    {
        private int hash;
        private float time;

        internal AnimatorStateInfo(int nameHash, float normalizedTime)
        {
            hash = nameHash;
            time = normalizedTime;
        }

        public int nameHash { get { return hash; } }
        public float normalizedTime { get { return time; } }
    }

    public struct AnimatorTransitionInfo
    {
        private float time;

        internal AnimatorTransitionInfo(float normalizedTime)
        {
            time = normalizedTime;
        }

        public float normalizedTime { get { return time; } }
    }

    public class Animator : Behaviour
    {
        internal HashSet<string> triggers;
        internal Dictionary<string, float> floats;
        internal Dictionary<string, bool> bools;
        internal Dictionary<string, int> integers;
        internal int stateHash;
        internal float stateStartTime;
        internal float stateLength = 1f;
        internal bool inTransition { get; set; }
        internal int nextStateHash;
        internal float transitionStartTime;
        internal float transitionLength = 1f;

        public bool applyRootMotion { get; set; } = true;

        public static int StringToHash(string name)
        {
            // FNV-1a over the UTF-8 bytes of the full name.
            uint hash = 2166136261;
            foreach (byte value in Encoding.UTF8.GetBytes(name))
                hash = unchecked((hash ^ value) * 16777619);
            return unchecked((int)hash);
        }

        /// <summary>
        /// A trigger stays set for good here, unlike Unity, where a transition that uses it clears
        /// it.
        /// </summary>
        public void SetTrigger(string name)
        {
            if (triggers == null) triggers = new HashSet<string>();
            triggers.Add(name);
        }

        public void SetFloat(string name, float value)
        {
            if (floats == null) floats = new Dictionary<string, float>();
            floats[name] = value;
        }

        public void SetBool(string name, bool value)
        {
            if (bools == null) bools = new Dictionary<string, bool>();
            bools[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            if (integers == null) integers = new Dictionary<string, int>();
            integers[name] = value;
        }

        public void Play(string stateName)
        {
            stateHash = StringToHash(stateName);
            stateStartTime = Time.time;
            inTransition = false;
        }

        /// <summary>
        /// The layer index is ignored; every layer gives the one state the host plays.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (stateHash == 0) return default(AnimatorStateInfo);
            return new AnimatorStateInfo(stateHash, (Time.time - stateStartTime) / stateLength);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            // The next state's normalizedTime stays 0 here, unlike Unity, where it advances during
            // the transition.
            return inTransition ? new AnimatorStateInfo(nextStateHash, 0) : default(AnimatorStateInfo);
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            return new AnimatorTransitionInfo(inTransition ? (Time.time - transitionStartTime) / transitionLength : 0);
        }

        public bool IsInTransition(int layerIndex)
        {
            return inTransition;
        }
    }
}
