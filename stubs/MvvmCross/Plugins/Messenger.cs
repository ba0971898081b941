// Replacement for MvvmCross 4.x's Messenger plugin (MvvmCross.Plugins.Messenger), written from the
// app's callers. Subscriptions are weak by default: the messenger keeps only a weak reference to
// the handler, while the token returned keeps it alive, so a handler lives as long as its token.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _dispose;
        // Holds the handler so that a weak subscription lives as long as this token.
        private readonly object _handler;

        public MvxSubscriptionToken(Guid id, Action dispose, object handler)
        {
            Id = id;
            _dispose = dispose;
            _handler = handler;
        }

        public Guid Id { get; }

        public void Dispose() => _dispose();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private class Subscription
        {
            public Guid Id;
            public string Tag;
            public bool OnMainThread;
            public object StrongHandler;
            public WeakReference<object> WeakHandler;

            public object Handler
            {
                get
                {
                    if (StrongHandler != null)
                        return StrongHandler;
                    WeakHandler.TryGetTarget(out var handler);
                    return handler;
                }
            }
        }

        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
            => Add(deliveryAction, reference, tag, false);

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
            => Add(deliveryAction, reference, tag, true);

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, string tag, bool onMainThread)
            where TMessage : MvxMessage
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));
            var subscription = new Subscription
            {
                Id = Guid.NewGuid(),
                Tag = tag,
                OnMainThread = onMainThread,
                StrongHandler = reference == MvxReference.Strong ? deliveryAction : null,
                WeakHandler = reference == MvxReference.Weak ? new WeakReference<object>(deliveryAction) : null
            };
            // Adding a subscription here, or removing one through Remove, publishes no
            // MvxSubscriberChangeMessage in this stub, unlike the MvvmCross hub, which tells
            // listeners each time the subscribers of a message type change.
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list))
                    _subscriptions[typeof(TMessage)] = list = new List<Subscription>();
                list.Add(subscription);
            }
            return new MvxSubscriptionToken(subscription.Id, () => Remove(typeof(TMessage), subscription.Id), deliveryAction);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage
        {
            if (token != null)
                Remove(typeof(TMessage), token.Id);
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_subscriptions)
            {
                if (_subscriptions.TryGetValue(messageType, out var list))
                    list.RemoveAll(s => s.Id == id);
            }
        }

        /// <summary>Delivers to the subscribers of exactly this message type; dead weak ones are dropped.</summary>
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            List<Subscription> targets;
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list))
                    return;
                list.RemoveAll(s => s.Handler == null);
                targets = list.ToList();
            }
            foreach (var subscription in targets)
            {
                if (!(subscription.Handler is Action<TMessage> handler))
                    continue;
                var dispatcher = MvxSingleton<IMvxMainThreadDispatcher>.Instance;
                if (subscription.OnMainThread && dispatcher != null)
                    dispatcher.RequestMainThreadAction(() => handler(message));
                else
                    handler(message);
            }
        }
    }

    /// <summary>Registers the messenger in IoC, once.</summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            if (!Mvx.CanResolve<IMvxMessenger>())
                Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
        }
    }
}
