/*
 * Holds the four IAsyncResult values in plain fields that the code completing an operation fills
 * through separate setter methods. The getters return whatever was last set, and nothing here
 * signals the wait handle or synchronizes access.
 */
using System;
using System.Threading;

internal sealed class AsyncOperationResult : IAsyncResult{
	private object _asyncState;
	private WaitHandle _asyncWaitHandle;
	private bool _completedSynchronously;
	private bool _isCompleted;

	public object AsyncState{
		get{
			return _asyncState;
		}
	}

	public void SetAsyncState(object state){
		_asyncState = state;
	}

	public WaitHandle AsyncWaitHandle{
		get{
			return _asyncWaitHandle;
		}
	}

	public void SetWaitHandle(WaitHandle waitHandle){
		_asyncWaitHandle = waitHandle;
	}

	public bool CompletedSynchronously{
		get{
			return _completedSynchronously;
		}
	}

	public void SetCompletedSynchronously(bool completedSynchronously){
		_completedSynchronously = completedSynchronously;
	}

	public bool IsCompleted{
		get{
			return _isCompleted;
		}
	}

	public void SetCompletedFlag(bool isDone){
		_isCompleted = isDone;
	}
}
