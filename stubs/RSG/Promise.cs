// Stand-in for the RSG C-Sharp-Promise library (RSG.IPromise, IPromise<T>, Promise, Promise<T>):
// only what the game calls. Settling runs the handlers at once, in the order added; a handler added
// after settling runs at once. An exception thrown by a handler rejects the promise that Then
// returned. A rejection that meets no handler at all is logged through Debug.LogException, so it is
// not lost (except for Promise<T>.Rejected, whose caller attaches its handlers right after).
using System;
using System.Collections.Generic;
using RSG.Exceptions;

namespace RSG
{
	public interface IPromise
	{
		IPromise Then(Action onResolved);
		IPromise Then(Action onResolved, Action<Exception> onRejected);
	}

	public interface IPromise<T>
	{
		IPromise Then(Action<T> onResolved);
		IPromise Then(Action<T> onResolved, Action<Exception> onRejected);
	}

	// The state and handlers shared by Promise and Promise<T>.
	internal sealed class PromiseCore<T>
	{
		private enum State
		{
			Pending,
			Resolved,
			Rejected
		}

		private State state;
		private T value;
		private Exception error;
		private readonly List<KeyValuePair<Action<T>, Action<Exception>>> handlers = new List<KeyValuePair<Action<T>, Action<Exception>>>();

		internal bool IsPending
		{
			get { return state == State.Pending; }
		}

		internal void Resolve(T result)
		{
			if (state != State.Pending)
				throw new PromiseStateException("Attempt to resolve a promise that is already in state: " + state + ", a promise can only be resolved when it is still in state: Pending");
			state = State.Resolved;
			value = result;
			Flush();
		}

		internal void Reject(Exception exception, bool reportIfUnhandled)
		{
			if (state != State.Pending)
				throw new PromiseStateException("Attempt to reject a promise that is already in state: " + state + ", a promise can only be rejected when it is still in state: Pending");
			state = State.Rejected;
			error = exception ?? new PromiseException("Rejected without an exception");
			if (handlers.Count == 0 && reportIfUnhandled)
				UnityEngine.Debug.LogException(error);
			Flush();
		}

		internal void Add(Action<T> onResolved, Action<Exception> onRejected)
		{
			if (state == State.Pending)
				handlers.Add(new KeyValuePair<Action<T>, Action<Exception>>(onResolved, onRejected));
			else
				Run(onResolved, onRejected);
		}

		private void Flush()
		{
			var toRun = handlers.ToArray();
			handlers.Clear();
			foreach (var h in toRun)
				Run(h.Key, h.Value);
		}

		private void Run(Action<T> onResolved, Action<Exception> onRejected)
		{
			if (state == State.Resolved)
				onResolved(value);
			else
				onRejected(error);
		}

		// Then: the returned promise settles after the handler, or rejects with what it throws.
		internal IPromise Then(Action<T> onResolved, Action<Exception> onRejected)
		{
			var result = new Promise();
			Add(v =>
			{
				try
				{
					onResolved?.Invoke(v);
				}
				catch (Exception e)
				{
					result.Reject(e);
					return;
				}
				result.Resolve();
			}, e =>
			{
				if (onRejected == null)
				{
					result.Reject(e);
					return;
				}
				try
				{
					onRejected(e);
				}
				catch (Exception ex)
				{
					result.Reject(ex);
					return;
				}
				result.Resolve();
			});
			return result;
		}
	}

	public class Promise : IPromise
	{
		private readonly PromiseCore<bool> core = new PromiseCore<bool>();

		internal bool IsPending
		{
			get { return core.IsPending; }
		}

		public void Resolve()
		{
			core.Resolve(true);
		}

		public void Reject(Exception ex)
		{
			core.Reject(ex, true);
		}

		public IPromise Then(Action onResolved)
		{
			return Then(onResolved, null);
		}

		public IPromise Then(Action onResolved, Action<Exception> onRejected)
		{
			return core.Then(onResolved == null ? (Action<bool>)null : _ => onResolved(), onRejected);
		}

		// Resolves when every promise has resolved; rejects with the first rejection, later ones are ignored.
		public static IPromise All(params IPromise[] promises)
		{
			var result = new Promise();
			var left = promises.Length;
			if (left == 0)
				result.Resolve();
			foreach (var p in promises)
				p.Then(() =>
				{
					left--;
					if (left == 0 && result.IsPending)
						result.Resolve();
				}, e =>
				{
					if (result.IsPending)
						result.Reject(e);
				});
			return result;
		}
	}

	public class Promise<T> : IPromise<T>
	{
		private readonly PromiseCore<T> core = new PromiseCore<T>();

		internal bool IsPending
		{
			get { return core.IsPending; }
		}

		public void Resolve(T value)
		{
			core.Resolve(value);
		}

		public void Reject(Exception ex)
		{
			core.Reject(ex, true);
		}

		public IPromise Then(Action<T> onResolved)
		{
			return core.Then(onResolved, null);
		}

		public IPromise Then(Action<T> onResolved, Action<Exception> onRejected)
		{
			return core.Then(onResolved, onRejected);
		}

		public static IPromise<T> Resolved(T value)
		{
			var p = new Promise<T>();
			p.Resolve(value);
			return p;
		}

		public static IPromise<T> Rejected(Exception ex)
		{
			var p = new Promise<T>();
			p.core.Reject(ex, false);
			return p;
		}

		// The first promise to settle decides the result; later settles are ignored.
		public static IPromise<T> Race(params IPromise<T>[] promises)
		{
			if (promises.Length == 0)
				throw new InvalidOperationException("At least 1 input promise must be provided for Race");
			var result = new Promise<T>();
			foreach (var p in promises)
				p.Then(v =>
				{
					if (result.IsPending)
						result.Resolve(v);
				}, e =>
				{
					if (result.IsPending)
						result.Reject(e);
				});
			return result;
		}
	}
}
