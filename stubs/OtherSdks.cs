// Stand-in for the ad service (IxdanoSDK): nothing is shown, each call prints one line. A reward
// video counts as watched at once. Also the namespaces that CommonDialog imports and does not call.
using System;

namespace IxdanoSDK
{
    public class AdManager
    {
        public static AdManager Instance { get; } = new AdManager();
        public static event Action<int> OnRewardVideoCompleted;

        public void ShowBanner() => Console.WriteLine("Ads: banner shown");
        public void HideBanner() => Console.WriteLine("Ads: banner hidden");
        public void ShowInterstitial() => Console.WriteLine("Ads: interstitial shown");
        public bool hasRewardVideo() => true;

        public void showRewardVideo(int id)
        {
            Console.WriteLine($"Ads: reward video {id} watched");
            OnRewardVideoCompleted?.Invoke(id);
        }
    }
}

namespace SmartLocalization { class Placeholder { } }
namespace com.ootii.Messages { class Placeholder { } }
namespace ProCore.iOS { class Placeholder { } }
