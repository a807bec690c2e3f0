// Plain stand-ins for Google Mobile Ads (no ad is ever filled unless a test's own call says so),
// AppCenter (records tracked events) and Picasso (puts the requested source on the ImageView).
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Gms.Ads
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdListener : Java.Lang.Object
    {
        public virtual void OnAdLoaded()
        {
        }
    }

    public static class MobileAds
    {
        /// <summary>
        /// Whether ad requests are filled; only a test sets it.
        /// </summary>
        public static bool Fill { get; set; }

        public static Reward.IRewardedVideoAd GetRewardedVideoAdInstance(Context context) => new Reward.RewardedVideoAd();
    }

    [Android.Runtime.Register("com/google/android/gms/ads/AdView")]
    public class AdView : FrameLayout
    {
        public AdView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// This only reports the request. No banner is loaded, and no listener is told, even when
        /// Fill is set.
        /// </summary>
        public void LoadAd(AdRequest request) => ActivityThread.Report($"ad request: banner {Describe()}" + (MobileAds.Fill ? " (filled)" : " (no fill)"));

        public void Resume()
        {
        }

        public void Pause()
        {
        }

        public void Destroy()
        {
        }
    }

    public class InterstitialAd : Java.Lang.Object
    {
        public InterstitialAd(Context context)
        {
        }

        public string AdUnitId { get; set; }

        public AdListener AdListener { get; set; }

        public void LoadAd(AdRequest request)
        {
            ActivityThread.Report($"ad request: interstitial {AdUnitId}" + (MobileAds.Fill ? " (filled)" : " (no fill)"));
            if (MobileAds.Fill)
            {
                ActivityThread.Post(() => AdListener?.OnAdLoaded());
            }
        }

        /// <summary>
        /// This reports a shown ad even when none has loaded. The real InterstitialAd shows nothing
        /// until an ad has loaded.
        /// </summary>
        public void Show() => ActivityThread.Report($"ad shown: interstitial {AdUnitId}");
    }
}

namespace Android.Gms.Ads.Reward
{
    public interface IRewardItem
    {
        int Amount { get; }
    }

    public interface IRewardedVideoAdListener
    {
        void OnRewarded(IRewardItem reward);

        void OnRewardedVideoAdClosed();

        void OnRewardedVideoAdFailedToLoad(int errorCode);

        void OnRewardedVideoAdLeftApplication();

        void OnRewardedVideoAdLoaded();

        void OnRewardedVideoAdOpened();

        void OnRewardedVideoCompleted();

        void OnRewardedVideoStarted();
    }

    public interface IRewardedVideoAd
    {
        IRewardedVideoAdListener RewardedVideoAdListener { get; set; }

        bool IsLoaded { get; }

        void LoadAd(string adUnitId, AdRequest request);

        void Show();

        void Resume(Context context);

        void Pause(Context context);

        void Destroy(Context context);
    }

    internal class RewardedVideoAd : IRewardedVideoAd
    {
        public IRewardedVideoAdListener RewardedVideoAdListener { get; set; }

        public bool IsLoaded { get; private set; }

        public void LoadAd(string adUnitId, AdRequest request)
        {
            ActivityThread.Report($"ad request: rewarded video {adUnitId}" + (MobileAds.Fill ? " (filled)" : " (no fill)"));
            if (MobileAds.Fill)
            {
                IsLoaded = true;
                ActivityThread.Post(() => RewardedVideoAdListener?.OnRewardedVideoAdLoaded());
            }
            else
            {
                ActivityThread.Post(() => RewardedVideoAdListener?.OnRewardedVideoAdFailedToLoad(3));
            }
        }

        /// <summary>
        /// Only a report is made. No opened, started, completed, rewarded or closed callback
        /// reaches the listener, and IsLoaded stays true. The real ad calls these callbacks as the
        /// video plays and is dismissed.
        /// </summary>
        public void Show() => ActivityThread.Report("ad shown: rewarded video");

        public void Resume(Context context)
        {
        }

        public void Pause(Context context)
        {
        }

        public void Destroy(Context context)
        {
        }
    }
}

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) =>
            ActivityThread.Report("analytics: AppCenter started");
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name) => ActivityThread.Report("analytics: " + name);
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
    }
}

namespace Square.Picasso
{
    public interface ICallback
    {
        void OnError(Java.Lang.Exception p0);

        void OnSuccess();
    }

    public class RequestCreator
    {
        private readonly Android.Net.Uri _uri;
        private readonly int _resourceId;

        internal RequestCreator(Android.Net.Uri uri, int resourceId)
        {
            _uri = uri;
            _resourceId = resourceId;
        }

        public RequestCreator Fit() => this;

        public RequestCreator Resize(int targetWidth, int targetHeight) => this;

        public void Into(ImageView target) => Into(target, null);

        /// <summary>
        /// The image is set at once and OnSuccess follows synchronously. Fit and Resize have no
        /// effect. The real Picasso loads in the background and can call OnError.
        /// </summary>
        public void Into(ImageView target, ICallback callback)
        {
            if (_uri != null)
            {
                target.SetImageURI(_uri);
            }
            else
            {
                target.SetImageResource(_resourceId);
            }
            callback?.OnSuccess();
        }
    }

    public class Picasso
    {
        private static readonly Picasso _instance = new Picasso();

        public static Picasso Get() => _instance;

        public RequestCreator Load(Android.Net.Uri uri) => new RequestCreator(uri, 0);

        public RequestCreator Load(int resourceId) => new RequestCreator(null, resourceId);
    }
}
