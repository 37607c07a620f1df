/*
 * Holds a doubly linked list of LinkedListNode cells, each tagged with its owning list, and
 * exposes it both as an IList by index and through node-level Append, Prepend, InsertAfter,
 * InsertBefore and RemoveCell. Every index-based member walks from the head, so each one costs
 * time in proportion to the index. The enumerator follows First and Next on the live nodes.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace QUAVANIA.Views.Internal.Collections
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class LinkedList : IList
	{
		/// <summary>
		/// _head and _tail are both null exactly when the list is empty, and _count tracks the
		/// number of linked cells; every insert and remove updates all three.
		/// </summary>
		private int _count;
		private LinkedListNode _head;
		private LinkedListNode _tail;
		/// <summary>
		/// Walks the list from First through Next. After the end has been passed, _EOF keeps
		/// MoveNext returning false until Reset. Current dereferences the node, so read it only
		/// after MoveNext returned true.
		/// </summary>
		private class LinkedListEnumerator : IEnumerator
		{
			public LinkedListEnumerator(LinkedList list)
			{
				_list = list;
				_current = null;
				_EOF = false;
			}

			public bool MoveNext()
			{
				if (_EOF)
					return false;

				if (_current == null)
					_current = _list.First;
				else
					_current = _current.Next;

				// Assigns _EOF and returns its negation in one step, so stepping past the last
				// node both latches the end and returns false.
				return !(_EOF = _current == null);
			}

			public void Reset()
			{
				_current = null;
				_EOF = false;
			}

			public object Current
			{
				get { return _current.Value; }
			}

			private LinkedListNode _current;
			private bool _EOF;

			private LinkedList _list;
		}




		public int Add(object node)
		{
			Append(node);
			// The appended item is last, so its index is Count - 1; for example, the third Add
			// returns 2.
			return Count - 1;
		}

		public LinkedListNode Append(object value)
		{
			LinkedListNode cell = new LinkedListNode(value, this);
			if (_head == null)
				_head = cell;
			else
			{
				_tail.SetNext(cell);
				cell.SetPrevious(_tail);
			}

			_tail = cell;
			++_count;

			return cell;
		}

		public void Clear()
		{
			_head = _tail = null;
			_count = 0;
		}

		public bool Contains(object value)
		{
			return IndexOf(value) != -1;
		}

		public void CopyTo(Array array, int arrayIndex)
		{
			// An empty list copies nothing and skips the argument checks.
			if (_head != null)
			{
				if (array == null)
					throw new System.ArgumentNullException("array", "Non-null array must be passed to CopyTo()");
				if (array.Rank != 1)
					throw new System.ArgumentException("Arg_RankMultiDimNotSupported");
				if (arrayIndex < 0)
					throw new System.ArgumentOutOfRangeException("arrayIndex", arrayIndex, "ArgumentOutOfRange_Index");
				// The room after the offset must hold every item: a length-5 array at index 3 has
				// room for 2, so a 3-item list is rejected.
				if (array.Length - arrayIndex < Count)
					throw new System.ArgumentException("Argument_InvalidOffLen");

				foreach (object o in this)
				{
					array.SetValue(o, arrayIndex++);
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new LinkedListEnumerator(this);
		}

		public int IndexOf(object value)
		{
			LinkedListNode node = _head;
			int i = 0;
			while (node != null)
			{
				// object.Equals handles null on either side, so null values can be found.
				if (object.Equals(node.Value, value))
					return i;
				node = node.Next;
				++i;
			}

			return -1;
		}

		public void Insert(int index, object value)
		{
			// Index must name an existing node, since the new value goes before it; adding at the
			// end needs Append.
			if (index >= Count)
				throw new System.ArgumentOutOfRangeException("index", index, "Must be smaller than IListl.Count");

			LinkedListNode node = _head;
			for (int i = 0; i < index; i++)
				node = node.Next;

			InsertBefore(node, value);
		}

		public LinkedListNode InsertAfter(LinkedListNode after, object value)
		{
			LinkedListNode newNode = new LinkedListNode(value, this);

			// after.Next is read before after is relinked, otherwise the old successor would be
			// lost.
			LinkedListNode afterNext = after.Next;

			newNode.SetNext(afterNext);
			newNode.SetPrevious(after);

			after.SetNext(newNode);

			// With no successor, after was the tail, so the new node takes its place.
			if (afterNext != null)
				afterNext.SetPrevious(newNode);
			else
				_tail = newNode;

			++_count;

			return newNode;
		}

		public LinkedListNode InsertBefore(LinkedListNode before, object value)
		{
			LinkedListNode newNode = new LinkedListNode(value, this);

			// before.Previous is saved before it is overwritten. A null predecessor means before
			// was the head.
			LinkedListNode beforePrev = before.Previous;

			newNode.SetNext(before);
			newNode.SetPrevious(beforePrev);

			before.SetPrevious(newNode);

			if (beforePrev != null)
				beforePrev.SetNext(newNode);
			else
				_head = newNode;

			++_count;

			return newNode;
		}

		public LinkedListNode Prepend(object value)
		{
			LinkedListNode cell = new LinkedListNode(value, this);
			if (_tail == null)
				_tail = cell;
			else
			{
				_head.SetPrevious(cell);
				cell.SetNext(_head);
			}
			_head = cell;
			++_count;

			return cell;
		}

		public void Remove(object value)
		{
			// Unlinks only the first cell whose value equals the argument; a missing value is
			// ignored.
			for (LinkedListNode cell = _head; cell != null; cell = cell.Next)
			{
				if (object.Equals(cell.Value, value))
				{
					RemoveCell(cell);
					return;
				}
			}
		}

		public void RemoveAt(int index)
		{
			if (index >= Count)
				throw new System.ArgumentOutOfRangeException("index", index, "Must be smaller than IListl.Count");

			LinkedListNode node = _head;
			for (int i = 0; i < index; i++)
				node = node.Next;

			RemoveCell(node);
		}

		/// <summary>
		/// Unlinks a node from this list by its own links, with no search. A removed node keeps its
		/// Owner and its old Next/Previous, so a removed node must not be used to walk the list.
		/// </summary>
		public void RemoveCell(LinkedListNode node)
		{
			if (node == null)
				throw new System.Exception("Attempt to remove null node");
			else if (_head == null)
				throw new System.Exception("Attempt to remove node from empty list");
			else if (node.Owner != this)
				throw new System.Exception("Attempt to remove node which does not exist in list");

			LinkedListNode prev = node.Previous;
			LinkedListNode next = node.Next;

			// The four cases keep the head/tail invariant, and in each the new end node loses its
			// link to the removed node.
			if (node == _head && node == _tail)
			{
				// first and last member of the list
				_head = _tail = null;
			}
			else if (node == _head)
			{
				// first member of the list
				_head = next;
				_head.SetPrevious(null);
			}
			else if (node == _tail)
			{
				// last member of the list
				_tail = prev;
				_tail.SetNext(null);
			}
			else
			{
				// neither first nor last member of the list
				next.SetPrevious(prev);
				prev.SetNext(next);
			}

			--_count;
		}

		public int Count
		{
			get { return _count; }
		}

		public LinkedListNode First
		{
			get { return _head; }
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object this[int index]
		{
			get
			{
				// Both accessors step Next index times from the head; index 2 follows two links to
				// the third node.
				if (index >= Count)
					throw new System.ArgumentOutOfRangeException("index", index, "ArgumentOutOfRange_Index");

				LinkedListNode node = First;
				for (int i = 0; i < index; i++)
					node = node.Next;

				return node.Value;
			}

			set
			{
				if (index >= Count)
					throw new System.ArgumentOutOfRangeException("index", index, "ArgumentOutOfRange_Index");

				LinkedListNode node = First;
				for (int i = 0; i < index; i++)
					node = node.Next;

				node.Value = value;
			}
		}

		public LinkedListNode Last
		{
			get { return _tail; }
		}

		public object SyncRoot
		{
			get { return this; }
		}
	}

	/// <summary>
	/// Owner is fixed at construction, and the links change only through the internal setters the
	/// list calls.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class LinkedListNode
	{
		public LinkedListNode(object value, LinkedList owner)
		{
			_value = value;
			_owner = owner;
		}

		internal void SetNext(LinkedListNode node)
		{
			_next = node;
		}

		internal void SetPrevious(LinkedListNode node)
		{
			_previous = node;
		}

		public LinkedListNode Next
		{
			get { return _next; }
		}

		public object Owner
		{
			get { return _owner; }
		}

		public LinkedListNode Previous
		{
			get { return _previous; }
		}

		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}

		private LinkedListNode _next;
		private LinkedList _owner;
		private LinkedListNode _previous;
		private object _value;
	}

}
