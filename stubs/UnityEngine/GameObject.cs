// Stand-in for Unity's engine: GameObject and Transform (the object tree).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool template;      // a prefab loaded by Resources/AssetBundle: outside any scene, never awake
        internal bool keepOnLoad;    // DontDestroyOnLoad
        private readonly Transform ownTransform;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            this.template = template;
            ownTransform = new Transform();
            Attach(ownTransform);
            if (!template)
                Player.roots.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        /// <summary>
        /// This property is internal here, while Unity's GameObject.activeInHierarchy is public, so
        /// game code built against this stub cannot read it.
        /// </summary>
        internal bool activeInHierarchy
        {
            get { return active && (ownTransform.parentTransform == null || ownTransform.parentTransform.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            return Player.FindObject(name, false);
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            if (template)
                return;
            if (value && activeInHierarchy)
                Player.RequestAwake(this);
            if (!value)
                Player.StopCoroutines(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            Player.Added(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            List<Component> found = new List<Component>();
            if (activeInHierarchy)
                Collect(this, typeof(T), found, true);
            return found.Count > 0 ? (T)(object)found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<Component> found = new List<Component>();
            if (activeInHierarchy)
                Collect(this, typeof(T), found, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
                result[i] = (T)(object)found[i];
            return result;
        }

        // Depth first over active objects only (Unity 4: inactive children are skipped).
        internal static bool Collect(GameObject go, Type type, List<Component> found, bool firstOnly)
        {
            if (!go.active)
                return false;
            foreach (Component c in go.components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly)
                        return true;
                }
            }
            foreach (Transform child in go.transform.children)
            {
                if (Collect(child.gameObject, type, found, firstOnly))
                    return true;
            }
            return false;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Vector3 localScl = Vector3.one;
        private Quaternion localRot;

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.euler; }
            set { localRot = Quaternion.Euler(value.x, value.y, value.z); }
        }

        // World position from the parents' localPosition and localScale (rotation is not applied).
        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                    return localPos;
                Vector3 p = parentTransform.position;
                Vector3 s = parentTransform.lossyScale;
                return new Vector3(p.x + s.x * localPos.x, p.y + s.y * localPos.y, p.z + s.z * localPos.z);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPos = value;
                    return;
                }
                Vector3 p = parentTransform.position;
                Vector3 s = parentTransform.lossyScale;
                localPos = new Vector3(Divide(value.x - p.x, s.x), Divide(value.y - p.y, s.y), Divide(value.z - p.z, s.z));
            }
        }

        /// <summary>
        /// This property is internal here, unlike Unity's public Transform.lossyScale, and it only
        /// multiplies the local scales up the chain, with no rotation involved.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null)
                    return localScl;
                Vector3 s = parentTransform.lossyScale;
                return new Vector3(s.x * localScl.x, s.y * localScl.y, s.z * localScl.z);
            }
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        // Keeps localPosition/localScale as they are (callers reset them anyway).
        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        /// <summary>
        /// This method is internal here, while Unity's SetParent is public. Like the parent setter,
        /// it leaves the local values alone, whereas Unity's parent setter keeps the world
        /// position, rotation and scale by changing the local ones.
        /// </summary>
        internal void SetParent(Transform value)
        {
            Transform newParent = value == null ? null : value;
            if (newParent == parentTransform)
                return;
            Detach();
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            else if (!gameObject.template)
                Player.roots.Add(gameObject);
            if (gameObject.template)
                return;
            if (gameObject.activeInHierarchy)
                Player.RequestAwake(gameObject);
            else
                Player.StopCoroutines(gameObject);
        }

        internal void Detach()
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else
                Player.roots.Remove(gameObject);
            parentTransform = null;
        }

        internal void CopyLocal(Transform from)
        {
            localPos = from.localPos;
            localScl = from.localScl;
            localRot = from.localRot;
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Direct children (inactive ones too); "A/B" walks down one level per part.
        public Transform FindChild(string name)
        {
            GameObject found = Player.Descend(gameObject, name.Split('/'), 0, true);
            return found == null ? null : found.transform;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            float length = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            if (length == 0f)
                return;
            Vector3 k = axis * (1f / length);
            Vector3 v = position - point;
            double rad = angle * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad);
            float sin = (float)Math.Sin(rad);
            float dot = k.x * v.x + k.y * v.y + k.z * v.z;
            Vector3 cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
            position = point + v * cos + cross * sin + k * (dot * (1f - cos));
            // The rotation changes by adding axis times angle to the Euler angles, while Unity
            // applies an angle-axis rotation to the whole rotation, which gives other results for
            // a tilted axis or an existing rotation.
            localRot = Quaternion.Euler(localRot.euler.x + k.x * angle, localRot.euler.y + k.y * angle, localRot.euler.z + k.z * angle);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.x == 0f && d.y == 0f && d.z == 0f)
                return;
            float yaw = (float)(Math.Atan2(d.x, d.z) * 180.0 / Math.PI);
            float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180.0 / Math.PI);
            // The result goes into the local rotation even under a parent, and the stub's position
            // ignores parent rotation, whereas Unity's LookAt sets the world rotation.
            localRot = Quaternion.Euler(pitch, yaw, 0f);
        }
    }
}
