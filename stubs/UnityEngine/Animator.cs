// Stand-in for Unity's Animator, its controller asset (states, transitions, clips with events) and
// StateMachineBehaviour: parameters, state changes with OnStateExit/OnStateEnter, clip events sent
// to the GameObject's scripts, and the return to the default state at a clip's end.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorConditionMode
    {
        If = 1,
        IfNot = 2,
        Greater = 3,
        Less = 4,
        Equals = 6,
        NotEqual = 7
    }

    public sealed class AnimationEvent
    {
        public AnimationEvent()
        {
            functionName = string.Empty;
            stringParameter = string.Empty;
        }

        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        /// <summary>Seconds; set by the host, as the imported clip had it.</summary>
        public float length { get; set; }

        /// <summary>Set by the host, as the clip's import settings had it.</summary>
        public bool isLooping { get; set; }

        public AnimationEvent[] events
        {
            get { return eventList.ToArray(); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            // Kept in time order, as Unity keeps a clip's events.
            int index = eventList.Count;
            while (index > 0 && eventList[index - 1].time > evt.time)
            {
                index--;
            }
            eventList.Insert(index, evt);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly int fullPath;
        readonly int shortName;
        readonly float normalized;
        readonly float stateLength;

        internal AnimatorStateInfo(int fullPath, int shortName, float normalized, float stateLength)
        {
            this.fullPath = fullPath;
            this.shortName = shortName;
            this.normalized = normalized;
            this.stateLength = stateLength;
        }

        public int fullPathHash
        {
            get { return fullPath; }
        }

        public int shortNameHash
        {
            get { return shortName; }
        }

        /// <summary>Time in the state over the clip's length; a looping state's goes past 1 each loop.</summary>
        public float normalizedTime
        {
            get { return normalized; }
        }

        public float length
        {
            get { return stateLength; }
        }

        public bool IsName(string name)
        {
            int hash = AnimatorController.StringToHash(name);
            return hash == fullPath || hash == shortName;
        }
    }

    public struct AnimatorClipInfo
    {
        readonly AnimationClip clipValue;
        readonly float weightValue;

        internal AnimatorClipInfo(AnimationClip clip, float weight)
        {
            clipValue = clip;
            weightValue = weight;
        }

        public AnimationClip clip
        {
            get { return clipValue; }
        }

        public float weight
        {
            get { return weightValue; }
        }
    }

    /// <summary>
    /// Only OnStateEnter and OnStateExit exist and get called in this stub. Unity's
    /// StateMachineBehaviour also has OnStateUpdate, OnStateMove, OnStateIK and the state-machine
    /// enter and exit callbacks, which behaviours here never receive.
    /// </summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>
    /// What an animator controller asset holds, built by the host: one layer of states, the
    /// transitions into them and the behaviours on them. Animators share it; each gets its own
    /// copies of the behaviours.
    /// </summary>
    public sealed class AnimatorController : Object
    {
        internal readonly List<AnimatorState> states = new List<AnimatorState>();
        internal readonly List<AnimatorStateTransition> anyStateTransitions = new List<AnimatorStateTransition>();

        /// <summary>The state an animator starts in and returns to; the first state added unless set.</summary>
        public AnimatorState defaultState;

        /// <summary>Adds a state playing a clip of the given length named after it; no clip when the length is 0.</summary>
        public AnimatorState AddState(string name, float clipLength = 0f, bool loop = false)
        {
            AnimationClip clip = null;
            if (clipLength > 0f)
            {
                clip = new AnimationClip { name = name, length = clipLength, isLooping = loop };
            }
            AnimatorState state = new AnimatorState(name, clip);
            states.Add(state);
            if (defaultState == null)
            {
                defaultState = state;
            }
            return state;
        }

        /// <summary>A transition taken from whatever state is playing when its conditions hold.</summary>
        public AnimatorStateTransition AddAnyStateTransition(AnimatorState destination)
        {
            AnimatorStateTransition transition = new AnimatorStateTransition(destination);
            anyStateTransitions.Add(transition);
            return transition;
        }

        internal AnimatorState FindState(string name)
        {
            int hash = StringToHash(name);
            foreach (AnimatorState state in states)
            {
                if (state.shortNameHash == hash || state.fullPathHash == hash)
                {
                    return state;
                }
            }
            return null;
        }

        /// <summary>CRC-32 of the UTF-8 name, as Unity hashes state and parameter names.</summary>
        internal static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return unchecked((int)~crc);
        }
    }

    public sealed class AnimatorState
    {
        internal readonly List<AnimatorStateTransition> transitions = new List<AnimatorStateTransition>();
        internal readonly List<StateMachineBehaviour> behaviourList = new List<StateMachineBehaviour>();
        internal readonly int fullPathHash;
        internal readonly int shortNameHash;
        readonly string stateName;

        /// <summary>The clip the state plays, or null for an empty state that stays until a transition.</summary>
        public AnimationClip motion;

        /// <summary>Where a non-looping clip's end leads: null is the default state, the state itself holds its last frame.</summary>
        public AnimatorState nextState;

        internal AnimatorState(string name, AnimationClip motion)
        {
            stateName = name;
            this.motion = motion;
            fullPathHash = AnimatorController.StringToHash("Base Layer." + name);
            shortNameHash = AnimatorController.StringToHash(name);
        }

        public string name
        {
            get { return stateName; }
        }

        /// <summary>A transition from this state, taken when all its conditions hold (at once when it has none).</summary>
        public AnimatorStateTransition AddTransition(AnimatorState destination)
        {
            AnimatorStateTransition transition = new AnimatorStateTransition(destination);
            transitions.Add(transition);
            return transition;
        }

        /// <summary>Adds a behaviour for the host to set up; each animator plays a copy of it.</summary>
        public T AddStateMachineBehaviour<T>() where T : StateMachineBehaviour
        {
            T behaviour = ScriptableObject.CreateInstance<T>();
            behaviourList.Add(behaviour);
            return behaviour;
        }
    }

    public sealed class AnimatorStateTransition
    {
        internal readonly AnimatorState destination;
        internal readonly List<Condition> conditions = new List<Condition>();

        internal struct Condition
        {
            public AnimatorConditionMode Mode;
            public float Threshold;
            public string Parameter;
        }

        internal AnimatorStateTransition(AnimatorState destination)
        {
            this.destination = destination;
        }

        /// <summary>If/IfNot test a bool or trigger; Greater/Less/Equals/NotEqual compare an int or float.</summary>
        public AnimatorStateTransition AddCondition(AnimatorConditionMode mode, float threshold, string parameter)
        {
            conditions.Add(new Condition { Mode = mode, Threshold = threshold, Parameter = parameter });
            return this;
        }
    }

    /// <summary>
    /// Plays the base layer of its controller. Transitions take no time, so IsInTransition is
    /// always false and the state changes in the frame its conditions hold.
    /// </summary>
    public class Animator : Behaviour
    {
        // The only serialized field: Instantiate hands the copy the same controller.
        AnimatorController controller;

        [NonSerialized]
        float playbackSpeed = 1f;
        [NonSerialized]
        bool initialized;
        [NonSerialized]
        int generation;
        [NonSerialized]
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized]
        readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized]
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized]
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized]
        readonly Dictionary<AnimatorState, StateMachineBehaviour[]> behaviourCopies = new Dictionary<AnimatorState, StateMachineBehaviour[]>();
        [NonSerialized]
        AnimatorState current;
        [NonSerialized]
        bool entered;
        [NonSerialized]
        float stateTime;
        [NonSerialized]
        float eventsFiredUpTo;
        [NonSerialized]
        AnimatorState pendingPlay;
        [NonSerialized]
        float pendingPlayTime;

        /// <summary>Host side: hands the animator its controller, which it starts playing when active.</summary>
        public AnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                if (ReferenceEquals(controller, value))
                {
                    return;
                }
                DestroyBehaviourCopies();
                controller = value;
                initialized = false;
                current = null;
                generation++;
                if (enableCalled)
                {
                    Initialize();
                }
            }
        }

        public bool isInitialized
        {
            get { return initialized; }
        }

        public float speed
        {
            get { return playbackSpeed; }
            set { playbackSpeed = value; }
        }

        /// <summary>
        /// Parameters need no declaration in this stub. Any name is stored when set, and getting an
        /// unknown name quietly gives false or 0. Unity instead logs that the parameter does not
        /// exist and leaves nothing set.
        /// </summary>
        public void SetTrigger(string name)
        {
            bools[name] = true;
            triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            bools[name] = false;
            triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            triggers.Remove(name);
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return ints.TryGetValue(name, out value) ? value : 0;
        }

        /// <summary>Starts the animator over: parameters cleared, the default state entered on the next update.</summary>
        public void Rebind()
        {
            if (enableCalled)
            {
                Initialize();
            }
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        /// <summary>Goes to the state at the next update, at the given fraction of its clip.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimatorState state = controller == null ? null : controller.FindState(stateName);
            if (state == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            pendingPlay = state;
            pendingPlayTime = state.motion == null ? 0f : Mathf.Max(0f, normalizedTime) * state.motion.length;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return current == null ? new AnimatorStateInfo() : InfoFor(current);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (current == null || current.motion == null)
            {
                return new AnimatorClipInfo[0];
            }
            return new AnimatorClipInfo[] { new AnimatorClipInfo(current.motion, 1f) };
        }

        /// <summary>This animator's copies of the behaviours on all its controller's states.</summary>
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> found = new List<T>();
            if (controller != null)
            {
                foreach (AnimatorState state in controller.states)
                {
                    foreach (StateMachineBehaviour behaviour in BehavioursOf(state))
                    {
                        T typed = behaviour as T;
                        if (typed != null)
                        {
                            found.Add(typed);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        internal override void OnEngineEnable()
        {
            Initialize();
        }

        /// <summary>
        /// This stub has no keepAnimatorStateOnDisable, so the state and parameters are always
        /// dropped here. Unity keeps them when that setting is on.
        /// </summary>
        internal override void OnEngineDisable()
        {
            // Unity drops an animator's state and parameters when it is disabled.
            initialized = false;
            current = null;
            generation++;
        }

        internal override void OnEngineDestroy()
        {
            initialized = false;
            current = null;
            generation++;
            DestroyBehaviourCopies();
        }

        internal override void OnEngineAnimate()
        {
            if (!initialized || current == null)
            {
                return;
            }
            int playing = generation;
            if (!entered)
            {
                entered = true;
                CallEnter(current, playing);
                if (playing != generation)
                {
                    return;
                }
            }
            if (pendingPlay != null)
            {
                AnimatorState target = pendingPlay;
                pendingPlay = null;
                if (!ChangeState(target, pendingPlayTime, playing))
                {
                    return;
                }
            }
            AnimatorStateTransition transition = FindTransition();
            if (transition != null)
            {
                ConsumeTriggers(transition);
                if (!ChangeState(transition.destination, 0f, playing))
                {
                    return;
                }
            }
            float from = eventsFiredUpTo;
            stateTime += Time.deltaTime * playbackSpeed;
            eventsFiredUpTo = stateTime;
            if (!FireEvents(current.motion, from, stateTime, playing))
            {
                return;
            }
            AnimationClip clip = current.motion;
            if (clip != null && !clip.isLooping && stateTime >= clip.length)
            {
                // Here a finished non-looping clip with no nextState goes back to the default
                // state. In Unity the state holds its last frame until a transition leaves it, and
                // its normalizedTime keeps growing past 1.
                AnimatorState next = current.nextState != null ? current.nextState : controller.defaultState;
                if (next != null && next != current)
                {
                    ChangeState(next, 0f, playing);
                }
            }
        }

        void Initialize()
        {
            generation++;
            bools.Clear();
            triggers.Clear();
            ints.Clear();
            floats.Clear();
            pendingPlay = null;
            current = controller == null ? null : controller.defaultState;
            initialized = controller != null;
            entered = false;
            stateTime = 0f;
            eventsFiredUpTo = -1f;
        }

        AnimatorStateInfo InfoFor(AnimatorState state)
        {
            AnimationClip clip = state.motion;
            float length = clip == null ? 0f : clip.length;
            float normalized = length > 0f && state == current ? stateTime / length : 0f;
            return new AnimatorStateInfo(state.fullPathHash, state.shortNameHash, normalized, length);
        }

        StateMachineBehaviour[] BehavioursOf(AnimatorState state)
        {
            StateMachineBehaviour[] copies;
            if (!behaviourCopies.TryGetValue(state, out copies))
            {
                copies = new StateMachineBehaviour[state.behaviourList.Count];
                for (int i = 0; i < copies.Length; i++)
                {
                    copies[i] = Instantiate(state.behaviourList[i]);
                }
                behaviourCopies[state] = copies;
            }
            return copies;
        }

        void DestroyBehaviourCopies()
        {
            foreach (StateMachineBehaviour[] copies in behaviourCopies.Values)
            {
                foreach (StateMachineBehaviour copy in copies)
                {
                    Destroy(copy);
                }
            }
            behaviourCopies.Clear();
        }

        /// <summary>OnStateExit on the old state, OnStateEnter on the new; false if a callback stopped the animator.</summary>
        bool ChangeState(AnimatorState target, float time, int playing)
        {
            AnimatorStateInfo exitInfo = InfoFor(current);
            foreach (StateMachineBehaviour behaviour in BehavioursOf(current))
            {
                try
                {
                    behaviour.OnStateExit(this, exitInfo, 0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (playing != generation)
                {
                    return false;
                }
            }
            current = target;
            stateTime = time;
            eventsFiredUpTo = time > 0f ? time : -1f;
            entered = true;
            return CallEnter(target, playing);
        }

        bool CallEnter(AnimatorState state, int playing)
        {
            AnimatorStateInfo info = InfoFor(state);
            foreach (StateMachineBehaviour behaviour in BehavioursOf(state))
            {
                try
                {
                    behaviour.OnStateEnter(this, info, 0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (playing != generation)
                {
                    return false;
                }
            }
            return true;
        }

        AnimatorStateTransition FindTransition()
        {
            // Unity makes this choice by each Any State transition's Can Transition To Self
            // setting, not by whether a trigger is set.
            foreach (AnimatorStateTransition transition in controller.anyStateTransitions)
            {
                // From Any State, only a trigger restarts the state already playing; a held bool
                // or number would restart it every frame.
                if (Holds(transition) && (transition.destination != current || UsesSetTrigger(transition)))
                {
                    return transition;
                }
            }
            // Transitions here have no exit time or duration, so one without conditions is taken
            // in the first update after its state is entered. In Unity such a transition waits for
            // its exit time.
            foreach (AnimatorStateTransition transition in current.transitions)
            {
                if (Holds(transition))
                {
                    return transition;
                }
            }
            return null;
        }

        bool Holds(AnimatorStateTransition transition)
        {
            foreach (AnimatorStateTransition.Condition condition in transition.conditions)
            {
                if (!Holds(condition))
                {
                    return false;
                }
            }
            return true;
        }

        bool Holds(AnimatorStateTransition.Condition condition)
        {
            switch (condition.Mode)
            {
                case AnimatorConditionMode.If:
                    return GetBool(condition.Parameter);
                case AnimatorConditionMode.IfNot:
                    return !GetBool(condition.Parameter);
                case AnimatorConditionMode.Greater:
                    return Number(condition.Parameter) > condition.Threshold;
                case AnimatorConditionMode.Less:
                    return Number(condition.Parameter) < condition.Threshold;
                case AnimatorConditionMode.Equals:
                    return Number(condition.Parameter) == condition.Threshold;
                case AnimatorConditionMode.NotEqual:
                    return Number(condition.Parameter) != condition.Threshold;
            }
            return false;
        }

        float Number(string name)
        {
            int intValue;
            if (ints.TryGetValue(name, out intValue))
            {
                return intValue;
            }
            return GetFloat(name);
        }

        bool UsesSetTrigger(AnimatorStateTransition transition)
        {
            foreach (AnimatorStateTransition.Condition condition in transition.conditions)
            {
                if (condition.Mode == AnimatorConditionMode.If && triggers.Contains(condition.Parameter) && GetBool(condition.Parameter))
                {
                    return true;
                }
            }
            return false;
        }

        void ConsumeTriggers(AnimatorStateTransition transition)
        {
            foreach (AnimatorStateTransition.Condition condition in transition.conditions)
            {
                if (condition.Mode == AnimatorConditionMode.If && triggers.Contains(condition.Parameter))
                {
                    bools[condition.Parameter] = false;
                }
            }
        }

        /// <summary>Sends the clip's events whose times lie in (from, to]; false if one stopped the animator.</summary>
        bool FireEvents(AnimationClip clip, float from, float to, int playing)
        {
            if (clip == null || clip.eventList.Count == 0 || to <= from)
            {
                return true;
            }
            AnimationEvent[] events = clip.eventList.ToArray();
            bool looping = clip.isLooping && clip.length > 0f;
            int firstLoop = looping ? Mathf.Max(0, Mathf.FloorToInt(from / clip.length)) : 0;
            int lastLoop = looping ? Mathf.FloorToInt(to / clip.length) : 0;
            for (int loop = firstLoop; loop <= lastLoop; loop++)
            {
                foreach (AnimationEvent evt in events)
                {
                    float at = loop * clip.length + evt.time;
                    if (at > from && at <= to)
                    {
                        SendEvent(evt);
                        if (playing != generation || destroyed)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>Calls the event's function on every script of the GameObject, with the argument its parameter takes.</summary>
        void SendEvent(AnimationEvent evt)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour && !component.destroyed)
                {
                    Engine.SendMessage(component, evt.functionName, ArgumentFor(component, evt));
                }
            }
        }

        /// <summary>
        /// A method taking an Object gets null here. Unity can pass it the event's
        /// objectReferenceParameter, which this stub's AnimationEvent does not have.
        /// </summary>
        static object ArgumentFor(Component receiver, AnimationEvent evt)
        {
            MethodInfo method = Engine.FindMethod(receiver.GetType(), evt.functionName, 1);
            if (method == null)
            {
                return null;
            }
            Type type = method.GetParameters()[0].ParameterType;
            if (type == typeof(float))
            {
                return evt.floatParameter;
            }
            if (type == typeof(int))
            {
                return evt.intParameter;
            }
            if (type == typeof(string))
            {
                return evt.stringParameter;
            }
            if (type == typeof(AnimationEvent))
            {
                return evt;
            }
            return null;
        }
    }
}
