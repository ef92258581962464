using System;
using System.Collections.Generic;

namespace Pool
{
    /// <summary>
    /// One pooled object and whether it is in use.
    /// </summary>
    public class PoolObject<T>
    {
        public T Object;
        public bool IsActive;
    }

    /// <summary>
    /// Reuses objects made by a factory: activating takes a free one (or makes one) and runs the
    /// action on it before returning.
    /// </summary>
    public class PoolManager<T>
    {
        readonly Func<T> _create;
        readonly List<PoolObject<T>> _objects = new List<PoolObject<T>>();

        /// <summary>
        /// The factory is called only when an object is needed and none is free.
        /// </summary>
        public PoolManager(Func<T> create)
        {
            _create = create;
        }

        public int GetObjectCount()
        {
            return _objects.Count;
        }

        /// <summary>
        /// Frees every object without deactivating it; those not activated again are passed to
        /// Cleanup.
        /// </summary>
        public void MarkAllAsReusable()
        {
            foreach (var obj in _objects)
            {
                obj.IsActive = false;
            }
        }

        public PoolObject<T> GetAndActivateObject(Action<T> onActivate)
        {
            var poolObject = _objects.Find(obj => !obj.IsActive);
            if (poolObject == null)
            {
                poolObject = new PoolObject<T>() { Object = _create() };
                _objects.Add(poolObject);
            }
            poolObject.IsActive = true;
            onActivate?.Invoke(poolObject.Object);
            return poolObject;
        }

        public void ActivateObject(Action<T> onActivate)
        {
            GetAndActivateObject(onActivate);
        }

        /// <summary>
        /// Runs the action on every free object.
        /// </summary>
        public void Cleanup(Action<T> onDeactivate)
        {
            foreach (var obj in _objects.FindAll(obj => !obj.IsActive))
            {
                onDeactivate?.Invoke(obj.Object);
            }
        }

        public void DeactiveAllObject(Action<T> onDeactivate)
        {
            MarkAllAsReusable();
            Cleanup(onDeactivate);
        }

        public void ReturnObject(T obj, Action<T> onDeactivate)
        {
            var poolObject = _objects.Find(o => EqualityComparer<T>.Default.Equals(o.Object, obj));
            if (poolObject != null)
            {
                poolObject.IsActive = false;
            }
            onDeactivate?.Invoke(obj);
        }
    }
}
