// Stand-in for UniRx (reactive extensions for Unity): reactive properties, a few operators, button clicks and disposables.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default;
    }

    sealed class ActionDisposable : IDisposable
    {
        Action action;
        public ActionDisposable(Action action) => this.action = action;
        public bool IsDisposed => action == null;

        public void Dispose()
        {
            var a = action;
            action = null;
            a?.Invoke();
        }
    }

    sealed class ActionObserver<T>(Action<T> onNext) : IObserver<T>
    {
        public void OnNext(T value) => onNext(value);
        public void OnError(Exception error) => throw error;
        public void OnCompleted() { }
    }

    sealed class AnonymousObservable<T>(Func<IObserver<T>, IDisposable> subscribe) : IObservable<T>
    {
        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
    }

    /// <summary>
    /// Unlike UniRx's ReactiveProperty, this one is not IDisposable and has no
    /// SetValueAndForceNotify, so an equal value can never be forced through to observers.
    /// </summary>
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        T value;
        [NonSerialized] List<(IObserver<T> observer, ActionDisposable subscription)> observers;

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) => value = initialValue;

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                if (observers == null) return;
                // Over a snapshot, skipping observers disposed meanwhile.
                foreach (var o in observers.ToArray())
                    if (!o.subscription.IsDisposed) o.observer.OnNext(value);
            }
        }

        // Pushes the current value to the new observer at once.
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers ??= new List<(IObserver<T>, ActionDisposable)>();
            ActionDisposable subscription = null;
            subscription = new ActionDisposable(() => observers.RemoveAll(o => o.subscription == subscription));
            observers.Add((observer, subscription));
            observer.OnNext(value);
            return subscription;
        }
    }

    [Serializable] public class DoubleReactiveProperty : ReactiveProperty<double> { public DoubleReactiveProperty() { } public DoubleReactiveProperty(double v) : base(v) { } }
    [Serializable] public class IntReactiveProperty : ReactiveProperty<int> { public IntReactiveProperty() { } public IntReactiveProperty(int v) : base(v) { } }
    [Serializable] public class FloatReactiveProperty : ReactiveProperty<float> { public FloatReactiveProperty() { } public FloatReactiveProperty(float v) : base(v) { } }
    [Serializable] public class BoolReactiveProperty : ReactiveProperty<bool> { public BoolReactiveProperty() { } public BoolReactiveProperty(bool v) : base(v) { } }
    [Serializable] public class StringReactiveProperty : ReactiveProperty<string> { public StringReactiveProperty() { } public StringReactiveProperty(string v) : base(v) { } }

    public class CompositeDisposable : IDisposable
    {
        readonly List<IDisposable> items = new List<IDisposable>();

        public int Count => items.Count;
        public bool IsDisposed { get; private set; }

        public void Add(IDisposable item)
        {
            if (IsDisposed) item.Dispose();
            else items.Add(item);
        }

        // Disposes all items; the container stays usable (after Dispose, added items are disposed at once).
        public void Clear()
        {
            var old = items.ToArray();
            items.Clear();
            foreach (var d in old) d.Dispose();
        }

        public void Dispose()
        {
            IsDisposed = true;
            Clear();
        }
    }

    // OnDisable also runs when the scene is destroyed.
    public class ObservableDisableTrigger : UnityEngine.MonoBehaviour
    {
        public event Action Disabled;

        void OnDisable()
        {
            var d = Disabled;
            Disabled = null;
            d?.Invoke();
        }
    }

    public static class Observable
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(new ActionObserver<T>(onNext));

        /// <summary>
        /// Only values pass through here; UniRx's Where also forwards errors and completion.
        /// </summary>
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            new AnonymousObservable<T>(observer =>
                source.Subscribe(new ActionObserver<T>(x => { if (predicate(x)) observer.OnNext(x); })));

        // The subscription is disposed when gameObject is next disabled.
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, UnityEngine.GameObject gameObject) =>
            new AnonymousObservable<T>(observer =>
            {
                var trigger = gameObject.GetComponent<ObservableDisableTrigger>();
                if (!trigger) trigger = gameObject.AddComponent<ObservableDisableTrigger>();
                IDisposable inner = null;
                bool ended = false;
                // A disable only disposes the subscription here; UniRx's TakeUntilDisable also
                // calls the observer's OnCompleted.
                Action end = () => { ended = true; inner?.Dispose(); };
                trigger.Disabled += end;
                inner = source.Subscribe(observer);
                if (ended) inner.Dispose();
                return new ActionDisposable(() => { trigger.Disabled -= end; end(); });
            });

        public static IObservable<Unit> OnClickAsObservable(this UnityEngine.UI.Button button) =>
            new AnonymousObservable<Unit>(observer =>
            {
                UnityEngine.Events.UnityAction call = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(call);
                return new ActionDisposable(() => button.onClick.RemoveListener(call));
            });

        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }
}
