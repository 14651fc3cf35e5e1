// Stand-in for the Unity player loop: the host-side calls (Reset, Frame, Run, CreatePrefab) and
// the messages Unity sends in its order: Awake/OnEnable, Start, FixedUpdate, Update, coroutines,
// animation, LateUpdate, OnDisable and OnDestroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances game time by exactly this step in this stub, unlike Unity, where
        /// deltaTime follows the measured length of each frame; Run(1f) thus runs
        /// Mathf.RoundToInt(1 / (1/60)) = 60 frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<GameObject> deferredWake = new List<GameObject>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static int deferDepth;
        static float fixedAccumulator;

        internal static readonly List<Object> Assets = new List<Object>();

        /// <summary>Errors and exceptions logged since the last Reset, for tests to read.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Runs after each frame; the host uses it to feed the devices.</summary>
        public static event Action FrameEnded;

        class PendingInvoke
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
        }

        /// <summary>Destroys every object and clears all engine state, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && go.tr.parent == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (Object asset in Assets.ToArray())
            {
                DestroyNow(asset);
            }
            gameObjects.Clear();
            components.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            timedDestroys.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            deferredWake.Clear();
            Assets.Clear();
            Errors.Clear();
            deferDepth = 0;
            fixedAccumulator = 0f;
            FrameEnded = null;
            Time.Reset();
            SceneManager.Reset();
            Application.Reset();
            PlayerPrefs.Reload();
            Physics.Reset();
        }

        /// <summary>Runs frames until the given seconds of unscaled game time have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>A GameObject that stands for a prefab asset: it gets no messages and is found by no Find call.</summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isAsset = true;
            go.MoveToScene(null);
            return go;
        }

        /// <summary>Host side: prints one tagged line as the stand-ins do, e.g. "[menu] Pause shown".</summary>
        public static void Print(string tag, string text)
        {
            Debug.Print(tag, text);
        }

        /// <summary>Runs one frame of 1/60 s of real time.</summary>
        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                RunStarts();
                ForEachActive(c => Call(c, c.Messages.FixedUpdate));
                Physics.Step(Time.fixedDeltaTime);
                ResumeCoroutines(Coroutine.Wait.FixedUpdate);
                Time.EndFixedStep();
            }
            RunStarts();
            ForEachActive(c => Call(c, c.Messages.Update));
            RunInvokes();
            ResumeCoroutines(Coroutine.Wait.Frame);
            ForEachActive(c => c.OnEngineAnimate());
            ForEachActive(c => Call(c, c.Messages.LateUpdate));
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            ProcessDestroys();
            SceneManager.ProcessLoads();
            ProcessDestroys();
            if (FrameEnded != null)
            {
                FrameEnded();
            }
        }

        static void ForEachActive(Action<Component> action)
        {
            Component[] snapshot = components.ToArray();
            foreach (Component c in snapshot)
            {
                Behaviour b = c as Behaviour;
                if (!c.destroyed && c.started && (b == null || b.enabled) && c.go.activeInHierarchy)
                {
                    action(c);
                }
            }
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                Behaviour[] starting = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Behaviour b in starting)
                {
                    if (!b.destroyed && !b.started && b.enabled && b.go.activeInHierarchy)
                    {
                        b.started = true;
                        Call(b, b.Messages.Start);
                    }
                    else if (!b.destroyed && !b.started)
                    {
                        b.startQueued = false;
                    }
                }
            }
        }

        static void Call(Component target, MethodInfo method)
        {
            if (method != null)
            {
                Invoke(target, method, null);
            }
        }

        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a message by name, as Unity does for Awake, OnTriggerEnter, SendMessage and animation events.</summary>
        internal static void SendMessage(Object target, string name, object arg = null)
        {
            MethodInfo method = FindMethod(target.GetType(), name, 1);
            if (method != null && (arg == null || method.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
            {
                Invoke(target, method, new object[] { arg });
                return;
            }
            method = FindMethod(target.GetType(), name, 0);
            if (method != null)
            {
                Invoke(target, method, null);
            }
        }

        internal static object CallByName(Object target, string name)
        {
            MethodInfo method = FindMethod(target.GetType(), name, 0);
            return method == null ? null : Invoke(target, method, null);
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
            go.sceneData = SceneManager.SceneForNewObjects;
            if (deferDepth > 0)
            {
                deferredWake.Add(go);
            }
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && !go.isAsset)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> LiveObjects(Type type, bool includeInactiveAndAssets)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (Object asset in Assets.ToArray())
                {
                    if (!asset.destroyed && type.IsInstanceOfType(asset))
                    {
                        yield return asset;
                    }
                }
                yield break;
            }
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed || (!includeInactiveAndAssets && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type == typeof(GameObject) || type == typeof(Object))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static Object[] TypedArray(Type type, IEnumerable<Object> objects)
        {
            List<Object> found = new List<Object>(objects);
            Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(typed);
            return typed;
        }

        internal static IEnumerable<T> LiveComponents<T>() where T : Component
        {
            foreach (Component c in components.ToArray())
            {
                T typed = c as T;
                if (typed != null && !c.destroyed && c.go.activeInHierarchy)
                {
                    yield return typed;
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            components.Add(c);
            if (deferDepth == 0 && c.go.activeInHierarchy)
            {
                Wake(c);
            }
        }

        static void Wake(Component c)
        {
            if (c.destroyed || c.awoken)
            {
                return;
            }
            c.awoken = true;
            c.OnEngineAwake();
            if (c is MonoBehaviour)
            {
                Call(c, c.Messages.Awake);
            }
            Behaviour b = c as Behaviour;
            if (!c.destroyed && c.go.activeInHierarchy && (b == null || b.enabled))
            {
                Enable(c);
            }
        }

        static void Enable(Component c)
        {
            if (c.enableCalled)
            {
                return;
            }
            c.enableCalled = true;
            c.OnEngineEnable();
            Behaviour b = c as Behaviour;
            if (c is MonoBehaviour)
            {
                Call(c, c.Messages.OnEnable);
            }
            if (b != null && !b.started && !b.startQueued)
            {
                b.startQueued = true;
                pendingStart.Add(b);
            }
            else if (b == null)
            {
                c.started = true;
            }
        }

        static void Disable(Component c)
        {
            if (!c.enableCalled)
            {
                return;
            }
            c.enableCalled = false;
            if (c is MonoBehaviour)
            {
                Call(c, c.Messages.OnDisable);
            }
            c.OnEngineDisable();
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.destroyed || !b.go.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Enable(b);
            }
            else
            {
                Disable(b);
            }
        }

        static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.tr.children.ToArray())
            {
                Subtree(child.go, into);
            }
        }

        internal static void HierarchyActivationChanged(GameObject go, bool wasActive)
        {
            bool nowActive = go.activeInHierarchy;
            if (wasActive == nowActive)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Subtree(go, tree);
            foreach (GameObject member in tree)
            {
                if (member.destroyed)
                {
                    continue;
                }
                foreach (Component c in member.components.ToArray())
                {
                    if (nowActive)
                    {
                        if (deferDepth > 0 || !member.activeInHierarchy)
                        {
                            continue;
                        }
                        if (!c.awoken)
                        {
                            Wake(c);
                        }
                        else if (!(c is Behaviour) || ((Behaviour)c).enabled)
                        {
                            Enable(c);
                        }
                    }
                    else
                    {
                        Disable(c);
                        if (c is MonoBehaviour)
                        {
                            StopCoroutines((MonoBehaviour)c);
                        }
                    }
                }
            }
        }

        /// <summary>Objects made while a scene is built wake together once it is complete, as a loaded scene does.</summary>
        internal static void BeginDeferWake()
        {
            deferDepth++;
        }

        internal static void EndDeferWake()
        {
            deferDepth--;
            if (deferDepth > 0)
            {
                return;
            }
            GameObject[] waking = deferredWake.ToArray();
            deferredWake.Clear();
            foreach (GameObject go in waking)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.awoken)
                    {
                        Wake(c);
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
            }
            else if (!pendingDestroys.Contains(obj))
            {
                pendingDestroys.Add(obj);
            }
        }

        static void ProcessDestroys()
        {
            for (int i = timedDestroys.Count - 1; i >= 0; i--)
            {
                if (timedDestroys[i].Key <= Time.time)
                {
                    pendingDestroys.Add(timedDestroys[i].Value);
                    timedDestroys.RemoveAt(i);
                }
            }
            while (pendingDestroys.Count > 0)
            {
                Object[] destroying = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object obj in destroying)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                Subtree(go, tree);
                foreach (GameObject member in tree)
                {
                    foreach (Component c in member.components.ToArray())
                    {
                        Disable(c);
                    }
                }
                foreach (GameObject member in tree)
                {
                    foreach (Component c in member.components.ToArray())
                    {
                        FinishComponent(c);
                    }
                    member.destroyed = true;
                    gameObjects.Remove(member);
                }
                if (go.tr.parent != null)
                {
                    go.tr.parent.children.Remove(go.tr);
                }
            }
            else if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                Disable(component);
                FinishComponent(component);
                component.go.components.Remove(component);
            }
            else
            {
                SendMessage(obj, "OnDisable");
                SendMessage(obj, "OnDestroy");
                obj.destroyed = true;
                Assets.Remove(obj);
            }
        }

        static void FinishComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour)
            {
                StopCoroutines((MonoBehaviour)c);
                CancelInvoke((MonoBehaviour)c, null);
                if (c.awoken)
                {
                    Call(c, c.Messages.OnDestroy);
                }
            }
            c.OnEngineDestroy();
            c.destroyed = true;
            components.Remove(c);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine c)
        {
            if (c.finished)
            {
                return;
            }
            c.lastStepFrame = Time.frameCount;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            object current = c.routine.Current;
            c.until = null;
            c.child = null;
            if (current is WaitForSeconds)
            {
                c.wait = Coroutine.Wait.Seconds;
                c.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
            }
            else if (current is WaitForSecondsRealtime)
            {
                c.wait = Coroutine.Wait.RealSeconds;
                c.resumeAt = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)current).waitTime;
            }
            else if (current is WaitForFixedUpdate)
            {
                c.wait = Coroutine.Wait.FixedUpdate;
            }
            else if (current is WaitForEndOfFrame)
            {
                c.wait = Coroutine.Wait.EndOfFrame;
            }
            else if (current is Coroutine)
            {
                c.wait = Coroutine.Wait.Child;
                c.child = (Coroutine)current;
                if (c.child.finished)
                {
                    c.wait = Coroutine.Wait.Frame;
                }
            }
            else if (current is IEnumerator)
            {
                c.wait = Coroutine.Wait.Child;
                c.child = StartCoroutine(c.owner, (IEnumerator)current);
                if (c.child == null || c.child.finished)
                {
                    c.wait = Coroutine.Wait.Frame;
                }
            }
            else if (current is CustomYieldInstruction)
            {
                c.wait = Coroutine.Wait.Until;
                CustomYieldInstruction instruction = (CustomYieldInstruction)current;
                c.until = () => !instruction.keepWaiting;
            }
            else if (current is AsyncOperation)
            {
                c.wait = Coroutine.Wait.Until;
                AsyncOperation operation = (AsyncOperation)current;
                c.until = () => operation.isDone;
            }
            else
            {
                c.wait = Coroutine.Wait.Frame;
            }
        }

        static void Finish(Coroutine c)
        {
            c.finished = true;
            coroutines.Remove(c);
            foreach (Coroutine waiting in coroutines.ToArray())
            {
                if (waiting.wait == Coroutine.Wait.Child && waiting.child == c && !waiting.finished)
                {
                    Step(waiting);
                }
            }
        }

        static void ResumeCoroutines(Coroutine.Wait phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished || c.owner.destroyed || (c.lastStepFrame == Time.frameCount && phase != Coroutine.Wait.FixedUpdate && phase != Coroutine.Wait.EndOfFrame))
                {
                    continue;
                }
                bool due = false;
                switch (c.wait)
                {
                    case Coroutine.Wait.Frame:
                        due = phase == Coroutine.Wait.Frame;
                        break;
                    case Coroutine.Wait.Seconds:
                        due = phase == Coroutine.Wait.Frame && Time.time >= c.resumeAt;
                        break;
                    case Coroutine.Wait.RealSeconds:
                        due = phase == Coroutine.Wait.Frame && Time.realtimeSinceStartup >= c.resumeAt;
                        break;
                    case Coroutine.Wait.Until:
                        due = phase == Coroutine.Wait.Frame && c.until();
                        break;
                    case Coroutine.Wait.FixedUpdate:
                    case Coroutine.Wait.EndOfFrame:
                        due = phase == c.wait;
                        break;
                }
                if (due)
                {
                    Step(c);
                }
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine coroutine, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == owner && ((coroutine != null && c == coroutine) || (routine != null && c.routine == routine)))
                {
                    c.finished = true;
                    coroutines.Remove(c);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    c.finished = true;
                    coroutines.Remove(c);
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new PendingInvoke { Owner = owner, Method = method, Time = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke pending in invokes.ToArray())
            {
                if (pending.Time <= Time.time && invokes.Remove(pending) && !pending.Owner.destroyed)
                {
                    CallByName(pending.Owner, pending.Method);
                }
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if (sourceRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serializer.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    Assets.Add(copy);
                }
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            BeginDeferWake();
            GameObject root;
            try
            {
                root = CloneTree(sourceRoot, map);
                root.name = sourceRoot.name + "(Clone)";
                root.isAsset = false;
                root.MoveToScene(parent != null ? parent.go.sceneData : SceneManager.SceneForNewObjects);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        Serializer.CopyFields(pair.Key, pair.Value, map);
                    }
                }
                if (parent != null)
                {
                    root.tr.SetParent(parent, false);
                }
                if (setPose)
                {
                    root.tr.position = position;
                    root.tr.rotation = rotation;
                }
            }
            finally
            {
                EndDeferWake();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            // Only sizeDelta and anchoredPosition carry over to the copy's RectTransform in this
            // stub, whereas Unity's Instantiate copies all of its serialized fields, such as
            // anchors and pivot.
            if (source.transform is RectTransform)
            {
                copy.AddComponent<RectTransform>();
                RectTransform sourceRect = (RectTransform)source.transform;
                RectTransform copyRect = (RectTransform)copy.transform;
                copyRect.sizeDelta = sourceRect.sizeDelta;
                copyRect.anchoredPosition = sourceRect.anchoredPosition;
            }
            copy.tr.localPosition = source.tr.localPosition;
            copy.tr.localRotation = source.tr.localRotation;
            copy.tr.localScale = source.tr.localScale;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = copy.AddComponent(c.GetType());
                }
            }
            foreach (Transform child in source.tr.children)
            {
                GameObject childCopy = CloneTree(child.go, map);
                childCopy.tr.SetParent(copy.transform, false);
            }
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            return copy;
        }
    }
}
