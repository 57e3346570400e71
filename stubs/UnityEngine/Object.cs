// Stand-in for Unity's engine: UnityEngine.Object (null semantics, Instantiate, Destroy, DontDestroyOnLoad).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A destroyed object (or a component never attached to a GameObject) is "null", as in Unity.
        internal virtual bool IsAlive()
        {
            return !destroyed;
        }

        private static bool IsNull(Object o)
        {
            return (object)o == null || !o.IsAlive();
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
        }

        public static Object Instantiate(Object original)
        {
            if (original == null)
                throw new ArgumentException("The thing you want to instantiate is null.");
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            if (source == null)
            {
                Object asset = (Object)original.MemberwiseClone();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            // Awake of the copy waits until every field of every copied component is set.
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component[]> pairs = new List<Component[]>();
            GameObject copy;
            Player.BeginDefer();
            try
            {
                copy = CloneTree(source, null, map, pairs);
                copy.name = source.name + "(Clone)";
                foreach (Component[] pair in pairs)
                    CopyFields(pair[0], pair[1], map);
            }
            finally
            {
                Player.EndDefer();
            }
            return component != null ? (Object)map[component] : copy;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component[]> pairs)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.active = source.active;
            if (parent != null)
                copy.transform.SetParent(parent);
            // The copy's root takes the source's local position, rotation and scale as its own, so
            // a source under a moved or scaled parent ends up elsewhere, whereas Unity's
            // Instantiate keeps the original's world position and rotation.
            copy.transform.CopyLocal(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                map[c] = n;
                pairs.Add(new Component[] { c, n });
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        // Copies the instance fields of the component's own classes (engine base classes excluded).
        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            // Every instance field is copied, private and NonSerialized ones too, whereas Unity's
            // Instantiate copies only serialized fields and leaves the rest at their initial
            // values.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
            Behaviour b = from as Behaviour;
            if (b != null)
                ((Behaviour)to).enabled = b.enabled;
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            object mapped;
            if (value is Object)
                return map.TryGetValue(value, out mapped) ? mapped : value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < array.Length; i++)
                        copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            // Plain serializable classes (NGUI's EventDelegate) are copied by value, as Unity does.
            if (type.IsClass && type.IsSerializable && !(value is string) && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, CopyValue(f.GetValue(value), map));
                }
                return copy;
            }
            return value;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
                return;
            Player.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Component component = target as Component;
            GameObject go = component != null ? component.gameObject : target as GameObject;
            if (go == null)
                return;
            Transform root = go.transform;
            while (root.parentTransform != null)
                root = root.parentTransform;
            root.gameObject.keepOnLoad = true;
        }

        // Destroys at once (end of frame, scene load, Reset).
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                go.transform.Detach();
                MarkDestroyed(go);
            }
            else if (component != null)
            {
                // A Transform is skipped without any message, whereas Unity also refuses to
                // destroy it but logs an error.
                if (component is Transform)
                    return;
                if (component.gameObject != null)
                    component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
                obj.destroyed = true;
        }

        /// <summary>
        /// Only flags are set here and no OnDisable or OnDestroy is sent, whereas Unity sends
        /// OnDestroy to each destroyed MonoBehaviour that had Awake.
        /// </summary>
        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }
    }
}
