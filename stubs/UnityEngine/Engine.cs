// A stand-in for the Unity engine: animation, sound, logging, time, chance, input and the
// application, with only the members that src/ calls, plus the few that let a host play the
// engine's part. There is no renderer, no sound device and no input device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Host: the controller asset is not written. exits holds the state that a state moves on to
        // at the animator's next Update, as its clip ends; events the method that a state sends to
        // its object as it starts.
        public readonly Dictionary<string, string> exits = new Dictionary<string, string>();
        public readonly Dictionary<string, string> events = new Dictionary<string, string>();
        // Host: the state playing now.
        public string state { get; private set; } = "";

        public void Play(string stateName)
        {
            state = stateName;
            if (events.TryGetValue(stateName, out string method))
            {
                gameObject.SendMessage(method);
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }

        private void Update()
        {
            if (exits.TryGetValue(state, out string next))
            {
                Play(next);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        public AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    public class AudioClip
    {
        public string name;

        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        // There is no sound device: it prints which clip plays.
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine(name + " plays " + clip.name);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        // There is no renderer: nothing is drawn.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    public static class Time
    {
        // Host: set by the host for each frame.
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // max is left out.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Input
    {
        private static HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();

        // Host: there is no input device. The host sets the axis values, and says which keys and
        // buttons are held as each frame begins.
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void NextFrame(params string[] names)
        {
            heldBefore = held;
            held = new HashSet<string>(names);
        }

        public static bool anyKey => held.Count > 0;

        public static bool GetKey(string name)
        {
            return held.Contains(name);
        }

        public static bool GetButton(string buttonName)
        {
            return held.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return held.Contains(buttonName) && !heldBefore.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return !held.Contains(buttonName) && heldBefore.Contains(buttonName);
        }

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0;
        }
    }

    public static class Application
    {
        // Host: raised by Quit, so that the host ends.
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }
}
