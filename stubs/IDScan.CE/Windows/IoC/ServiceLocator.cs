// Stands in for the framework's service locator: services made once by named static factory methods.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace IDScan.CE.Windows.IoC
{
    public interface IServiceRegister
    {
        void RegisterFactoryMethod<T>(Type factoryType, string methodName);
    }

    public interface IServiceLocator
    {
        /// <summary>
        /// The service's one instance, made on first use; null when it is not registered.
        /// </summary>
        T Resolve<T>();
    }

    public sealed class ServiceContainer : IServiceRegister, IServiceLocator
    {
        private readonly Dictionary<Type, MethodInfo> _factories = new Dictionary<Type, MethodInfo>();
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public void RegisterFactoryMethod<T>(Type factoryType, string methodName)
        {
            _factories[typeof(T)] = factoryType.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, Type.EmptyTypes, null);
        }

        public T Resolve<T>()
        {
            lock (_instances)
            {
                object instance;
                if (!_instances.TryGetValue(typeof(T), out instance))
                {
                    MethodInfo factory;
                    if (!_factories.TryGetValue(typeof(T), out factory) || factory == null)
                    {
                        return default(T);
                    }
                    instance = factory.Invoke(null, null);
                    _instances[typeof(T)] = instance;
                }
                return (T)instance;
            }
        }
    }
}
