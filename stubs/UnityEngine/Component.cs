// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the component side of the object
// tree, enabling, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized]
        internal GameObject go;
        [NonSerialized]
        internal bool awoken, enableCalled, started, startQueued;
        [NonSerialized]
        MessageSet messages;

        internal MessageSet Messages
        {
            get { return messages ?? (messages = MessageSet.For(GetType())); }
        }

        // Hooks for the engine's own components, called where Unity would send the message.
        internal virtual void OnEngineAwake()
        {
        }

        internal virtual void OnEngineEnable()
        {
        }

        internal virtual void OnEngineDisable()
        {
        }

        internal virtual void OnEngineDestroy()
        {
        }

        internal virtual void OnEngineAnimate()
        {
        }

        public GameObject gameObject
        {
            get
            {
                if (destroyed)
                {
                    throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
                }
                return go;
            }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        /// <summary>
        /// Unlike gameObject, name and tag skip the destroyed check and read the GameObject even
        /// after destruction, where Unity throws MissingReferenceException.
        /// </summary>
        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return go.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && go != null && go.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = Engine.CallByName(this, methodName) as IEnumerator;
            return routine == null ? null : Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutine(this, routine, null);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutine(this, null, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    /// <summary>The per-frame messages a script type declares, found once per type.</summary>
    internal sealed class MessageSet
    {
        static readonly System.Collections.Generic.Dictionary<Type, MessageSet> cache = new System.Collections.Generic.Dictionary<Type, MessageSet>();

        public System.Reflection.MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;

        public static MessageSet For(Type type)
        {
            MessageSet set;
            if (!cache.TryGetValue(type, out set))
            {
                bool script = typeof(MonoBehaviour).IsAssignableFrom(type);
                set = new MessageSet();
                if (script)
                {
                    set.Awake = Engine.FindMethod(type, "Awake", 0);
                    set.OnEnable = Engine.FindMethod(type, "OnEnable", 0);
                    set.Start = Engine.FindMethod(type, "Start", 0);
                    set.Update = Engine.FindMethod(type, "Update", 0);
                    set.LateUpdate = Engine.FindMethod(type, "LateUpdate", 0);
                    set.FixedUpdate = Engine.FindMethod(type, "FixedUpdate", 0);
                    set.OnDisable = Engine.FindMethod(type, "OnDisable", 0);
                    set.OnDestroy = Engine.FindMethod(type, "OnDestroy", 0);
                }
                cache[type] = set;
            }
            return set;
        }
    }
}
