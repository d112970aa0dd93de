// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): a service container (service lookup only).
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            if (services.ContainsKey(type))
            {
                throw new ArgumentException("A service of type " + type.Name + " is already present.");
            }
            // A null provider is stored as is; XNA rejects it with ArgumentNullException.
            services.Add(type, provider);
        }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }

        public void RemoveService(Type type)
        {
            services.Remove(type);
        }
    }
}
