/*
 * Holds one instance per type: registering a type again replaces the earlier instance, and
 * resolving an unregistered type throws.
 */
using System;
using System.Collections.Generic;

namespace LORMEVIA.Core.DI
{
    public class ServiceContainer
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public void Register<T>(T service)
        {
            // The key is the compile-time T, so a service has to be resolved by the same type it
            // was registered under.
            _services[typeof(T)] = service;
        }

        public T Resolve<T>()
        {
            if (_services.TryGetValue(typeof(T), out var service))
                return (T)service;

            throw new Exception($"Сервис {typeof(T).Name} не зарегистрирован в контейнере!");
        }
    }
}
