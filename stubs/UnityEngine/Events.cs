// Stand-in for Unity's UnityEvent: the listeners a scene wired in the inspector (persistent calls,
// copied and retargeted by Instantiate).
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [System.Serializable]
    public abstract class UnityEventBase
    {
        List<UnityAction> persistent = new List<UnityAction>();

        /// <summary>Host side: a listener as the inspector held it; its target should be a UnityEngine.Object.</summary>
        public void AddPersistentListener(UnityAction call)
        {
            persistent.Add(call);
        }

        protected void InvokePersistent()
        {
            foreach (UnityAction call in persistent.ToArray())
            {
                Object target = call.Target as Object;
                if (target == null && call.Target is Object)
                {
                    continue;
                }
                call();
            }
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            List<UnityAction> calls = new List<UnityAction>();
            foreach (UnityAction call in persistent)
            {
                Object target = call.Target as Object;
                Object mapped;
                if (target != null && map.TryGetValue(target, out mapped))
                {
                    calls.Add((UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), mapped, call.Method));
                }
                else
                {
                    calls.Add(call);
                }
            }
            copy.persistent = calls;
            return copy;
        }
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only persistent listeners run here. This stub keeps no list of runtime listeners,
        /// whereas Unity's Invoke also calls the listeners added with AddListener.
        /// </summary>
        public void Invoke()
        {
            InvokePersistent();
        }
    }
}
