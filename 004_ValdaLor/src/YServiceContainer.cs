using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ValdaLor
{
    /// <summary>
    /// An Implimentation of IServiceProvider
    /// </summary>
    public class YServiceContainer : IServiceProvider, IDisposable
    {

        /// <summary>
        /// Add a new service
        /// </summary>
        /// <param name="Service">Type of service</param>
        /// <param name="Provider">The service itself</param>
        public void AddService(Type Service, object Provider)
        {
            //Existing provider of this type?
            if (services.ContainsKey(Service))
                throw new Exception(
                "The service container already has aservice provider of type"
                + Service.Name);
            //New Service
            services.Add(Service, Provider);
        }


        /// <summary>
        /// Get the service
        /// </summary>
        /// <param name="Service">Service to operation</param>
        /// <returns></returns>
        public object GetService(Type Service)
        {
            //Iterate through the services to find the one required
            foreach (Type type in services.Keys)
                if (type == Service) return services[type];
            // Lookup is by exact type, so a provider is found only under the type it was added
            // with. A missing type gives null, as IServiceProvider requires.
            return null;
        }

        /// <summary>
        /// Returns the service (Type T has to be filled)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetService<T>()
        {
            //Get the service
            object service = GetService(typeof(T));

            //If it exists, return it
            if (service != null) return (T)service;

            //Otherwise return null
            return default(T);
        }

        /// <summary>
        /// Remove a service
        /// </summary>
        /// <param name="Service"></param>
        public void RemoveService(Type Service)
        {
            //Check for existing provider of this type
            if (services.ContainsKey(Service))

                //Remove it
                services.Remove(Service);

        }

        /// <summary>
        /// Check for a service
        /// </summary>
        /// <param name="Service"></param>
        /// <returns></returns>
        public bool ContainsService(Type Service)
        {
            return services.ContainsKey(Service);
        }

        /// <summary>
        /// Get all of the services
        /// </summary>
        /// <returns></returns>
        public Dictionary<Type, object> GetServices()
        {
            // Returns the live dictionary; changes made through it change the container.
            return services;
        }

        /// <summary>
        /// Dispoase the objects
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //Dictionary used to store services added
        private Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// Registered providers are not disposed here; their owners must dispose them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                }
            }
        }

    }
}
