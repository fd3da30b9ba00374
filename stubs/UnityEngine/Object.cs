// Stand-in for the Unity engine: Object, the base of all the engine holds, with Unity's copy and
// destroy rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Tracks each object by a counter-issued ID and treats a destroyed object as equal to null.
    /// Destruction is handed to Engine, and component searches walk only active GameObjects.
    /// Instantiate clones a whole GameObject tree in two passes: copyTree first builds every
    /// GameObject and component and maps each original to its copy, then copyValue fills in the
    /// copies' fields so references inside the tree reach the copies.
    /// </summary>
    public class Object
    {
        private static int sNextID;

        internal readonly int mID = ++sNextID;
        internal bool mDestroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// A destroyed Object equals null, as in Unity.
        /// </summary>
        public static bool operator ==(Object aLeft, Object aRight)
        {
            bool leftNull = isNull(aLeft);
            bool rightNull = isNull(aRight);
            if (leftNull || rightNull) {
                return leftNull && rightNull;
            }
            return ReferenceEquals(aLeft, aRight);
        }

        public static bool operator !=(Object aLeft, Object aRight)
        {
            return !(aLeft == aRight);
        }

        public static implicit operator bool(Object aObject)
        {
            return !isNull(aObject);
        }

        public override bool Equals(object aOther)
        {
            return aOther is Object other ? this == other : aOther == null && isNull(this);
        }

        public override int GetHashCode()
        {
            return mID;
        }

        private static bool isNull(Object aObject)
        {
            return ReferenceEquals(aObject, null) || aObject.mDestroyed;
        }

        public static Object Instantiate(Object aOriginal)
        {
            // Anything other than a GameObject or Component fails this cast here, while Unity can
            // clone any Object, such as a ScriptableObject.
            GameObject source = aOriginal is Component component ? component.gameObject : (GameObject)aOriginal;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject copy = copyTree(source, null, map, sources);
            copy.name = source.name + "(Clone)";

            // Fields are copied once every copy exists, so references inside the tree point at the
            // copies.
            foreach (Component from in sources) {
                object to = map[from];
                // Only public fields are copied here; Unity also copies private fields marked with
                // SerializeField.
                foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                    field.SetValue(to, copyValue(field.GetValue(from), map));
                }
                if (from is Behaviour behaviour) {
                    ((Behaviour)to).mEnabled = behaviour.mEnabled;
                }
            }
            return (Object)map[aOriginal];
        }

        public static Object Instantiate(Object aOriginal, Vector3 aPosition, Quaternion aRotation)
        {
            Object copy = Instantiate(aOriginal);
            Transform t = copy is GameObject go ? go.transform : ((Component)copy).transform;
            t.position = aPosition;
            t.rotation = aRotation;
            return copy;
        }

        private static GameObject copyTree(GameObject aSource, Transform aParent, Dictionary<object, object> aMap, List<Component> aSources)
        {
            GameObject copy = new GameObject(aSource.name);
            copy.tag = aSource.tag;
            copy.layer = aSource.layer;
            copy.mActiveSelf = aSource.mActiveSelf;
            copy.transform.SetParent(aParent, false);
            copy.transform.localPosition = aSource.transform.localPosition;
            copy.transform.localRotation = aSource.transform.localRotation;
            copy.transform.localScale = aSource.transform.localScale;
            aMap[aSource] = copy;
            aMap[aSource.transform] = copy.transform;

            foreach (Component component in aSource.mComponents) {
                if (!(component is Transform)) {
                    aMap[component] = copy.addComponent(component.GetType());
                    aSources.Add(component);
                }
            }
            foreach (Transform child in aSource.transform.mChildren) {
                copyTree(child.gameObject, copy.transform, aMap, aSources);
            }
            return copy;
        }

        /// <summary>
        /// Copies a serialized value: Objects of the copied tree map to their copies, other Objects
        /// are shared; arrays, lists, structs and [Serializable] classes are copied deep.
        /// </summary>
        private static object copyValue(object aValue, Dictionary<object, object> aMap)
        {
            if (aValue == null) {
                return null;
            }
            if (aValue is Object obj) {
                return aMap.TryGetValue(obj, out object mapped) ? mapped : obj;
            }

            Type type = aValue.GetType();
            if (type.IsPrimitive || type.IsEnum || aValue is string) {
                return aValue;
            }
            if (aValue is Array array) {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) {
                    result.SetValue(copyValue(array.GetValue(i), aMap), i);
                }
                return result;
            }
            if (aValue is IList list && type.IsGenericType) {
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in list) {
                    result.Add(copyValue(item, aMap));
                }
                return result;
            }
            if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false)) {
                // A boxed struct is already a copy; a serializable class starts as a new instance.
                object result = type.IsValueType ? aValue : Activator.CreateInstance(type, true);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                    field.SetValue(result, copyValue(field.GetValue(aValue), aMap));
                }
                return result;
            }
            return aValue;
        }

        /// <summary>
        /// Takes effect at the end of the frame, after aDelay seconds of scaled time.
        /// </summary>
        public static void Destroy(Object aObject, float aDelay = 0)
        {
            Engine.destroyLater(aObject, aDelay);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.sObjects.ToArray()) {
                if (go.activeInHierarchy) {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found.ToArray();
        }
    }
}
