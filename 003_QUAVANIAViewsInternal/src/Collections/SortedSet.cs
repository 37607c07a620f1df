/*
 * Backs BaseSet with a SortedList, so enumeration yields members ordered by the supplied comparer,
 * or by the keys' own IComparable when none is given. The copy constructor clones the source's
 * SortedList, and Clone uses it.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace QUAVANIA.Views.Internal.Collections 
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class SortedSet : BaseSet, ICloneable
    {
		public SortedSet()
            : base(new SortedList())
		{

		}

        public SortedSet( SortedSet source ) 
            : base( (IDictionary)((SortedList)source.Dictionary).Clone() )
        {}

        /// <summary>
        /// The comparer orders keys and also decides which members count as duplicates in Add and
        /// Contains.
        /// </summary>
        public SortedSet( IComparer comparer )
            : base( new SortedList(comparer) )
        {}

        public SortedSet( int initialCapacity ) 
            : base( new SortedList(initialCapacity) )
        {}

        public SortedSet( IComparer comparer, int initialCapacity )
            : base( new SortedList(comparer, initialCapacity) )
        {}

        public Object Clone()
        {
            return new SortedSet( this );
        }
    }
}
