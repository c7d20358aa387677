using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvaVo.FieldSoftware.IocContainer
{
    public class Mediator : IMediator
    {
        private readonly List<Delegate> handlers = new List<Delegate>();

        public void Subscribe<TMessage>(Action<TMessage> handler)
        {
            lock (handlers)
            {
                handlers.Add(handler);
            }
        }

        public void Publish<TMessage>(TMessage message)
        {
            List<Action<TMessage>> subscribed;
            lock (handlers)
            {
                subscribed = handlers.OfType<Action<TMessage>>().ToList();
            }

            subscribed.ForEach(handler => handler(message));
        }
    }
}
