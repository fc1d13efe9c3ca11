/*
 * Wraps a reusable TaskCompletionSource. SafeInitialize arms a new source under a lock and
 * publishes its Task. Each Set or TrySet method completes the current source and then clears the
 * field, so a later SafeInitialize can arm a fresh one. Set methods throw when nothing is armed,
 * while TrySet methods return quietly. The Task property keeps the last published task after
 * completion, so callers can still await it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Runtime.Grpc
{
	public class TaskCompletionSourceSync<T>
	{
		private TaskCompletionSource<T>? taskCompletionSource;

		private readonly TaskCreationOptions taskCreationOptions;

		private Task<T>? task;

		private readonly object taskCompletionSourceLock = new object();

		public Task<T> Task
		{
			get
			{
				if (task == null)
				{
					throw new System.InvalidOperationException("Current TaskCompletionSourceSync.Task is null, call SafeInitialize() first");
				}
				return task;
			}
			private set
			{
				task = value;
			}
		}

		public TaskCompletionSourceSync(TaskCreationOptions taskCreationOptions = TaskCreationOptions.None)
		{
			this.taskCreationOptions = taskCreationOptions;
		}

		public bool SafeInitialize()
		{
			lock (taskCompletionSourceLock)
			{
				// Returns false while a source is armed and not yet cleared, so of two racing
				// callers only one gets true.
				if (taskCompletionSource != null)
				{
					return false;
				}
				taskCompletionSource = new TaskCompletionSource<T>(taskCreationOptions);
				Task = taskCompletionSource.Task;
				return true;
			}
		}

		public void InitializeOrThrowIfInitialized()
		{
			if (!SafeInitialize())
			{
				throw new System.InvalidOperationException("TaskCompletionSourceSync already initialized");
			}
		}

		public void SetResult(T result)
		{
			TaskCompletionSource<T> obj = getTaskCompletionSourceOrThrow();
			obj.SetResult(result);
			// If the source was already completed, SetResult throws before the field is cleared.
			setTaskCompletionSource(null);
		}

		public void TrySetResult(T result)
		{
			// The field is read without the lock. If another thread has already completed the same
			// source, TrySetResult on it just returns false.
			TaskCompletionSource<T>? obj = taskCompletionSource;
			if (obj == null)
			{
				return;
			}
			obj.TrySetResult(result);
			setTaskCompletionSource(null);
		}

		public void SetCanceled()
		{
			TaskCompletionSource<T> obj = getTaskCompletionSourceOrThrow();
			obj.SetCanceled();
			setTaskCompletionSource(null);
		}

		public void TrySetCanceled()
		{
			TaskCompletionSource<T>? obj = taskCompletionSource;
			if (obj == null)
			{
				return;
			}
			obj.TrySetCanceled();
			setTaskCompletionSource(null);
		}

		public void SetException(Exception exception)
		{
			TaskCompletionSource<T> obj = getTaskCompletionSourceOrThrow();
			obj.SetException(exception);
			setTaskCompletionSource(null);
		}

		public void SetException(IEnumerable<Exception> exceptions)
		{
			TaskCompletionSource<T> obj = getTaskCompletionSourceOrThrow();
			obj.SetException(exceptions);
			setTaskCompletionSource(null);
		}

		public void TrySetException(Exception exception)
		{
			if (taskCompletionSource == null)
			{
				return;
			}
			taskCompletionSource?.TrySetException(exception);
			setTaskCompletionSource(null);
		}

		public void TrySetException(IEnumerable<Exception> exceptions)
		{
			if (taskCompletionSource == null)
			{
				return;
			}
			taskCompletionSource?.TrySetException(exceptions);
			setTaskCompletionSource(null);
		}

		public bool IsTaskCompletionSourceInitialized()
		{
			return taskCompletionSource == null;
		}

		private TaskCompletionSource<T> getTaskCompletionSourceOrThrow()
		{
			TaskCompletionSource<T>? obj = taskCompletionSource;
			if (obj == null)
			{
				throw new InvalidOperationException("Invalid operation on TaskCompletionSourceSync.TaskCompletionSource because it is null");
			}
			return obj;
		}

		/// <summary>
		/// Writes under the same lock as SafeInitialize so creation and clearing do not interleave.
		/// Only a completed source is replaced, so one that SafeInitialize armed after a racing
		/// completer read the field stays.
		/// </summary>
		private void setTaskCompletionSource(TaskCompletionSource<T>? taskCompletionSource)
		{
			lock (taskCompletionSourceLock)
			{
				// Example: two completers both read source A, and the first completes and clears
				// it. SafeInitialize then arms B. When the second completer's clear arrives, B is
				// not completed, so the field stays B.
				if (this.taskCompletionSource?.Task.IsCompleted == true)
				{
					this.taskCompletionSource = taskCompletionSource;
				}
			}
		}
	}
}
