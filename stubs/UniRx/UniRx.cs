// Stand-in for UniRx (Reactive Extensions for Unity): Unit, Subject, Subscribe, Observable.Timer on the loop's time,
// DelayFrame on its frames, and the OnEnable/OnDisable triggers fed by the engine's lifecycle.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    /// <summary>
    /// Unlike UniRx's Subject, this one never stops: OnNext still reaches subscribers after
    /// OnCompleted or OnError, and a late subscriber gets no OnCompleted.
    /// </summary>
    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public void OnNext(T value) { foreach (var o in observers.ToArray()) o.OnNext(value); }
        public void OnError(Exception error) { foreach (var o in observers.ToArray()) o.OnError(error); }
        public void OnCompleted() { foreach (var o in observers.ToArray()) o.OnCompleted(); }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            return new Disposer(() => observers.Remove(observer));
        }
    }

    sealed class Disposer : IDisposable
    {
        Action action;
        public Disposer(Action action) { this.action = action; }
        public void Dispose() { var a = action; action = null; a?.Invoke(); }
    }

    sealed class Observer<T> : IObserver<T>
    {
        readonly Action<T> next;
        public Observer(Action<T> next) { this.next = next; }
        public void OnNext(T value) => next(value);
        /// <summary>
        /// Errors are only logged here; UniRx's Subscribe with just an onNext rethrows them.
        /// </summary>
        public void OnError(Exception error) => Debug.LogException(error);
        public void OnCompleted() { }
    }

    sealed class Source<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public Source(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new Observer<T>(onNext));
    }

    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime) => new Source<long>(o =>
        {
            bool off = false;
            float due = Time.time + (float)dueTime.TotalSeconds;
            PluginLoop.Add(() =>
            {
                if (off) return true;
                if (Time.time < due) return false;
                o.OnNext(0);
                o.OnCompleted();
                return true;
            });
            return new Disposer(() => off = true);
        });

        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount) => new Source<T>(o =>
        {
            bool off = false;
            var sub = source.Subscribe(new Observer<T>(v => PluginLoop.After(frameCount, () => { if (!off) o.OnNext(v); })));
            return new Disposer(() => { off = true; sub.Dispose(); });
        });
    }
}

namespace UniRx.Triggers
{
    /// <summary>
    /// Nothing completes these subjects when the object is destroyed, unlike UniRx's triggers,
    /// which send OnCompleted then.
    /// </summary>
    public class ObservableEnableTrigger : MonoBehaviour
    {
        internal readonly Subject<Unit> onEnable = new Subject<Unit>(), onDisable = new Subject<Unit>();

        void OnEnable() => onEnable.OnNext(Unit.Default);
        void OnDisable() => onDisable.OnNext(Unit.Default);
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> OnEnableAsObservable(this Component component) => Trigger(component.gameObject).onEnable;
        public static IObservable<Unit> OnDisableAsObservable(this GameObject gameObject) => Trigger(gameObject).onDisable;

        static ObservableEnableTrigger Trigger(GameObject go)
        {
            var t = go.GetComponent<ObservableEnableTrigger>();
            if (t == null) t = go.AddComponent<ObservableEnableTrigger>();
            return t;
        }
    }
}
