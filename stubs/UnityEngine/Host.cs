/*
 * NOT Unity's API: the host side of the engine stand-in, used only by the start program and the
 * tests to do what the Unity player would: run frames, set input, make prefabs and placeholder
 * assets, set dataPath and the frame time, seed Random, see the level asked for and whether Quit
 * was called, build a Collision2D, play animator states and transitions, and clear the scene between tests.
 * src/ never calls it.
 */
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Unscaled seconds one frame lasts (0.02 unless set).</summary>
        public static float FrameTime
        {
            get { return Time.hostFrameTime; }
            set { Time.hostFrameTime = value; }
        }

        public static string DataPath
        {
            get { return Application.dataFolder; }
            set { Application.dataFolder = value; }
        }

        public static int FrameCount { get { return Engine.frameCount; } }

        /// <summary>The last level that LoadLevel asked for and the end of a frame loaded, or null.</summary>
        public static string LevelLoaded { get { return Engine.levelsLoaded.LastOrDefault(); } }

        public static bool QuitAsked { get { return Engine.quitRequested; } }

        public static void Frame()
        {
            Engine.Frame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame();
        }

        /// <summary>Runs frames for the given unscaled seconds.</summary>
        public static void Run(float seconds)
        {
            Frames(Mathf.RoundToInt(seconds / FrameTime));
        }

        /// <summary>Runs frames until the condition holds (checked before each frame); false if it never did within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Engine.Frame();
            }
            return condition();
        }

        public static void Key(KeyCode key, bool held)
        {
            if (held) Input.keys.Add(key); else Input.keys.Remove(key);
        }

        public static void Button(string name, bool held)
        {
            if (held) Input.buttons.Add(name); else Input.buttons.Remove(name);
        }

        public static void Axis(string name, float value)
        {
            Input.axes[name] = value;
        }

        /// <summary>Holds the key for one frame, then releases it and runs one more frame.</summary>
        public static void Press(KeyCode key)
        {
            Key(key, true);
            Frame();
            Key(key, false);
            Frame();
        }

        public static void PressButton(string name)
        {
            Button(name, true);
            Frame();
            Button(name, false);
            Frame();
        }

        public static void Mouse(Vector3 position)
        {
            Input.mouse = position;
        }

        /// <summary>Sets the touches of the coming frames, as (x, y, phase) in pixels.</summary>
        public static void Touches(params (float x, float y, TouchPhase phase)[] touches)
        {
            Input.touches.Clear();
            foreach (var t in touches) Input.touches.Add(new Touch { touchPosition = new Vector2(t.x, t.y), touchPhase = t.phase });
        }

        /// <summary>Makes an object that stands for a prefab: not in the scene, while Instantiate of it gives a live clone. Build its children after this call.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.prefab = true;
            return go;
        }

        /// <summary>A blank placeholder asset (Sprite, AudioClip, AnimationClip, Material, PhysicsMaterial2D).</summary>
        public static T Asset<T>(string name) where T : Object
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            return asset;
        }

        public static AnimationClip Clip(Animation animation, string name, float length = 1f)
        {
            var clip = Asset<AnimationClip>(name);
            clip.length = length;
            animation.AddClip(clip);
            return clip;
        }

        public static string PlayingClip(Animation animation)
        {
            return animation.playing;
        }

        /// <summary>Plays an animator state by its full name ("Base Layer.Idle"), as the controller asset would.</summary>
        public static void PlayState(Animator animator, string fullName, float length = 1f)
        {
            animator.Play(fullName);
            animator.stateLength = length;
        }

        public static bool TriggerSet(Animator animator, string name)
        {
            return animator.triggers != null && animator.triggers.Contains(name);
        }

        public static float FloatParameter(Animator animator, string name)
        {
            float value;
            return animator.floats != null && animator.floats.TryGetValue(name, out value) ? value : 0f;
        }

        public static int Emitted(ParticleSystem particles)
        {
            return particles.emitted;
        }

        public static ContactPoint2D Contact(Vector2 point, Vector2 normal)
        {
            return new ContactPoint2D { point = point, normal = normal };
        }

        public static Collision2D Collision(GameObject other, params ContactPoint2D[] contacts)
        {
            return new Collision2D { other = other, contactPoints = contacts };
        }

        /// <summary>Sends a message with an argument to every script of the object, as the engine does for triggers and collisions.</summary>
        public static void Send(GameObject target, string message, object value)
        {
            Engine.Send(target, message, value, true, false);
        }

        public static LayerMask Mask(int value)
        {
            return new LayerMask(value);
        }

        public static void Seed(int seed)
        {
            Random.Seed(seed);
        }

        /// <summary>Destroys every object, prefabs and kept ones too, and resets time, input and the engine's flags.</summary>
        public static void Reset()
        {
            Engine.inFrame = true;
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.transform.parentTransform == null) Engine.DestroyNow(go);
            Engine.objects.Clear();
            Engine.components.Clear();
            Engine.coroutines.Clear();
            Engine.pendingDestroy.Clear();
            Engine.timedDestroy.Clear();
            Engine.errors.Clear();
            Engine.inFrame = false;
            Engine.levelsLoaded.Clear();
            Engine.levelRequested = null;
            Engine.quitRequested = false;
            Engine.frameCount = 0;
            Time.Reset();
            Input.Reset();
            AudioListener.pause = false;
            Random.Seed(0);
        }

        /// <summary>Starts a transition from the state that plays to the named one, over length seconds, as the controller would; PlayState ends it.</summary>
        public static void PlayTransition(Animator animator, string nextFullName, float length = 1f)
        {
            animator.inTransition = true;
            animator.nextStateHash = Animator.StringToHash(nextFullName);
            animator.transitionStartTime = Time.time;
            animator.transitionLength = length;
        }
    }
}
