/*
 * Keeps a set by storing each member as both key and value of a wrapped IDictionary, so membership
 * goes through the dictionary's key lookup and enumeration yields the values. A null member is
 * stored under a private sentinel key, because Hashtable and SortedList reject null keys. A
 * running sum of key hash codes is kept in step by the constructor, Add, Remove and Clear.
 * GetHashCode returns that sum, and Equals compares count and membership.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace QUAVANIA.Views.Internal.Collections 
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal abstract class BaseSet : ICollection
    {
        protected BaseSet( IDictionary dictionary )
        {
            _dictionary = dictionary;
            // A copy of another set's dictionary comes filled; its keys count as if added.
            foreach ( object k in dictionary.Keys )
                _hashCode += k.GetHashCode();
        }

        public bool Add( object v )
        {
            // Null maps to the shared sentinel, so Add, Contains and Remove all agree on where a
            // null member lives.
            object k = v == null ? _NullKey : v ;

            if ( _dictionary.Contains( k ) ) 
                return false;
            
            _dictionary.Add( k, v );
            // The hash sum changes only after a real insert, so adding a duplicate leaves it
            // untouched.
            _hashCode += k.GetHashCode();

            return true;
        }

        public void Clear()
        {
            _hashCode = 0;
            _dictionary.Clear();
        }

        public bool Contains( object v )
        {
            object k = v == null ? _NullKey : v;

            return _dictionary.Contains( k );
        }

        public void CopyTo( Array array, int index )
        {
            _dictionary.Values.CopyTo( array, index );
        }

        public override bool Equals( object that )
        {
            // Neither set holds duplicates, so equal counts plus every member of the other found
            // here means the same members.
            if ( !( that is BaseSet ) || Count != ((BaseSet)that).Count )
                return false;
            
            // Enumerating the other set yields its values, including a raw null, which Contains
            // maps back to the sentinel.
            foreach ( object n in ((BaseSet)that) )
                if ( !Contains( n ) )
                    return false;

            return true;
        }

        public IEnumerator GetEnumerator()
        {
            return _dictionary.Values.GetEnumerator();
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }

        public void Remove( object v )
        {
            object k = v == null ? _NullKey : v;

            if ( !_dictionary.Contains( k ) )
                return;
            
            _dictionary.Remove( k );
            // The key is subtracted only after it was confirmed present, so the sum keeps matching
            // the contents.
            _hashCode -= k.GetHashCode();
        }

        public int Count
        {
            get { return _dictionary.Count; }
        }

        public bool IsSynchronized 
        {
            get { return false; }
        }

        internal IDictionary Dictionary
        {
            get { return _dictionary; }
        }

        public object SyncRoot
        {
            get { return this; }
        }
            
        /// <summary>
        /// One sentinel shared by all sets, so a null member adds the same hash in every set.
        /// </summary>
        private static readonly object _NullKey = new object();

        private IDictionary _dictionary;
        private int _hashCode;
    }

}
