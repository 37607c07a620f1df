/*
 * Carries leveling progress to handlers, and on an unresolved overallocation also the resource and
 * date. ProjectSchedulingModel fills the internal fields on one reused instance, and Skip is the
 * only value a handler writes back.
 */
using System;

namespace QUAVANIA.Views.Gantt.Data
{
    public class LevelingProgressEventArgs : EventArgs
    {
        internal LevelingProgressEventArgs(float progress)
        {
            this.progress = progress;
        }

        internal DateTime date;
        internal bool error;
        internal float progress;
        internal IResource resource;
        private bool skip;

        public bool CannotResolve
        {
            get { return error; }
        }

        public IResource OverallocatedResource
        {
            get { return resource; }
        }

        public DateTime OverallocationDate
        {
            get { return date; }
        }

        public float PercentComplete
        {
            get { return progress; }
        }

        /// <summary>
        /// The model resets Skip to false before each raise and returns it once the handlers have
        /// run.
        /// </summary>
        public bool Skip
        {
            get { return skip; }
            set { skip = value; }
        }
    }
}
