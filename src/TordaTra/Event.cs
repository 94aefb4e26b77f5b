/*
 * A small event type in four arities that share one pattern: a named IEvent base, a private
 * subscriber list, + and - operators that add and remove handlers, and Call, which invokes them.
 * Because the operators return the same object, x += h reassigns the instance to itself. A null
 * field would throw inside the operator, which is why Zenvolio.Framework.Events.Events creates its
 * events up front. Duplicate subscriptions are logged but still added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TordaTra
{
    public sealed class Event : IEvent
    {
        private readonly List<Action> subscribers;

        public Event(string name) : base(name)
        {
            subscribers = new List<Action>();
        }

        public void Call()
        {
            // Runs from the last subscriber to the first, so with A, B and C added in that order,
            // C runs first and A last. A handler that removes itself during Call does not cause
            // others to be skipped. A handler added during Call lands past the cursor and first
            // runs on the next Call.
            for (var i = subscribers.Count - 1; i >= 0; i--)
            {
                subscribers[i].Invoke();
            }
        }

        public static Event operator +(Event e, Action subscriber)
        {
            // The check only logs, so a duplicate is stored twice and runs twice per Call until -
            // has been applied twice.
            e.DoubleSubscriptionCheck(subscriber);
            e.subscribers.Add(subscriber);
            return e;
        }

        public static Event operator -(Event e, Action subscriber)
        {
            // List.Remove drops only the first matching entry and does nothing when the handler is
            // absent. Matching uses delegate equality, so a newly created lambda may not equal one
            // added earlier.
            e.subscribers.Remove(subscriber);
            return e;
        }

        private void DoubleSubscriptionCheck(Action subscriber)
        {
            if (subscribers.Contains(subscriber)) LogDuplicateSubscription();
        }
    }


    public sealed class Event<T> : IEvent
    {
        private readonly List<Action<T>> subscribers;

        public Event(string name) : base(name)
        {
            subscribers = new List<Action<T>>();
        }

        public void Call(T parameter)
        {
            // Uses the same reverse order as the parameterless Call, and every handler receives
            // the same argument.
            for (var i = subscribers.Count - 1; i >= 0; i--)
            {
                subscribers[i].Invoke(parameter);
            }
        }

        public static Event<T> operator +(Event<T> e, Action<T> subscriber)
        {
            e.DoubleSubscriptionCheck(subscriber);
            e.subscribers.Add(subscriber);

            return e;
        }

        public static Event<T> operator -(Event<T> e, Action<T> subscriber)
        {
            e.subscribers.Remove(subscriber);

            return e;
        }

        private void DoubleSubscriptionCheck(Action<T> subscriber)
        {
            if (subscribers.Contains(subscriber)) LogDuplicateSubscription();
        }
    }


    public sealed class Event<T1, T2> : IEvent
    {
        private readonly List<Action<T1, T2>> subscribers;

        public Event(string name) : base(name)
        {
            subscribers = new List<Action<T1, T2>>();
        }

        public void Call(T1 parameter1, T2 parameter2)
        {
            for (var i = subscribers.Count - 1; i >= 0; i--)
            {
                subscribers[i].Invoke(parameter1, parameter2);
            }
        }

        public static Event<T1, T2> operator +(Event<T1, T2> e, Action<T1, T2> subscriber)
        {
            e.DoubleSubscriptionCheck(subscriber);
            e.subscribers.Add(subscriber);

            return e;
        }

        public static Event<T1, T2> operator -(Event<T1, T2> e, Action<T1, T2> subscriber)
        {
            e.subscribers.Remove(subscriber);

            return e;
        }

        private void DoubleSubscriptionCheck(Action<T1, T2> subscriber)
        {
            if (subscribers.Contains(subscriber)) LogDuplicateSubscription();
        }
    }


    public sealed class Event<T1, T2, T3> : IEvent
    {
        private readonly List<Action<T1, T2, T3>> subscribers;

        public Event(string name) : base(name)
        {
            subscribers = new List<Action<T1, T2, T3>>();
        }

        public void Call(T1 parameter1, T2 parameter2, T3 parameter3)
        {
            for (var i = subscribers.Count - 1; i >= 0; i--)
            {
                subscribers[i].Invoke(parameter1, parameter2, parameter3);
            }
        }

        public static Event<T1, T2, T3> operator +(Event<T1, T2, T3> e, Action<T1, T2, T3> subscriber)
        {
            e.DoubleSubscriptionCheck(subscriber);
            e.subscribers.Add(subscriber);

            return e;
        }

        public static Event<T1, T2, T3> operator -(Event<T1, T2, T3> e, Action<T1, T2, T3> subscriber)
        {
            e.subscribers.Remove(subscriber);

            return e;
        }

        private void DoubleSubscriptionCheck(Action<T1, T2, T3> subscriber)
        {
            if (subscribers.Contains(subscriber)) LogDuplicateSubscription();
        }
    }


    public abstract class IEvent
    {
        protected readonly string name;

        protected IEvent(string name)
        {
            // The name given at construction is used only in the duplicate-subscription message.
            this.name = name;
        }


        /// <summary>
        /// Only logs; nothing is thrown and the caller keeps going.
        /// </summary>
        protected void LogDuplicateSubscription()
        {
            Debug.LogException(new Exception("Event duplicate subscription detected: " + name));
        }
    }
}
