using System;

namespace CalvaVo.FieldSoftware.IocContainer
{
    /// <summary>
    /// Builds one registered type: a new object each time, or one shared object once Singleton is
    /// called.
    /// </summary>
    public class Registration
    {
        private readonly Func<Container, object> factory;
        private bool singleton;
        private object instance;

        internal Registration(Func<Container, object> factory)
        {
            this.factory = factory;
        }

        public void Singleton()
        {
            singleton = true;
        }

        internal object GetInstance(Container container)
        {
            if (!singleton)
            {
                return factory(container);
            }

            lock (this)
            {
                if (instance == null)
                {
                    instance = factory(container);
                }

                return instance;
            }
        }
    }
}
