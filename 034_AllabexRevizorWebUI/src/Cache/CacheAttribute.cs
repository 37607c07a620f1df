/*
 * Method-level attribute holding a cache lifetime in seconds, set by its constructor and readable
 * or replaceable through TimeInSeconds.
 */
using System;

namespace Allabex.Revizor.Web.UI.Cache {
    [AttributeUsage(AttributeTargets.Method)]
    public class CacheAttribute : Attribute {

        public CacheAttribute(int timeInSeconds) {
            _timeInSeconds = timeInSeconds;
        }

        private int _timeInSeconds;
        public int TimeInSeconds {
            get { return _timeInSeconds; }
            set { _timeInSeconds = value; }
        }
    }
}
