using System.Collections.Generic;
using System.Threading.Tasks;

namespace Runtime.GrpcServices
{
    /// <summary>
    /// Wraps a TaskCompletionSource that can be armed again after it completes. Every Set and
    /// TrySet call clears the source, so one initialization serves exactly one completion.
    /// </summary>
    public class TaskCompletionSourceSync<T>
    {
        private TaskCompletionSource<T> _tcs;
        private readonly TaskCreationOptions _taskCreationOptions;
        /// <summary>
        /// The last task stays readable after the source is cleared, so awaiters still see the
        /// completed result.
        /// </summary>
        private Task<T> _task;
        private readonly object _lockObject = new object();

        // Constructor accepts optional TaskCreationOptions
        public TaskCompletionSourceSync(TaskCreationOptions taskCreationOptions = TaskCreationOptions.None)
        {
            _taskCreationOptions = taskCreationOptions;
        }

        // Public property to expose the Task from the TaskCompletionSource
        public Task<T> Task
        {
            get
            {
                if (_task == null)
                {
                    throw new System.InvalidOperationException("The TaskCompletionSource has not been initialized. Call InitializeOrThrowIfInitialized() first.");
                }
                return _task;
            }
        }

        // Private method to set the Task
        private void SetTcs(Task<T> tcsValue)
        {
            _task = tcsValue;
        }

        // Method to safely initialize the TaskCompletionSource
        public bool SafeInitialize()
        {
            // The lock only guards the check-then-create step. The completion methods read _tcs
            // without it.
            lock (_lockObject)
            {
                if (_tcs != null)
                {
                    // Returns false while a previous source has not been completed yet.
                    return false;
                }

                _tcs = new TaskCompletionSource<T>(_taskCreationOptions);
                SetTcs(_tcs.Task);

                return true;
            }
        }

        // Method to initialize or throw an exception if already initialized
        public void InitializeOrThrowIfInitialized()
        {
            if (!SafeInitialize())
            {
                throw new System.InvalidOperationException("TaskCompletionSource has already been initialized.");
            }
        }

        // Method to set the result of the TaskCompletionSource
        public void SetResult(T result)
        {
            TaskCompletionSource<T> tcs = GetTcsWithVerification();
            tcs.SetResult(result);
            // Clearing the source only after completion lets SafeInitialize start a new cycle.
            SafeDispose();
        }

        // Method to try to set the result if the TaskCompletionSource is initialized
        public void TrySetResult(T result)
        {
            // The field is copied into a local, so the later null check and use refer to the same
            // instance.
            TaskCompletionSource<T> tcs = _tcs;
            if (tcs == null)
            {
                return;
            }

            tcs.TrySetResult(result);
            // The source is cleared even when TrySetResult returns false.
            SafeDispose();
        }

        // Method to set the TaskCompletionSource as cancelled
        public void SetCanceled()
        {
            TaskCompletionSource<T> tcs = GetTcsWithVerification();
            tcs.SetCanceled();
            SafeDispose();
        }

        // Method to try to set the cancellation if the TaskCompletionSource is initialized
        public void TrySetCanceled()
        {
            TaskCompletionSource<T> tcs = _tcs;
            if (tcs == null)
            {
                return;
            }

            tcs.TrySetCanceled();
            SafeDispose();
        }

        // Method to set an exception on the TaskCompletionSource
        public void SetException(System.Exception exception)
        {
            TaskCompletionSource<T> tcs = GetTcsWithVerification();
            tcs.SetException(exception);
            SafeDispose();
        }

        // Method to set multiple exceptions on the TaskCompletionSource
        public void SetException(IEnumerable<System.Exception> exceptions)
        {
            TaskCompletionSource<T> tcs = GetTcsWithVerification();
            tcs.SetException(exceptions);
            SafeDispose();
        }

        // Method to try to set an exception if the TaskCompletionSource is initialized
        public void TrySetException(System.Exception exception)
        {
            TaskCompletionSource<T> tcs = _tcs;
            if (tcs == null)
            {
                return;
            }

            _tcs?.TrySetException(exception);
            SafeDispose();
        }

        // Method to try to set multiple exceptions if the TaskCompletionSource is initialized
        public void TrySetException(IEnumerable<System.Exception> exceptions)
        {
            TaskCompletionSource<T> tcs = _tcs;
            if (tcs == null)
            {
                return;
            }

            _tcs?.TrySetException(exceptions);
            SafeDispose();
        }

        // Returns true while no TaskCompletionSource is set
        public bool IsTaskCompletionSourceInitialized()
        {
            // Despite its name, this returns true only when no source is currently armed.
            return (_tcs == null);
        }

        // Private method to ensure the TaskCompletionSource is initialized before performing an action
        private TaskCompletionSource<T> GetTcsWithVerification()
        {
            TaskCompletionSource<T> tcs = _tcs;
            if (tcs == null)
            {
                throw new System.InvalidOperationException("The TaskCompletionSource has not been initialized. Call InitializeOrThrowIfInitialized() first.");
            }

            return tcs;
        }

        // Method to safely reset the TaskCompletionSource
        private void SafeDispose()
        {
            lock (_lockObject)
            {
                if (_tcs != null && _tcs.Task.IsCompleted)
                {
                    _tcs = null;
                }
            }
        }
    }
}
