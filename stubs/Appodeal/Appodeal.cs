// Stands in for the Appodeal ad service, which is not rebuilt: once initialized a rewarded video
// counts as loaded; show plays it at once (shown, finished, closed), then the next one is loaded.
namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public class Appodeal
    {
        public const int REWARDED_VIDEO = 128;

        static int loaded;
        static IRewardedVideoAdListener listener;

        public static void initialize(string appKey, int adTypes)
        {
            loaded = adTypes;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener rewardedVideoListener)
        {
            listener = rewardedVideoListener;
            if (isLoaded(REWARDED_VIDEO)) listener.onRewardedVideoLoaded();
        }

        public static bool isLoaded(int adTypes)
        {
            return (loaded & adTypes) != 0;
        }

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes)) return false;
            loaded &= ~adTypes;
            listener?.onRewardedVideoShown();
            listener?.onRewardedVideoFinished(1, "reward");
            listener?.onRewardedVideoClosed();
            loaded |= adTypes;
            listener?.onRewardedVideoLoaded();
            return true;
        }

        internal static void ResetService()
        {
            loaded = 0;
            listener = null;
        }
    }
}
