// Stand-in for Unity's GameObject: components, activation, tags, layers and the scene it lives in.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        internal bool isAsset;
        bool active = true;

        /// <summary>
        /// Any string is accepted here. In Unity, setting a tag that is not defined in the
        /// project's tag list raises an error.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// This stub does no range check. Unity's layer setter accepts only 0 to 31 and reports an
        /// error for other values.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = Array.Exists(components, t => t == typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            Transform t0 = (Transform)Activator.CreateInstance(transformType, true);
            t0.go = this;
            this.components.Add(t0);
            Engine.Register(this);
            foreach (Type type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get
            {
                if (destroyed)
                {
                    throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
                }
                return tr;
            }
        }

        internal Transform tr
        {
            get { return (Transform)components[0]; }
        }

        public Scene scene
        {
            get { return new Scene(sceneData); }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active)
                {
                    return false;
                }
                Transform parent = tr.parent;
                return parent == null ? !isAsset : parent.go.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            active = value;
            Engine.HierarchyActivationChanged(this, wasActive);
        }

        public bool CompareTag(string otherTag)
        {
            // This is a plain string comparison, so an undefined tag just gives false. Unity also
            // reports an error when the tag is not defined.
            return tag == otherTag;
        }

        internal void MoveToScene(SceneData target)
        {
            sceneData = target;
            foreach (Transform child in tr.children)
            {
                child.go.MoveToScene(target);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) && !(transform is RectTransform))
            {
                tr.ReplaceWith(new RectTransform());
                return tr;
            }
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.requiredType) == null)
                {
                    AddComponent(required.requiredType);
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.go = this;
            Serializer.FillDefaults(component);
            components.Add(component);
            Engine.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            CollectComponents(typeof(T), found, false, true);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (includeInactive || activeInHierarchy)
            {
                Component own = GetComponent(type);
                if (own != null)
                {
                    return own;
                }
            }
            foreach (Transform child in tr.children)
            {
                Component found = child.go.GetComponentInChildren(type, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectComponents(typeof(T), found, includeInactive, false);
            return found.ToArray();
        }

        void CollectComponents<T>(Type type, List<T> found, bool includeInactive, bool selfOnly)
        {
            if (selfOnly || includeInactive || activeInHierarchy)
            {
                foreach (Component component in components)
                {
                    if (!component.destroyed && type.IsInstanceOfType(component))
                    {
                        found.Add((T)(object)component);
                    }
                }
            }
            if (selfOnly)
            {
                return;
            }
            foreach (Transform child in tr.children)
            {
                child.go.CollectComponents(type, found, includeInactive, false);
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.go.activeInHierarchy)
                {
                    Component found = t.go.GetComponent(type);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.AllGameObjects())
            {
                // The name is matched whole and literally. Unity's Find also accepts a path such
                // as "Parent/Child" and walks the hierarchy along it, which this stub does not.
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
