using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace CalvaVo.FieldSoftware.IocContainer
{
    /// <summary>
    /// Builds registered types as configured and any other class through its widest public
    /// constructor; a Func&lt;T&gt; parameter gets a factory that builds a new T on each call.
    /// Exceptions of factories and constructors reach the caller as they were thrown.
    /// </summary>
    public class Container : IContainer
    {
        private readonly Dictionary<Type, Registration> registrations;

        public Container(Action<ConfigurationExpression> configure)
        {
            var configuration = new ConfigurationExpression();
            configure(configuration);
            registrations = configuration.Registrations;
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T));
        }

        internal object GetInstance(Type type)
        {
            Registration registration;
            if (registrations.TryGetValue(type, out registration))
            {
                return registration.GetInstance(this);
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Func<>))
            {
                return GetType().GetMethod("CreateFactory", BindingFlags.NonPublic | BindingFlags.Instance)
                    .MakeGenericMethod(type.GetGenericArguments()).Invoke(this, null);
            }

            return Build(type);
        }

        internal object Build(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new InvalidOperationException("No class is registered for " + type.FullName + ".");
            }

            var constructor = type.GetConstructors().OrderByDescending(item => item.GetParameters().Length).First();
            var arguments = constructor.GetParameters().Select(parameter => GetInstance(parameter.ParameterType)).ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException x)
            {
                ExceptionDispatchInfo.Capture(x.InnerException).Throw();
                throw;
            }
        }

        private Func<T> CreateFactory<T>()
        {
            return () => GetInstance<T>();
        }
    }
}
