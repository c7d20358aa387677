using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.IocContainer
{
    /// <summary>
    /// The registrations a container is built from: For names the requested type and Use what
    /// builds it.
    /// </summary>
    public class ConfigurationExpression
    {
        internal readonly Dictionary<Type, Registration> Registrations = new Dictionary<Type, Registration>();

        public ForExpression<T> For<T>()
        {
            return new ForExpression<T>(this);
        }
    }
}
