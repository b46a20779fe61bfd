// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.SceneManagement: UI components
// that hold their values, button events, and scene loading through builders that the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        internal List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(call => call());
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public bool enabled = true;
        public float fillAmount = 1f;
        // Placeholder sprites have no size of their own.
        public void SetNativeSize() { }
    }

    public class Text : Component
    {
        public string text = string.Empty;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static Dictionary<int, Action> builders = new Dictionary<int, Action>();

        /// <summary>Set by the host: the builder that creates scene index.</summary>
        public static void Register(int index, Action builder) => builders[index] = builder;

        /// <summary>At the end of the frame, destroys every object not kept by DontDestroyOnLoad and builds the scene.</summary>
        public static AsyncOperation LoadSceneAsync(int index)
        {
            var operation = new AsyncOperation();
            EngineLoop.pendingLoad = () =>
            {
                foreach (GameObject g in GameObject.all.Where(g => g.transform.parent is null && !g.persistent && !g.isPrefab).ToArray())
                    g.Kill();
                builders[index]();
                operation.isDone = true;
            };
            return operation;
        }
    }
}
