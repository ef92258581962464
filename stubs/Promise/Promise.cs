// Stand-in for the RSG promises library (RSG.Promise, not served by a registry): a working replacement
// written from the callers, not the library's code.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise<T> Then<T>(Func<IPromise<T>> onResolved);
        IPromise Catch(Action<Exception> onRejected);
        IPromise Finally(Action onComplete);
        void Done(Action onResolved);
    }

    /// <summary>
    /// IPromise&lt;T&gt; here declares no Catch, Done or Finally, all of which RSG's generic
    /// promise interface has, so a value promise can only be chained on through Then.
    /// </summary>
    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise Then(Func<T, IPromise> onResolved);
        IPromise<TConverted> Then<TConverted>(Func<T, IPromise<TConverted>> onResolved);
        IPromise<TConverted> Then<TConverted>(Func<T, TConverted> transform);
        IPromise<T> Progress(Action<float> onProgress);
    }

    /// <summary>State and callbacks shared by both promise kinds.</summary>
    public abstract class PromiseBase
    {
        private bool _settled;
        internal bool Pending => !_settled;
        private Exception _error;
        private List<Action> _callbacks = new List<Action>();
        private List<Action<float>> _progress = new List<Action<float>>();

        internal void Settle(Exception error)
        {
            if (_settled) throw new InvalidOperationException("Attempt to settle a promise that is already " + (_error == null ? "resolved" : "rejected"));
            _settled = true;
            _error = error;
            var callbacks = _callbacks;
            _callbacks = null;
            _progress = null;
            foreach (var callback in callbacks) callback();
        }

        public void Reject(Exception ex) => Settle(ex ?? new ArgumentNullException(nameof(ex)));

        public void ReportProgress(float progress)
        {
            if (_settled) throw new InvalidOperationException("Attempt to report progress on a settled promise");
            foreach (var handler in _progress.ToArray()) handler(progress);
        }

        internal void AddProgress(Action<float> onProgress)
        {
            if (!_settled) _progress.Add(onProgress);
        }

        private void OnSettled(Action callback)
        {
            if (_settled) callback();
            else _callbacks.Add(callback);
        }

        /// <summary>Settles next from this promise: a rejection is passed on, a resolution runs step;
        /// an exception thrown by a handler rejects next.</summary>
        internal R Chain<R>(R next, Action step, Action<Exception> onRejected = null) where R : PromiseBase
        {
            OnSettled(() =>
            {
                try
                {
                    if (_error == null) step();
                    else if (onRejected == null) next.Reject(_error);
                    else onRejected(_error);
                }
                catch (Exception ex) when (next.Pending)
                {
                    next.Reject(ex);
                }
            });
            return next;
        }

        /// <summary>Settles this promise as the returned one settles.</summary>
        internal void Follow(IPromise source) => source.Then(() => Settle(null)).Catch(Reject);

        /// <summary>Done logs a rejection no Catch handled.</summary>
        internal static void Unhandled(Exception ex) => UnityEngine.Debug.LogException(ex);
    }

    public class Promise : PromiseBase, IPromise
    {
        public void Resolve() => Settle(null);

        public IPromise Then(Action onResolved)
        {
            var next = new Promise();
            return Chain(next, () => { onResolved(); next.Resolve(); });
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var next = new Promise();
            return Chain(next, () => next.Follow(onResolved()));
        }

        public IPromise<T> Then<T>(Func<IPromise<T>> onResolved)
        {
            var next = new Promise<T>();
            return Chain(next, () => next.Follow(onResolved()));
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise();
            return Chain(next, next.Resolve, ex => { onRejected(ex); next.Resolve(); });
        }

        public IPromise Finally(Action onComplete)
        {
            var next = new Promise();
            return Chain(next, () => { onComplete(); next.Resolve(); }, ex => { onComplete(); next.Reject(ex); });
        }

        /// <summary>
        /// A rejection left unhandled is logged with Debug.LogException here, while RSG passes it
        /// to the static Promise.UnhandledException event.
        /// </summary>
        public void Done(Action onResolved) => Then(onResolved).Catch(Unhandled);
    }

    public class Promise<T> : PromiseBase, IPromise<T>
    {
        private T _value;

        public void Resolve(T value)
        {
            if (Pending) _value = value;
            Settle(null);
        }

        public IPromise Then(Action<T> onResolved)
        {
            var next = new Promise();
            return Chain(next, () => { onResolved(_value); next.Resolve(); });
        }

        public IPromise Then(Func<T, IPromise> onResolved)
        {
            var next = new Promise();
            return Chain(next, () => next.Follow(onResolved(_value)));
        }

        public IPromise<TConverted> Then<TConverted>(Func<T, IPromise<TConverted>> onResolved)
        {
            var next = new Promise<TConverted>();
            return Chain(next, () => next.Follow(onResolved(_value)));
        }

        public IPromise<TConverted> Then<TConverted>(Func<T, TConverted> transform)
        {
            var next = new Promise<TConverted>();
            return Chain(next, () => next.Resolve(transform(_value)));
        }

        /// <summary>
        /// Handlers reach only this promise: a promise made by Then gets no progress reports in
        /// this stub, whereas RSG forwards progress down the chain.
        /// </summary>
        public IPromise<T> Progress(Action<float> onProgress)
        {
            AddProgress(onProgress);
            return this;
        }

        internal void Follow(IPromise<T> source) => source.Then(v => Resolve(v)).Catch(Reject);
    }
}
