/*
 * Backs BaseSet with a Hashtable, passing capacity and load factor straight through. The copy
 * constructor clones the source's Hashtable, a shallow copy, and BaseSet re-sums the hash codes of
 * the copied keys. Clone relies on that constructor.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace QUAVANIA.Views.Internal.Collections 
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class HashSet : BaseSet, ICloneable
    {
		public HashSet()
            : base(new Hashtable())
		{

		}

        public HashSet( HashSet source ) 
            : base( (IDictionary)((Hashtable)source.Dictionary).Clone() )
        {}

        public HashSet( int initialCapacity ) 
            : base( new Hashtable(initialCapacity) )
        {}

        public HashSet( int initialCapacity, float loadFactor ) 
            : base( new Hashtable(initialCapacity, loadFactor) )
        {}

        public Object Clone()
        {
            return new HashSet( this );
        }
    }

}
