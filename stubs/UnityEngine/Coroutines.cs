// Stand-in for Unity's engine: coroutines, yield instructions and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            // Progress is only 0 or 1 here and flips when the operation is marked done, whereas
            // Unity reports intermediate values while an operation runs.
            get { return done ? 1f : 0f; }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        private readonly Object loaded;

        internal AssetBundleRequest(Object asset)
        {
            loaded = asset;
            done = true;
        }

        public Object asset
        {
            get { return loaded; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        private readonly IEnumerator routine;
        private readonly List<Coroutine> waiters = new List<Coroutine>();
        private object wait;
        private int resumeFrame;
        private double resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool OwnerAlive()
        {
            return owner.IsAlive() && owner.gameObject.activeInHierarchy;
        }

        // Runs to the next yield and records what it waits for.
        internal void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                more = false;
            }
            if (!more)
            {
                Finish();
                return;
            }
            wait = routine.Current;
            resumeFrame = Player.frame + 1;
            WaitForSeconds seconds = wait as WaitForSeconds;
            if (seconds != null)
                resumeTime = Player.time + seconds.seconds;
            Coroutine inner = wait as Coroutine;
            if (inner != null && !inner.done)
                inner.waiters.Add(this);
        }

        internal bool Ready()
        {
            if (Player.frame < resumeFrame)
                return false;
            if (wait is WaitForSeconds)
                return Player.time + 1e-6 >= resumeTime;
            if (wait is Coroutine)
                return ((Coroutine)wait).done;
            if (wait is AsyncOperation)
                return ((AsyncOperation)wait).isDone;
            if (wait is WWW)
                return ((WWW)wait).isDone;
            return true;
        }

        internal void Stop()
        {
            done = true;
        }

        // A coroutine waiting on this one goes on in the same frame, as in Unity.
        private void Finish()
        {
            done = true;
            List<Coroutine> list = new List<Coroutine>(waiters);
            waiters.Clear();
            foreach (Coroutine w in list)
            {
                if (w.done || !ReferenceEquals(w.wait, this))
                    continue;
                if (w.OwnerAlive())
                    w.Step();
                else
                    w.Stop();
            }
        }
    }

    internal sealed class Invocation
    {
        internal MonoBehaviour owner;
        internal string method;
        internal double due;
        internal float rate;      // < 0: once
        internal bool cancelled;
    }
}
