// Stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;

        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; private set; }

        public GameObject(string aName = "New Game Object")
        {
            name = aName;
            transform = (Transform)addComponent(typeof(Transform));
            Engine.sObjects.Add(this);
        }

        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool aValue)
        {
            // Only the flag changes; Unity also calls OnEnable or OnDisable on the components when
            // this changes their active state.
            mActiveSelf = aValue;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)addComponent(typeof(T));
        }

        /// <summary>
        /// Only creates and attaches; Unity's AddComponent also runs Awake and OnEnable for a new
        /// MonoBehaviour on an active object.
        /// </summary>
        internal Component addComponent(Type aType)
        {
            // Non-public constructors too, as some components hide theirs.
            Component component = (Component)Activator.CreateInstance(aType, true);
            component.mGameObject = this;
            mComponents.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in mComponents) {
                if (component is T found) {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in mComponents) {
                if (component is T t) {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        /// <summary>
        /// This object first, then its active children depth-first.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            collect(this, found);
            return found.ToArray();
        }

        private void collect<T>(GameObject aObject, List<T> aFound)
        {
            aFound.AddRange(aObject.GetComponents<T>());
            foreach (Transform child in aObject.transform.mChildren) {
                if (child.gameObject.mActiveSelf) {
                    collect(child.gameObject, aFound);
                }
            }
        }

        /// <summary>
        /// Calls the method of that name on every MonoBehaviour here, disabled ones too.
        /// </summary>
        public void SendMessage(string aName, object aArg = null)
        {
            foreach (Component component in mComponents.ToArray()) {
                Engine.send(component, aName, aArg);
            }
        }

        public void BroadcastMessage(string aName, object aArg = null)
        {
            SendMessage(aName, aArg);
            foreach (Transform child in transform.mChildren.ToArray()) {
                child.gameObject.BroadcastMessage(aName, aArg);
            }
        }

        public static GameObject Find(string aName)
        {
            // Matches whole names only; Unity also reads a name with '/' as a hierarchy path.
            return Engine.sObjects.Find(go => go.name == aName && go.activeInHierarchy);
        }

        public static GameObject FindWithTag(string aTag)
        {
            // An undefined tag gives null in this stub, unlike Unity, which throws a
            // UnityException.
            return Engine.sObjects.Find(go => go.tag == aTag && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }

        public override string name
        {
            get { return mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public string tag
        {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string aName, object aArg = null) { mGameObject.SendMessage(aName, aArg); }
        public void BroadcastMessage(string aName, object aArg = null) { mGameObject.BroadcastMessage(aName, aArg); }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        /// <summary>
        /// Switching it on calls OnEnable.
        /// </summary>
        public bool enabled
        {
            get { return mEnabled; }
            set {
                bool wasEnabled = mEnabled;
                mEnabled = value;
                // Switching off calls nothing here; Unity calls OnDisable then.
                if (value && !wasEnabled && gameObject.activeInHierarchy) {
                    Engine.send(this, "OnEnable", null);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mStarted;

        public void Invoke(string aMethodName, float aDelay)
        {
            Engine.invoke(this, aMethodName, aDelay);
        }
    }
}
