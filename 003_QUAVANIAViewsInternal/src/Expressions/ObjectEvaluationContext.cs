namespace QUAVANIA.Views.Internal.Expressions {
    using System;

    /// <summary>
    /// An evaluation context whose properties are read from a given object, which can be
    /// changed between evaluations.
    /// </summary>
    internal class ObjectEvaluationContext : DefaultEvaluationContext {
        private object _object;

        public ObjectEvaluationContext(object obj) {
            _object = obj;
        }

        public override object Instance {
            get {
                return _object;
            }
        }

        public virtual object Object {
            get {
                return _object;
            }
            set {
                _object = value;
            }
        }
    }
}
