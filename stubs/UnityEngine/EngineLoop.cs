// Stand-in for Unity's player loop: the host (example/ or a test) steps frames of a fixed 0.02 s.
// Each frame runs Start, Update, tweens, Invoke timers, coroutines, then a pending scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float frame = 0.02f;
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static List<(float at, Action action)> timers = new List<(float, Action)>();
        internal static Action pendingLoad;
        static bool away;

        internal static void Later(float delay, Action action) => timers.Add((Time.time + delay, action));

        public static void Step()
        {
            // On a phone the game runs no frames while the app is in the background.
            if (away)
                return;
            Time.time += frame;
            behaviours.RemoveAll(b => b.destroyed);
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.Live && !b.started)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.Live && b.started)
                    b.Call("Update");
            }
            DG.Tweening.Tweener.UpdateAll(frame);
            foreach ((float at, Action action) timer in timers.Where(t => t.at <= Time.time + 0.001f).ToArray())
            {
                timers.Remove(timer);
                timer.action();
            }
            foreach ((MonoBehaviour owner, IEnumerator routine) c in coroutines.ToArray())
            {
                bool waiting = c.routine.Current is AsyncOperation operation && !operation.isDone;
                if (!c.owner.Live || !waiting && !c.routine.MoveNext())
                    coroutines.Remove(c);
            }
            Action load = pendingLoad;
            pendingLoad = null;
            load?.Invoke();
            Input.keyDown = null;
        }

        /// <summary>The app loses (false) or regains (true) focus, as when the player leaves it and comes back.</summary>
        public static void Focus(bool focus)
        {
            away = !focus;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.Live)
                {
                    b.Call("OnApplicationPause", !focus);
                    b.Call("OnApplicationFocus", focus);
                }
            }
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.001f; t += frame)
                Step();
        }

        /// <summary>For tests: destroys every object, persistent ones and prefabs too, and clears the loop.</summary>
        public static void Reset()
        {
            foreach (GameObject g in GameObject.all.ToArray())
                g.Kill();
            behaviours.Clear();
            coroutines.Clear();
            timers.Clear();
            DG.Tweening.Tweener.active.Clear();
            pendingLoad = null;
            away = false;
            Time.time = 0f;
            Application.quitRequested = false;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => EngineLoop.frame;
    }
}
