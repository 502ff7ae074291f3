// Stand-in for the Promises library (namespace Promises): deferred results with Done/Fail callbacks.
using System;
using System.Collections.Generic;

namespace Promises
{
    // A result that is resolved or rejected once; callbacks added after the outcome run at once.
    public class Promise
    {
        private readonly List<Action> doneCallbacks = new List<Action>();
        private readonly List<Action> failCallbacks = new List<Action>();

        public bool IsResolved { get; private set; }
        private bool rejected;

        public Promise Done(Action callback)
        {
            if (IsResolved) callback();
            else if (!rejected) doneCallbacks.Add(callback);
            return this;
        }

        public Promise Fail(Action callback)
        {
            if (rejected) callback();
            else if (!IsResolved) failCallbacks.Add(callback);
            return this;
        }

        protected void Settle(bool resolved)
        {
            if (IsResolved || rejected) return;
            IsResolved = resolved;
            rejected = !resolved;
            List<Action> run = new List<Action>(resolved ? doneCallbacks : failCallbacks);
            doneCallbacks.Clear();
            failCallbacks.Clear();
            foreach (Action callback in run) callback();
        }
    }

    public class Deferred : Promise
    {
        public void Resolve()
        {
            Settle(true);
        }

        public void Reject()
        {
            Settle(false);
        }

        public Promise Promise()
        {
            return this;
        }
    }

    // A result carrying a value of type T.
    public class Promise<T>
    {
        private readonly List<Action<T>> doneCallbacks = new List<Action<T>>();
        private readonly List<Action> failCallbacks = new List<Action>();
        private T value;

        public bool IsResolved { get; private set; }
        private bool rejected;

        public Promise<T> Done(Action<T> callback)
        {
            if (IsResolved) callback(value);
            else if (!rejected) doneCallbacks.Add(callback);
            return this;
        }

        public Promise<T> Done(Action callback)
        {
            return Done(v => callback());
        }

        public Promise<T> Fail(Action callback)
        {
            if (rejected) callback();
            else if (!IsResolved) failCallbacks.Add(callback);
            return this;
        }

        protected void Settle(bool resolved, T result)
        {
            if (IsResolved || rejected) return;
            value = result;
            IsResolved = resolved;
            rejected = !resolved;
            List<Action<T>> done = new List<Action<T>>(doneCallbacks);
            List<Action> fail = new List<Action>(failCallbacks);
            doneCallbacks.Clear();
            failCallbacks.Clear();
            if (resolved)
            {
                foreach (Action<T> callback in done) callback(result);
            }
            else
            {
                foreach (Action callback in fail) callback();
            }
        }
    }

    public class Deferred<T> : Promise<T>
    {
        public void Resolve(T result)
        {
            Settle(true, result);
        }

        public void Resolve()
        {
            Settle(true, default(T));
        }

        public void Reject()
        {
            Settle(false, default(T));
        }

        public Promise<T> Promise()
        {
            return this;
        }
    }
}
