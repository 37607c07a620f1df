/*
 * Property-level attribute carrying two flags, browsable and serializable, set together by the
 * one-argument constructor or separately by the two-argument one. Equality, hashing, matching and
 * the default check all work from just these two flags.
 */
using System;

namespace QUAVANIA.Views.Gantt.Data
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class GanttPropertyAttribute : Attribute
    {
        public GanttPropertyAttribute(bool value)
        {
            _browsable = _serializable = value;
        }

        public GanttPropertyAttribute(bool browsable, bool serializable)
        {
            _browsable = browsable;
            _serializable = serializable;
        }

        public bool IsBrowsable
        {
            get { return _browsable; }
        }

        public bool IsSerializable
        {
            get { return _serializable; }
        }

        public override bool Equals(object obj)
        {
            GanttPropertyAttribute another = obj as GanttPropertyAttribute;
            if (another == null)
                return false;
            return another.IsBrowsable == IsBrowsable && another.IsSerializable == IsSerializable;
        }

        public override int GetHashCode()
        {
            // Each flag takes one bit: serializable adds 2 and browsable adds 1, so (true, true)
            // gives 3 and (false, true) gives 1. Each of the four combinations gets its own value,
            // and equal attributes hash the same.
            int value = (IsSerializable ? 2 : 0);
            if (IsBrowsable)
                value++;
            return value;
        }

        public override bool IsDefaultAttribute()
        {
            // Only the (false, false) combination is reported as non-default.
            return IsSerializable || IsBrowsable;
        }

        public override bool Match(object obj)
        {
            GanttPropertyAttribute another = obj as GanttPropertyAttribute;
            if (another == null)
                return false;
            // Match succeeds when obj sets every flag this instance sets, and extra flags on obj
            // are ignored. So (false, false) matches any GanttPropertyAttribute, while (true,
            // false) rejects (false, true).
            if (IsSerializable && !another.IsSerializable)
                return false;
            if (IsBrowsable && !another.IsBrowsable)
                return false;
            return true;
        }

        private bool _browsable;
        private bool _serializable;
    }
}
