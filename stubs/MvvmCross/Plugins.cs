// Stand-in for MvvmCross's plugin manager, value converters, logging and the Messenger, Json,
// Color and Visibility plugins.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;

namespace MvvmCross.Plugin
{
    public interface IMvxPlugin
    {
        void Load();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MvxPluginAttribute : Attribute
    {
    }

    public interface IMvxPluginManager
    {
        void EnsurePluginLoaded(Type type);
    }

    public class MvxPluginManager : IMvxPluginManager
    {
        private readonly HashSet<Type> _loaded = new HashSet<Type>();

        public void EnsurePluginLoaded(Type type)
        {
            if (_loaded.Add(type))
            {
                ((IMvxPlugin)Activator.CreateInstance(type)).Load();
            }
        }
    }
}

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value == null ? default : (TFrom)value, parameter, culture);
        }

        protected abstract TTo Convert(TFrom value, object parameter, CultureInfo culture);
    }
}

namespace MvvmCross.Plugin.Color
{
    public abstract class MvxColorValueConverter<T> : Converters.MvxValueConverter<T, System.Drawing.Color>
    {
    }
}

namespace MvvmCross.Plugin.Visibility
{
    public class MvxVisibilityValueConverter : Converters.MvxValueConverter<bool, bool>
    {
        /// <summary>
        /// Returns the bool unchanged, where the MvvmCross visibility plugin's converter turns a
        /// bool into a visibility value.
        /// </summary>
        protected override bool Convert(bool value, object parameter, CultureInfo culture) => value;
    }
}

namespace MvvmCross.Base
{
    public interface IMvxJsonConverter
    {
        string SerializeObject(object toSerialise);

        T DeserializeObject<T>(string inputText);
    }
}

namespace MvvmCross.Plugin.Json
{
    public class MvxJsonConverter : IMvxJsonConverter
    {
        public string SerializeObject(object toSerialise) => JsonConvert.SerializeObject(toSerialise);

        public T DeserializeObject<T>(string inputText) => JsonConvert.DeserializeObject<T>(inputText);
    }

    [MvxPlugin]
    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxJsonConverter>(new MvxJsonConverter());
        }
    }
}

namespace MvvmCross.Logging
{
    public interface IMvxLog
    {
        void ErrorException(string message, Exception exception);
    }

    public class MvxLog : IMvxLog
    {
        public static readonly List<string> Errors = new List<string>();

        public void ErrorException(string message, Exception exception)
        {
            lock (Errors)
            {
                // Each error goes into the static Errors list as the message, a space and the
                // exception's message, and is not written through a log provider as MvvmCross
                // does; the lock guards that shared list.
                Errors.Add(message + " " + exception.Message);
            }
        }
    }
}

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; }
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _unsubscribe;

        public MvxSubscriptionToken(Action unsubscribe)
        {
            _unsubscribe = unsubscribe;
        }

        public void Dispose() => _unsubscribe();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly List<(Type Type, Action<MvxMessage> Deliver)> _subscriptions = new List<(Type, Action<MvxMessage>)>();

        /// <summary>
        /// The delivery action is held strongly until the token is disposed, whereas MvvmCross's
        /// messenger holds subscriptions weakly by default.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            (Type, Action<MvxMessage>) subscription = (typeof(TMessage), m => deliveryAction((TMessage)m));
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
            return new MvxSubscriptionToken(() =>
            {
                lock (_subscriptions)
                {
                    _subscriptions.Remove(subscription);
                }
            });
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Action<MvxMessage>> deliveries;
            lock (_subscriptions)
            {
                deliveries = _subscriptions.Where(s => s.Type.IsInstanceOfType(message)).Select(s => s.Deliver).ToList();
            }
            deliveries.ForEach(deliver => deliver(message));
        }
    }

    [MvxPlugin]
    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
        }
    }
}
