/*
 * Adds range insertion, range removal and moving to CollectionBase by working on InnerList
 * directly. Each operation runs OnValidate on every affected element, then calls a virtual hook
 * before the change and another after it, so a subclass can react or block the change by throwing.
 * Empty ranges and same-index moves change nothing.
 */
using System;
using System.Collections;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QUAVANIA.Views.Util.Collections
{
	
	public class SimpleCollectionBase : CollectionBase
	{

		public void AddRange( ICollection value )
		{
			InsertRange( Count, value );
		}

		public void InsertRange( int index, ICollection value )
		{
			if( index < 0 || index > Count )
			{
				throw new IndexOutOfRangeException( "index is out of range !" );
			}
			if (value.Count > 0)
			{
				foreach( object o in value )
				{
					this.OnValidate( o );
				}
				OnInsertRange( index, value );
				InnerList.InsertRange( index, value );
				// Only the completion hook is rolled back: if it throws, the items just inserted
				// are removed again before the exception propagates, while a throw from
				// OnInsertRange comes before any change.
				try
				{
					OnInsertRangeComplete( index, value );
				}
				catch( Exception )
				{
					InnerList.RemoveRange( index, value.Count );
					throw;
				}
			}
		}

		public void Move( int oldIndex, int newIndex )
		{
			if( oldIndex < 0 || oldIndex > Count 
					|| newIndex < 0 || newIndex > Count )
			{
				throw new IndexOutOfRangeException( 
						"oldIndex or newIndex is out of range !" );
			}
			if( oldIndex != newIndex )
			{
				OnMove( oldIndex, newIndex );
				object obj = InnerList[ oldIndex ];
				InnerList.RemoveAt( oldIndex );
				// Removing first shortens the list by one, so newIndex is clamped; e.g. moving
				// index 0 to 3 in a three-item list inserts at 2 and leaves the item last.
				InnerList.Insert( Math.Min( newIndex, InnerList.Count ) , obj );
				OnMoveComplete( oldIndex, newIndex );
			}
		}

		protected virtual void OnInsertRange( int index, ICollection value )
		{
		}

		protected virtual void OnInsertRangeComplete( int index, 
				ICollection value )
		{
		}

		protected virtual void OnMove( int oldIndex, int newIndex )
		{
		}

		protected virtual void OnMoveComplete( int oldIndex, int newIndex )
		{
		}

		protected virtual void OnRemoveRange( int index, ICollection value )
		{
		}

		protected virtual void OnRemoveRangeComplete( int index, 
				ICollection value )
		{
		}

		public void RemoveRange( int index, int count )
		{
			if( index < 0 || index > Count )
			{
				throw new IndexOutOfRangeException( "index is out of range !" );
			}
			if( count < 0 || Count - index < count )
			{
				throw new ArgumentOutOfRangeException( 
						"Argument length out of range !" );
			}
			if (count > 0)
			{
				// Items are copied out before removal so both hooks still receive them; e.g. index
				// 1, count 2 on five items passes 5 - 1 = 4 >= 2 and copies items 1 and 2.
				object [] objs = new object[count];
				for( int i = 0; i < count; i++ )
				{
					objs[i] = InnerList[index + i];
					OnValidate(objs[i]);
				}
				OnRemoveRange( index, objs );
				InnerList.RemoveRange( index, count );
				OnRemoveRangeComplete( index, objs );
			}
		}
	}
}
