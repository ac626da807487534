// Stand-in for the Unity engine: the base of every engine object (null once destroyed), destroying,
// keeping through level loads, finding, and Instantiate's cloning of a GameObject hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;
        internal long id = World.NextId();

        /// <summary>
        /// Reading the name of a destroyed object still returns the stored string here, whereas
        /// Unity throws a MissingReferenceException.
        /// </summary>
        public virtual string name { get => objectName; set => objectName = value; }

        internal static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>
        /// Only the very same reference counts as equal here, whereas in Unity a destroyed object
        /// also equals null through Equals, just as it does through ==.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object obj) => World.ScheduleDestroy(obj, 0f);

        public static void Destroy(Object obj, float t) => World.ScheduleDestroy(obj, t);

        public static void DestroyImmediate(Object obj) => World.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (!IsNull(go))
            {
                World.Kept.Add(go);
            }
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Clone(original, position, rotation);

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in World.SceneObjects())
            {
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }
    }

    // Instantiate: a new hierarchy; scripts get new instances and copies of their public fields,
    // with references into the cloned hierarchy pointing to the clones.
    internal static class Cloner
    {
        public static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (Object.IsNull(original) || source == null)
            {
                throw new ArgumentException("Instantiate needs a live GameObject or component.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<(Component source, Component copy)> pairs = new List<(Component source, Component copy)>();
            GameObject root = CloneObject(source, map, pairs);
            foreach ((Component source, Component copy) pair in pairs)
            {
                CopyState(pair.source, pair.copy, map);
            }
            root.name = source.name + "(Clone)";
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach ((Component source, Component copy) pair in pairs)
            {
                if (pair.copy is MonoBehaviour script)
                {
                    scripts.Add(script);
                }
            }
            World.ScriptsCreated(scripts);
            return (Object)map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<object, object> map, List<(Component source, Component copy)> pairs)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            pairs.Add((source.transform, go.transform));
            foreach (Component c in source.components.ToArray())
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType()) : c.ShallowCopy();
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                if (!child.destroyed)
                {
                    GameObject copy = CloneObject(child.gameObject, map, pairs);
                    copy.transform.parentT = go.transform;
                    go.transform.children.Add(copy.transform);
                }
            }
            return go;
        }

        static void CopyState(Component source, Component copy, Dictionary<object, object> map)
        {
            if (source is Transform t)
            {
                Transform c = (Transform)copy;
                c.localPosition = t.localPosition;
                c.localRotation = t.localRotation;
                c.localScale = t.localScale;
            }
            else if (source is MonoBehaviour script)
            {
                ((MonoBehaviour)copy).enabled = script.enabled;
                for (Type type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    // Only public fields are copied. Unity also copies private fields marked
                    // SerializeField, which here keep whatever the new instance's constructor and
                    // initializers gave them.
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        if (Copied(f))
                        {
                            f.SetValue(copy, Map(f.GetValue(script), map, 0));
                        }
                    }
                }
            }
            else
            {
                copy.AfterClone(value => Map(value, map, 0));
            }
        }

        // Public fields, as Unity serializes them: not readonly, not [NonSerialized].
        static bool Copied(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
        }

        static object Map(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                object clone;
                return map.TryGetValue(o, out clone) ? clone : o;
            }
            Type type = value.GetType();
            if (value is Array array && type.GetArrayRank() == 1)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Map(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    copy.Add(Map(element, map, depth));
                }
                return copy;
            }
            bool systemType = type.Namespace != null && type.Namespace.StartsWith("System");
            if (type.IsClass && !systemType && type.IsDefined(typeof(SerializableAttribute), false) && depth < 10)
            {
                object copy;
                try
                {
                    copy = Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    return value;
                }
                // Nested serializable objects likewise get only their public fields copied,
                // whereas Unity also copies their private SerializeField fields.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (Copied(f))
                    {
                        f.SetValue(copy, Map(f.GetValue(value), map, depth + 1));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
