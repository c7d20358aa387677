using System;

namespace CalvaVo.FieldSoftware.IocContainer
{
    /// <summary>
    /// Chooses how the container builds a requested type; a later Use replaces an earlier one.
    /// </summary>
    public class ForExpression<T>
    {
        private readonly ConfigurationExpression configuration;

        internal ForExpression(ConfigurationExpression configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Builds the class through its constructor, resolving its parameters.
        /// </summary>
        public Registration Use<TConcrete>() where TConcrete : T
        {
            return Register(container => container.Build(typeof(TConcrete)));
        }

        public Registration Use<TConcrete>(TConcrete instance) where TConcrete : T
        {
            return Register(container => instance);
        }

        public Registration Use<TConcrete>(Func<TConcrete> factory) where TConcrete : T
        {
            return Register(container => factory());
        }

        public Registration Use<TConcrete>(Func<IContainer, TConcrete> factory) where TConcrete : T
        {
            return Register(container => factory(container));
        }

        private Registration Register(Func<Container, object> factory)
        {
            var registration = new Registration(factory);
            configuration.Registrations[typeof(T)] = registration;
            return registration;
        }
    }
}
