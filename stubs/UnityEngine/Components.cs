// Stand-in for Unity's engine: Component, Behaviour, MonoBehaviour and the engine's own components and assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner == null ? null : owner.transform; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public override string name
        {
            get { return owner == null ? null : owner.name; }
            set
            {
                if (owner != null)
                    owner.name = value;
            }
        }

        internal override bool IsAlive()
        {
            return !destroyed && owner != null && !owner.destroyed;
        }

        public T GetComponent<T>()
        {
            return owner == null ? default(T) : owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner == null ? default(T) : owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner == null ? new T[0] : owner.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            // Only stores the flag, whereas Unity also calls OnEnable or OnDisable on the script.
            set { isEnabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Player.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Player.FindMethod(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine(Player.Call(this, method, null) as IEnumerator);
        }

        public void Invoke(string methodName, float time)
        {
            Player.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Player.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Player.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Player.IsInvoking(this, methodName);
        }
    }

    // The end of a clip, as a prefab's Animator gives it (the clips themselves are missing art):
    // the state, its made-up length in seconds and the method its end event calls.
    [Serializable]
    public class AnimationClipEnd
    {
        public string state;
        public float length;
        public string function;
    }

    public class Animator : Behaviour
    {
        private float playSpeed = 1f;
        internal string state;   // nothing is animated; the last state asked for is kept
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public List<AnimationClipEnd> clipEnds = new List<AnimationClipEnd>();
        private AnimationClipEnd pendingEnd;
        private float timeLeft;

        public float speed
        {
            get { return playSpeed; }
            set { playSpeed = value; }
        }

        public void Play(string stateName)
        {
            state = stateName;
            BeginClip();
        }

        /// <summary>
        /// The layer and normalizedTime are ignored, whereas Unity starts the state on that layer
        /// at that point of the clip.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            BeginClip();
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        // A newer Play replaces a pending end.
        private void BeginClip()
        {
            pendingEnd = clipEnds.Find(c => c.state == state);
            if (pendingEnd == null)
                return;
            timeLeft = pendingEnd.length;
            Player.Animate(this);
        }

        // A frame of the clip at speed times the frame's time (speed 0 pauses it); at its end the
        // event's method is sent to the animated object. False once nothing is pending.
        internal bool Advance(float deltaTime)
        {
            if (pendingEnd == null || !IsAlive())
                return false;
            if (!enabled || !gameObject.activeInHierarchy)
                return true;
            timeLeft -= deltaTime * playSpeed;
            if (timeLeft > 0f)
                return true;
            AnimationClipEnd end = pendingEnd;
            pendingEnd = null;
            Player.Send(gameObject, end.function, null);
            return pendingEnd != null;
        }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip audioClip;
        private bool looping;
        private bool playing;

        public AudioClip clip
        {
            get { return audioClip; }
            set { audioClip = value; }
        }

        public bool loop
        {
            get { return looping; }
            set { looping = value; }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop, whereas Unity sets
        /// it to false when such a clip ends.
        /// </summary>
        public void Play()
        {
            playing = audioClip != null;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class Camera : Behaviour
    {
        // The first enabled camera on an active object of the scene.
        public static Camera main
        {
            // Unlike Unity's Camera.main, this does not require the MainCamera tag.
            get
            {
                List<Component> found = new List<Component>();
                foreach (GameObject root in Player.roots)
                    GameObject.Collect(root, typeof(Camera), found, false);
                foreach (Component c in found)
                {
                    if (((Camera)c).enabled)
                        return (Camera)c;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the point unchanged, whereas Unity projects the screen point into world space
        /// through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Renderer : Component
    {
        private Material shared;

        public Material material
        {
            // Returns the shared material itself, so changes to it also show through
            // sharedMaterial, whereas Unity gives each renderer its own copy.
            get
            {
                if (shared == null)
                    shared = new Material();
                return shared;
            }
            set { shared = value; }
        }

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; }
        }
    }

    public class Material : Object
    {
        private Texture texture;
        private int queue = -1;

        internal Material()
        {
        }

        public Texture mainTexture
        {
            get { return texture; }
            set { texture = value; }
        }

        public int renderQueue
        {
            get { return queue; }
            set { queue = value; }
        }
    }

    public class Texture : Object
    {
        internal Texture()
        {
        }
    }

    public class Texture2D : Texture
    {
        internal Texture2D()
        {
        }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        internal TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }
}
