using System;
using System.Collections.Generic;

namespace Allabex.Core.DomainControllers
{
    /// <summary>
    /// Модели данных по именам: модель создается при первом запросе и затем используется повторно.
    /// </summary>
    public static class ModelProvider
    {
        private static readonly Dictionary<string, object> s_models = new Dictionary<string, object>();

        public static T ResolveModel<T>(string name) where T : new()
        {
            lock (s_models)
            {
                object model;
                if (!s_models.TryGetValue(name, out model) || !(model is T))
                {
                    s_models[name] = model = new T();
                }
                return (T)model;
            }
        }
    }
}
