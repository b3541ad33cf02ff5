// Stand-in for Microsoft.Practices.Prism.Events (not served by any registry here): an event aggregator
// whose events really deliver a published payload to their subscribers, on the thread the subscriber
// asked for, holding the subscriber strongly or weakly as asked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Practices.Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext _uiContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existing;
                if (!_events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType { SynchronizationContext = _uiContext };
                    _events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    public class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid _token = Guid.NewGuid();

        public bool Equals(SubscriptionToken other) => other != null && _token == other._token;

        public override bool Equals(object obj) => Equals(obj as SubscriptionToken);

        public override int GetHashCode() => _token.GetHashCode();
    }

    public abstract class EventBase
    {
        internal SynchronizationContext SynchronizationContext { get; set; }
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
            => Subscribe(action, ThreadOption.PublisherThread, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
            => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
            => Subscribe(action, threadOption, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
            => Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption,
            bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            var subscription = new Subscription(action, threadOption, keepSubscriberReferenceAlive, filter, SynchronizationContext);
            lock (_subscriptions)
                _subscriptions.Add(subscription);
            return subscription.Token;
        }

        public virtual void Publish(TPayload payload)
        {
            List<Subscription> current;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.IsAlive);
                current = _subscriptions.ToList();
            }
            foreach (var subscription in current)
                subscription.Deliver(payload);
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => s.Matches(subscriber));
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => s.Token.Equals(token));
        }

        public virtual bool Contains(Action<TPayload> subscriber)
        {
            lock (_subscriptions)
                return _subscriptions.Any(s => s.Matches(subscriber));
        }

        private sealed class Subscription
        {
            private readonly Action<TPayload> _strong;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly ThreadOption _threadOption;
            /// <summary>
            /// Unlike Prism, whose event holds a filter weakly alongside the action when
            /// keepSubscriberReferenceAlive is false, this stub always holds the filter strongly,
            /// and IsAlive looks only at the action.
            /// </summary>
            private readonly Predicate<TPayload> _filter;
            private readonly SynchronizationContext _uiContext;

            public Subscription(Action<TPayload> action, ThreadOption threadOption, bool keepAlive,
                Predicate<TPayload> filter, SynchronizationContext uiContext)
            {
                if (keepAlive || action.Target == null)
                    _strong = action;
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                }
                _threadOption = threadOption;
                _filter = filter;
                _uiContext = uiContext;
            }

            public SubscriptionToken Token { get; } = new SubscriptionToken();

            public bool IsAlive => _strong != null || _target.IsAlive;

            public bool Matches(Action<TPayload> action)
            {
                if (_strong != null)
                    return _strong == action;
                return _method == action.Method && ReferenceEquals(_target.Target, action.Target);
            }

            private Action<TPayload> Resolve()
            {
                if (_strong != null)
                    return _strong;
                object target = _target.Target;
                return target == null ? null : (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, _method);
            }

            public void Deliver(TPayload payload)
            {
                var action = Resolve();
                if (action == null || (_filter != null && !_filter(payload)))
                    return;
                switch (_threadOption)
                {
                    case ThreadOption.UIThread when _uiContext != null && SynchronizationContext.Current != _uiContext:
                        _uiContext.Post(_ => action(payload), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => action(payload));
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }
    }
}
