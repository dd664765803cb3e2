// Stand-in for the RSG promise library ("C-Sharp-Promise"): IPromise<T> and Promise<T>, a promise of a value,
// written from the game's callers. Same rules as Promise.cs, including its Catch semantics (the rejection goes on:
// Catch returns an IPromise<T> that is rejected again after the handler ran).
using System;

namespace RSG
{
    /// <summary>
    /// This interface offers only these overloads. The RSG library's IPromise&lt;T&gt; also has
    /// Then overloads that take a rejection handler, among further members.
    /// </summary>
    public interface IPromise<T>
    {
        IPromise Then(Func<T, IPromise> onResolved);
        IPromise<TConverted> Then<TConverted>(Func<T, IPromise<TConverted>> onResolved);
        IPromise<TConverted> Then<TConverted>(Func<T, TConverted> transform);
        IPromise<T> Catch(Action<Exception> onRejected);
        void Done();
        void Done(Action<T> onResolved);
        void Done(Action<T> onResolved, Action<Exception> onRejected);
    }

    /// <summary>
    /// Unlike the RSG library's Promise&lt;T&gt;, this stub has no constructor that takes a
    /// resolver callback, so a promise here is settled only by calling Resolve or Reject.
    /// </summary>
    public class Promise<T> : IPromise<T>, IPromiseInfo
    {
        private Action _handlers;
        private T _value;
        private Exception _error;

        public Promise()
        {
            Id = Promise.NextId();
            Promise.Track(this, true);
        }

        public int Id { get; private set; }
        public string Name { get; set; }
        public PromiseState CurState { get; private set; }

        public static IPromise<T> Resolved(T value)
        {
            var promise = new Promise<T>();
            promise.Resolve(value);
            return promise;
        }

        public static IPromise<T> Rejected(Exception ex)
        {
            var promise = new Promise<T>();
            promise.Reject(ex);
            return promise;
        }

        public void Resolve(T value)
        {
            Settle(PromiseState.Resolved, value, null);
        }

        public void Reject(Exception ex)
        {
            Settle(PromiseState.Rejected, default(T), ex ?? throw new ArgumentNullException(nameof(ex)));
        }

        public IPromise Then(Func<T, IPromise> onResolved)
        {
            var result = new Promise();
            Subscribe(v => Promise.TryRun(() => onResolved(v).Done(result.Resolve, result.Reject), result.Reject), result.Reject);
            return result;
        }

        public IPromise<TConverted> Then<TConverted>(Func<T, IPromise<TConverted>> onResolved)
        {
            var result = new Promise<TConverted>();
            Subscribe(v => Promise.TryRun(() => onResolved(v).Done(result.Resolve, result.Reject), result.Reject), result.Reject);
            return result;
        }

        public IPromise<TConverted> Then<TConverted>(Func<T, TConverted> transform)
        {
            var result = new Promise<TConverted>();
            Subscribe(v =>
            {
                var converted = default(TConverted);
                if (Promise.TryRun(() => converted = transform(v), result.Reject))
                    result.Resolve(converted);
            }, result.Reject);
            return result;
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var result = new Promise<T>();
            Subscribe(result.Resolve, ex => { if (Promise.TryRun(() => onRejected(ex), result.Reject)) result.Reject(ex); });
            return result;
        }

        public void Done()
        {
            Done(null, null);
        }

        public void Done(Action<T> onResolved)
        {
            Done(onResolved, null);
        }

        public void Done(Action<T> onResolved, Action<Exception> onRejected)
        {
            Subscribe(
                v => { if (onResolved != null) Promise.TryRun(() => onResolved(v), e => Promise.ReportUnhandled(this, e)); },
                ex =>
                {
                    if (onRejected != null)
                        Promise.TryRun(() => onRejected(ex), e => Promise.ReportUnhandled(this, e));
                    else
                        Promise.ReportUnhandled(this, ex);
                });
        }

        private void Subscribe(Action<T> onResolved, Action<Exception> onRejected)
        {
            Action handler = () =>
            {
                if (CurState == PromiseState.Resolved)
                    onResolved(_value);
                else
                    onRejected(_error);
            };

            if (CurState == PromiseState.Pending)
                _handlers += handler;
            else
                handler();
        }

        private void Settle(PromiseState state, T value, Exception error)
        {
            Promise.CheckPending(this, CurState, state);
            CurState = state;
            _value = value;
            _error = error;
            Promise.Track(this, false);

            var handlers = _handlers;
            _handlers = null;
            handlers?.Invoke();
        }
    }
}
