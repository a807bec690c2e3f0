// Stand-in for MvvmCross's IoC: a container with constructor injection and CreatableTypes() registration.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider { get; set; }
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterType(Type from, Func<object> constructor, bool singleton);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        object IoCConstruct(Type type);
    }

    public class MvxIoCContainer : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();

        public void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            Register(typeof(TInterface), () => instance);
        }

        public void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            RegisterType(typeof(TInterface), constructor, true);
        }

        public void RegisterType(Type from, Func<object> constructor, bool singleton)
        {
            if (!singleton)
            {
                Register(from, constructor);
                return;
            }
            var made = new Lazy<object>(constructor);
            Register(from, () => made.Value);
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (_resolvers)
            {
                _resolvers[type] = resolver;
            }
        }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (_resolvers)
            {
                _resolvers.TryGetValue(type, out resolver);
            }
            if (resolver != null)
            {
                return resolver();
            }
            if (type.IsInterface || type.IsAbstract)
            {
                // MvvmCross throws its own MvxIoCResolveException when resolving fails; this stub
                // throws InvalidOperationException instead.
                throw new InvalidOperationException($"Nothing is registered for {type.FullName}");
            }
            // This stub builds unregistered concrete types, and their constructor parameters, on
            // the fly. MvvmCross's Resolve fails for any type that has not been registered.
            return IoCConstruct(type);
        }

        /// <summary>
        /// Builds the type through its constructor with the most parameters, resolving each one.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }
    }

    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }

        public List<Type> ServiceTypes { get; }

        public Type ImplementationType { get; }
    }

    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
        {
            return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                                                  && t.GetConstructors().Any());
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string suffix)
        {
            return types.Where(t => t.Name.EndsWith(suffix, StringComparison.Ordinal));
        }

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));
        }

        /// <summary>
        /// One instance per implementation, built on the first resolve of any of its interfaces.
        /// </summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                var implementation = pair.ImplementationType;
                var instance = new Lazy<object>(() => Mvx.IoCProvider.IoCConstruct(implementation));
                foreach (var service in pair.ServiceTypes)
                {
                    Mvx.IoCProvider.RegisterType(service, () => instance.Value, false);
                }
            }
        }
    }
}
