// Stand-in for Xamarin.Essentials: its build throws off a phone, so the device's side is kept here:
// preferences on the device, the device's main loop, its network state, and what it was asked to open.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's side: the phone sets its main loop and network, and hears what the app opens.
    /// </summary>
    public static class Platform
    {
        public static SynchronizationContext MainLoop { get; set; }

        public static event Action<string> Outside;

        internal static Task Report(string what)
        {
            Outside?.Invoke(what);
            return Task.CompletedTask;
        }
    }

    public static class Preferences
    {
        /// <summary>
        /// Values live in this process-wide dictionary and not in the platform's preference store,
        /// so they last only while the process runs.
        /// </summary>
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static bool Get(string key, bool defaultValue) => Get<bool>(key, defaultValue);

        public static int Get(string key, int defaultValue) => Get<int>(key, defaultValue);

        public static DateTime Get(string key, DateTime defaultValue) => Get<DateTime>(key, defaultValue);

        public static void Set(string key, bool value) => Set<bool>(key, value);

        public static void Set(string key, int value) => Set<int>(key, value);

        public static void Set(string key, DateTime value) => Set<DateTime>(key, value);

        public static void Clear()
        {
            lock (_values)
            {
                _values.Clear();
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (_values)
            {
                return _values.TryGetValue(key, out var value) ? (T)value : defaultValue;
            }
        }

        private static void Set<T>(string key, T value)
        {
            lock (_values)
            {
                _values[key] = value;
            }
        }
    }

    public static class MainThread
    {
        /// <summary>
        /// With no MainLoop set, every thread counts as the main thread, whereas Xamarin.Essentials
        /// checks the platform's real UI thread.
        /// </summary>
        public static bool IsMainThread => Platform.MainLoop == null || SynchronizationContext.Current == Platform.MainLoop;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
            {
                action();
            }
            else
            {
                Platform.MainLoop.Post(_ => action(), null);
            }
        }
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// The device's network changed; listeners hear it on the main thread.
        /// </summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            NetworkAccess = access;
            MainThread.BeginInvokeOnMainThread(() => ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access)));
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        /// <summary>
        /// The launch mode is ignored and nothing is opened; the URI is only reported to
        /// Platform.Outside listeners.
        /// </summary>
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => Platform.Report("browser opened " + uri);
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request) => Platform.Report($"share sheet \"{request.Title}\" {request.Text}{request.Uri}");
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message) =>
            Platform.Report($"e-mail composer to {string.Join(",", message.To)} subject \"{message.Subject}\" body \"{message.Body}\"");
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }
}
