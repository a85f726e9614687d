// Stand-in for the maker's framework (Zaltanix.Messaging): typed messages sent to their subscribers.
using System;
using System.Collections.Generic;

namespace Zaltanix.Messaging
{
    public interface IMessageBus
    {
        void Notify<T>(T message);
        void Subscribe<T>(Action<T> listener);
    }

    public class MessageBus : IMessageBus
    {
        private readonly Dictionary<Type, List<Delegate>> _listeners = new Dictionary<Type, List<Delegate>>();

        public void Notify<T>(T message)
        {
            if (_listeners.TryGetValue(typeof(T), out List<Delegate> listeners))
            {
                foreach (Delegate listener in listeners.ToArray())
                {
                    ((Action<T>)listener)(message);
                }
            }
        }

        public void Subscribe<T>(Action<T> listener)
        {
            if (!_listeners.TryGetValue(typeof(T), out List<Delegate> listeners))
            {
                _listeners[typeof(T)] = listeners = new List<Delegate>();
            }
            listeners.Add(listener);
        }
    }
}
