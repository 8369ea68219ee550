/*
 * Keeps one combined delegate per message name: AddListener chains a typed callback onto it and
 * RemoveListener unchains it. Broadcast calls every listener in the order added.
 */
using System;
using System.Collections.Generic;

namespace CustomMessage {
    public enum MessageName {
        GameStateChange,
    }

    public static class MessageManager {
        static readonly Dictionary<MessageName, Delegate> _listeners = new Dictionary<MessageName, Delegate>();

        public static void AddListener<T>(MessageName messageName, Action<T> listener) {
            _listeners.TryGetValue(messageName, out var current);
            _listeners[messageName] = Delegate.Combine(current, listener);
        }

        public static void RemoveListener<T>(MessageName messageName, Action<T> listener) {
            if (_listeners.TryGetValue(messageName, out var current)) _listeners[messageName] = Delegate.Remove(current, listener);
        }

        public static void Broadcast<T>(MessageName messageName, T param) {
            // Removing the last listener leaves null in the dictionary, which is why null is
            // checked. T must match the type the listeners were added with, or the cast throws.
            if (_listeners.TryGetValue(messageName, out var current) && current != null) ((Action<T>)current)(param);
        }
    }
}
