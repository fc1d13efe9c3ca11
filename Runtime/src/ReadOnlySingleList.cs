/*
 * Presents exactly one fixed value as a read-only list through both the generic and the
 * non-generic collection interfaces, all implemented explicitly, so the members are reachable only
 * through an interface reference. Every count is 1 and index 0 is the only valid position. Lookups
 * compare with the default equality comparer, and every mutating member throws
 * NotSupportedException. Each GetEnumerator call returns a new SingleItemEnumerator, so separate
 * loops over the same instance never share a position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


internal sealed class ReadOnlySingleList<T> : IEnumerable, ICollection, IList, IEnumerable<T>, IReadOnlyCollection<T>, IReadOnlyList<T>, ICollection<T>, IList<T>
{
	/// <summary>
	/// The single element is readonly, so the list always yields the value it was constructed with.
	/// </summary>
	private readonly T item;

	public ReadOnlySingleList(T item)
	{
		this.item = item;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return new SingleItemEnumerator(item);
	}

	int ICollection.Count
	{
		get
		{
			return 1;
		}
	}

	bool ICollection.IsSynchronized
	{
		get
		{
			return false;
		}
	}

	object ICollection.SyncRoot
	{
		get
		{
			return this;
		}
	}

	void ICollection.CopyTo(Array array, int index)
	{
		// Writes one slot at index and does nothing else, so index must already lie inside the
		// array.
		array.SetValue(item, index);
	}

	object? IList.this[int index]
	{
		get
		{
			// Any index other than 0, negatives included, throws.
			if (index == 0)
				return item;
			throw new IndexOutOfRangeException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	bool IList.IsFixedSize
	{
		get
		{
			return true;
		}
	}

	bool IList.IsReadOnly
	{
		get
		{
			return true;
		}
	}

	int IList.Add(object? value)
	{
		throw new NotSupportedException();
	}

	void IList.Clear()
	{
		throw new NotSupportedException();
	}

	bool IList.Contains(object? value)
	{
		// The cast to T happens before comparing, so an object of an unrelated type fails at the
		// cast instead of returning false.
		return EqualityComparer<T>.Default.Equals(item, (T?)value);
	}

	int IList.IndexOf(object? value)
	{
		// Uses the same comparison as Contains, so the only possible results are 0 and -1.
		if (EqualityComparer<T>.Default.Equals(item, (T?)value))
			return 0;
		return -1;
	}

	void IList.Insert(int index, object? value)
	{
		throw new NotSupportedException();
	}

	void IList.Remove(object? value)
	{
		throw new NotSupportedException();
	}

	void IList.RemoveAt(int index)
	{
		throw new NotSupportedException();
	}

	IEnumerator<T> IEnumerable<T>.GetEnumerator()
	{
		return new SingleItemEnumerator(item);
	}

	int IReadOnlyCollection<T>.Count
	{
		get
		{
			return 1;
		}
	}

	T IReadOnlyList<T>.this[int index]
	{
		get
		{
			if (index == 0)
				return item;
			throw new IndexOutOfRangeException();
		}
	}

	int ICollection<T>.Count
	{
		get
		{
			return 1;
		}
	}

	bool ICollection<T>.IsReadOnly
	{
		get
		{
			return true;
		}
	}

	void ICollection<T>.Add(T item)
	{
		throw new NotSupportedException();
	}

	void ICollection<T>.Clear()
	{
		throw new NotSupportedException();
	}

	bool ICollection<T>.Contains(T item)
	{
		return EqualityComparer<T>.Default.Equals(this.item, item);
	}

	void ICollection<T>.CopyTo(T[] array, int arrayIndex)
	{
		// Writes a single element, so arrayIndex must be a valid position in the array.
		array[arrayIndex] = item;
	}

	bool ICollection<T>.Remove(T item)
	{
		throw new NotSupportedException();
	}

	T IList<T>.this[int index]
	{
		get
		{
			if (index == 0)
				return item;
			throw new IndexOutOfRangeException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	int IList<T>.IndexOf(T item)
	{
		if (EqualityComparer<T>.Default.Equals(this.item, item))
			return 0;
		return -1;
	}

	void IList<T>.Insert(int index, T item)
	{
		throw new NotSupportedException();
	}

	void IList<T>.RemoveAt(int index)
	{
		throw new NotSupportedException();
	}

	private sealed class SingleItemEnumerator : IDisposable, IEnumerator, IEnumerator<T>
	{
		private readonly T item;
		/// <summary>
		/// Starts false, becomes true after the first MoveNext, and makes every later call return
		/// false until Reset.
		/// </summary>
		private bool moveNextCalled;
		public SingleItemEnumerator(T item)
		{
			this.item = item;
		}

		object IEnumerator.Current
		{
			get
			{
				// Returns item at any position, even before the first MoveNext or after the end,
				// and never throws.
				return item;
			}
		}

		T IEnumerator<T>.Current
		{
			get
			{
				return item;
			}
		}

		bool IEnumerator.MoveNext()
		{
			if (!moveNextCalled)
			{
				moveNextCalled = true;
				return true;
			}
			return false;
		}

		void IEnumerator.Reset()
		{
			// Clearing the flag lets the next MoveNext return true again, so the same enumerator
			// can walk the element a second time.
			moveNextCalled = false;
		}

		void IDisposable.Dispose()
		{
			// do nothing
		}
	}
}
