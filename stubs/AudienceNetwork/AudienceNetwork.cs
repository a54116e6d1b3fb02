// Stand-in for the Facebook Audience Network SDK: no ad network is reached. Every request fills at
// once with a plain test ad, and each ad shown, moved or removed is printed.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50
    }

    public enum AdPosition
    {
        TOP,
        BOTTOM,
        CUSTOM
    }

    public class AdView : IDisposable
    {
        public Action AdViewDidLoad;
        public Action<string> AdViewDidFailWithError;
        public Action AdViewWillLogImpression;
        public Action AdViewDidClick;

        public AdView(string placementId, AdSize size)
        {
        }

        public static implicit operator bool(AdView adView)
        {
            return adView != null;
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            // Fires the load callback at once, inside this call, with no request; the SDK loads in
            // the background and calls back later.
            AdViewDidLoad();
        }

        public void Show(AdPosition position)
        {
            Debug.Log("Banner ad shown at " + position);
        }

        public void Show(double y)
        {
            Debug.Log("Banner ad shown at y " + y);
        }

        public void Dispose()
        {
            Debug.Log("Banner ad removed");
        }
    }

    public class InterstitialAd : IDisposable
    {
        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClick;
        public Action InterstitialAdDidClose;
        public Action interstitialAdActivityDestroyed;

        public InterstitialAd(string placementId)
        {
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            InterstitialAdDidLoad();
        }

        /// <summary>
        /// Shows the ad full screen; the player then closes it.
        /// </summary>
        public void Show()
        {
            Debug.Log("Interstitial ad shown");
            // Impression and close both fire before Show returns, as if the player shut the ad at
            // once; in the SDK they follow the player's view and close.
            InterstitialAdWillLogImpression();
            InterstitialAdDidClose();
        }

        public void Dispose()
        {
            Debug.Log("Interstitial ad removed");
        }
    }

    public class NativeAd : IDisposable
    {
        public Action NativeAdDidLoad;
        public Action NativeAdDidDownloadMedia;
        public Action<string> NativeAdDidFailWithError;
        public Action NativeAdWillLogImpression;
        public Action NativeAdDidClick;
        public readonly string AdvertiserName = "Test Advertiser";
        public readonly string SocialContext = "Test social context";
        public readonly string Body = "Test ad body";
        public readonly string SponsoredTranslation = "Sponsored";
        public readonly string CallToAction = "Install";

        public NativeAd(string placementId)
        {
        }

        public void RegisterGameObject(GameObject gameObject)
        {
        }

        public void RegisterGameObjectsForInteraction(RectTransform mediaView, RectTransform callToActionButton, RectTransform iconImage)
        {
        }

        public void LoadAd()
        {
            NativeAdDidLoad();
            NativeAdDidDownloadMedia();
        }

        public void Dispose()
        {
            Debug.Log("Native ad removed");
        }
    }

    public class AdChoices : MonoBehaviour
    {
        public void SetAd(NativeAd nativeAd)
        {
        }
    }
}
