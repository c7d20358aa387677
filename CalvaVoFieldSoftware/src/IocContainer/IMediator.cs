using System;

namespace CalvaVo.FieldSoftware.IocContainer
{
    /// <summary>
    /// Hands each published message to the handlers subscribed to its type, on the publishing
    /// thread.
    /// </summary>
    public interface IMediator
    {
        void Subscribe<TMessage>(Action<TMessage> handler);

        void Publish<TMessage>(TMessage message);
    }
}
