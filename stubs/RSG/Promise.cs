// Stand-in for the RSG promise library ("C-Sharp-Promise"): IPromise, the non-generic Promise, pending-promise
// tracking and the unhandled-rejection event, written from the game's callers. Handlers run synchronously, at once
// if the promise has already settled, otherwise when it settles; an exception thrown in a Then/Catch/Finally handler
// rejects the promise that call returned.
//
// Catch semantics taken: the rejection goes on. Catch(handler) runs the handler and returns a promise that resolves
// when the source resolves and is rejected again (same exception) when the source was rejected. The flows of the
// first commit need it:
// - LoginController.ClaimUserName: Register(..).Catch(HandleLoginException).Then(t => ..) must not resolve after a
//   failed Register, or RegistrationViewController advances its page sequence without a claimed username;
// - ContentManager.GetRemoteTimestamp: .Catch(ex => promise.Resolve(-1)).Done(www => ..) must not go on into Done
//   with no download (www null), which would resolve its promise a second time;
// - Reset password / lost username view controllers: .Catch(show error).Then(next request).Done(show "sent" page)
//   must stop after showing the error;
// - AppController.InitializeApp: a rejected step (CheckVersion) stops the chain before login; its Done() reports it.
// ContentManager.SyncAllContent / SyncEarlyContent, which must resolve when a syncable fails, log the failure and
// resolve through a promise of their own rather than through Catch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace RSG
{
    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved
    }

    public interface IPromiseInfo
    {
        int Id { get; }
        string Name { get; }
    }

    public interface IPendingPromise
    {
        void Resolve();
        void Reject(Exception ex);
    }

    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise<T> Then<T>(Func<IPromise<T>> onResolved);
        IPromise ThenAll(Func<IEnumerable<IPromise>> chain);
        IPromise Catch(Action<Exception> onRejected);
        IPromise Finally(Action onComplete);
        void Done();
        void Done(Action onResolved);
        void Done(Action onResolved, Action<Exception> onRejected);
    }

    public class Promise : IPromise, IPendingPromise, IPromiseInfo
    {
        /// <summary>Raised for a rejection that reaches a Done without a reject handler, or a Done handler that throws.</summary>
        public static event EventHandler<ExceptionEventArgs> UnhandledException;

        private static readonly HashSet<IPromiseInfo> _pending = new HashSet<IPromiseInfo>();
        private static int _lastId;

        private Action _handlers;
        private Exception _error;

        public Promise()
        {
            Id = NextId();
            Track(this, true);
        }

        public int Id { get; private set; }
        public string Name { get; set; }
        public PromiseState CurState { get; private set; }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            var promise = new Promise();
            promise.Reject(ex);
            return promise;
        }

        public static IPromise All(params IPromise[] promises)
        {
            return All((IEnumerable<IPromise>)promises);
        }

        /// <summary>Resolves when every promise has resolved (at once for none); rejects with the first rejection.</summary>
        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var all = promises.ToArray();
            var result = new Promise();
            var remaining = all.Length;
            if (remaining == 0)
                result.Resolve();

            foreach (var promise in all)
            {
                promise.Done(
                    () => { if (--remaining == 0 && result.CurState == PromiseState.Pending) result.Resolve(); },
                    ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
            }

            return result;
        }

        /// <summary>The promises created and not yet settled, oldest first (tracking is always on; nothing enables it).</summary>
        public static IEnumerable<IPromiseInfo> GetPendingPromises()
        {
            lock (_pending)
                return _pending.OrderBy(p => p.Id).ToArray();
        }

        public void Resolve()
        {
            Settle(PromiseState.Resolved, null);
        }

        public void Reject(Exception ex)
        {
            Settle(PromiseState.Rejected, ex ?? throw new ArgumentNullException(nameof(ex)));
        }

        public IPromise Then(Action onResolved)
        {
            var result = new Promise();
            Subscribe(() => { if (TryRun(onResolved, result.Reject)) result.Resolve(); }, result.Reject);
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var result = new Promise();
            Subscribe(() => TryRun(() => onResolved().Done(result.Resolve, result.Reject), result.Reject), result.Reject);
            return result;
        }

        public IPromise<T> Then<T>(Func<IPromise<T>> onResolved)
        {
            var result = new Promise<T>();
            Subscribe(() => TryRun(() => onResolved().Done(result.Resolve, result.Reject), result.Reject), result.Reject);
            return result;
        }

        public IPromise ThenAll(Func<IEnumerable<IPromise>> chain)
        {
            return Then(() => All(chain()));
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            Subscribe(result.Resolve, ex => { if (TryRun(() => onRejected(ex), result.Reject)) result.Reject(ex); });
            return result;
        }

        /// <summary>Runs the action on either outcome; the returned promise then settles as this one did.</summary>
        public IPromise Finally(Action onComplete)
        {
            var result = new Promise();
            Subscribe(
                () => { if (TryRun(onComplete, result.Reject)) result.Resolve(); },
                ex => { if (TryRun(onComplete, result.Reject)) result.Reject(ex); });
            return result;
        }

        public void Done()
        {
            Done(null, null);
        }

        public void Done(Action onResolved)
        {
            Done(onResolved, null);
        }

        public void Done(Action onResolved, Action<Exception> onRejected)
        {
            Subscribe(
                () => { if (onResolved != null) TryRun(onResolved, e => ReportUnhandled(this, e)); },
                ex =>
                {
                    if (onRejected != null)
                        TryRun(() => onRejected(ex), e => ReportUnhandled(this, e));
                    else
                        ReportUnhandled(this, ex);
                });
        }

        private void Subscribe(Action onResolved, Action<Exception> onRejected)
        {
            Action handler = () =>
            {
                if (CurState == PromiseState.Resolved)
                    onResolved();
                else
                    onRejected(_error);
            };

            if (CurState == PromiseState.Pending)
                _handlers += handler;
            else
                handler();
        }

        private void Settle(PromiseState state, Exception error)
        {
            CheckPending(this, CurState, state);
            CurState = state;
            _error = error;
            Track(this, false);

            var handlers = _handlers;
            _handlers = null;
            handlers?.Invoke();
        }

        // Shared with Promise<T>.

        internal static int NextId()
        {
            return Interlocked.Increment(ref _lastId);
        }

        internal static void Track(IPromiseInfo promise, bool pending)
        {
            lock (_pending)
            {
                if (pending)
                    _pending.Add(promise);
                else
                    _pending.Remove(promise);
            }
        }

        internal static void CheckPending(IPromiseInfo promise, PromiseState current, PromiseState wanted)
        {
            if (current != PromiseState.Pending)
            {
                throw new InvalidOperationException(string.Format("Promise {0} cannot be {1}: it is already {2}.",
                    promise.Id, wanted == PromiseState.Resolved ? "resolved" : "rejected", current.ToString().ToLowerInvariant()));
            }
        }

        /// <summary>Runs the action; if it throws, hands the exception to onError and returns false.</summary>
        internal static bool TryRun(Action action, Action<Exception> onError)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                onError(ex);
                return false;
            }
        }

        internal static void ReportUnhandled(object promise, Exception ex)
        {
            UnhandledException?.Invoke(promise, new ExceptionEventArgs(ex));
        }
    }
}
