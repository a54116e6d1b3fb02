using UnityEngine;
using AudienceNetwork;

/// <summary>
/// Loads a bottom banner and an interstitial at Start. The interstitial is shown at most once per
/// successful load, through ShowInterstitial.
/// </summary>
public class FacebookAdsManager : MonoBehaviour
{
    private InterstitialAd interstitialAd;
    private bool isLoaded;
    private bool didClose;
    private AdView adView;
    private AdPosition currentAdViewPosition;
    private ScreenOrientation currentScreenOrientation;

    void Start()
    {
        Debug.Log("Showing banner");
        LoadBanner();
        LoadInterstitial();

    }
    /// <summary>
    /// Each call builds a new InterstitialAd and overwrites the field without disposing the
    /// previous one. Callbacks fire on the GameObject passed to Register, so that object must stay
    /// active while the ad is in flight.
    /// </summary>
    public void LoadInterstitial()
    {
        // Create the interstitial unit with a placement ID (generate your own on the Facebook app settings).
        // Use different ID for each ad placement in your app.
        interstitialAd = new InterstitialAd("YOUR_INTERSTITIAL_PLACEMENT_ID");

        // Register the ad delegate with the Facebook plugin GameObject and implement 
        // FB_InterstitialAdDidLoad and FB_InterstitialAdDidFailWithError to be notified of the Interstitial ad events.
        interstitialAd.Register(gameObject);

        // Callback when the Interstitial ad is loaded and is ready to be displayed
        interstitialAd.InterstitialAdDidLoad = delegate ()
        {
            Debug.Log("Interstitial ad loaded.");
            // This is the only place isLoaded becomes true. ShowInterstitial relies on it to avoid
            // showing an unloaded ad.
            isLoaded = true;
            // This resets the close flag so the activity-destroyed callback can tell whether this
            // particular ad was dismissed normally.
            didClose = false;
        };

        // Callback when Interstitial ad failed to load
        interstitialAd.InterstitialAdDidFailWithError = delegate (string error)
        {
            Debug.Log("Interstitial ad failed to load with error: " + error);
        };

        // Callback when the Interstitial ad is logged as an impression
        interstitialAd.InterstitialAdWillLogImpression = delegate ()
        {
            Debug.Log("Interstitial ad logged impression.");
        };

        // Callback when the Interstitial ad is clicked
        interstitialAd.InterstitialAdDidClick = delegate ()
        {
            Debug.Log("Interstitial ad clicked.");
        };

        // Callback when the Interstitial ad dismissed
        interstitialAd.InterstitialAdDidClose = delegate ()
        {
            Debug.Log("Interstitial ad did close.");
            // The flag is set before Dispose so the later activity-destroyed callback sees the ad
            // as closed. Nothing reloads afterwards, so a new ad needs another LoadInterstitial
            // call.
            didClose = true;
            if (interstitialAd != null)
            {
                interstitialAd.Dispose();
            }
        };

        // Callback when the Interstitial ad activity is destroyed
        interstitialAd.interstitialAdActivityDestroyed = delegate ()
        {
            // This branch runs when the ad activity is torn down without a close event. It only
            // logs here.
            if (!didClose)
            {
                Debug.Log("Interstitial activity destroyed without being closed first.");
                Debug.Log("Game should resume.");
            }
        };

        // Initiate the request to load the ad.
        interstitialAd.LoadAd();
    }
    //show ad
    public void ShowInterstitial()
    {
        // The flag is cleared right after Show, so a second call before the next successful load
        // just logs instead of showing.
        if (isLoaded)
        {
            Debug.Log("Showing facebook ad");
            interstitialAd.Show();
            isLoaded = false;
        }
        else
        {
            Debug.Log("Ad not loaded. Click load to request an ad.");
        }
    }
    /// <summary>
    /// Any existing banner is disposed first, so calling this again replaces the banner rather than
    /// stacking views.
    /// </summary>
    public void LoadBanner()
    {
        if (adView)
        {
            adView.Dispose();
        }

        // Create a banner's ad view with a unique placement ID (generate your own on the Facebook app settings).
        // Use different ID for each ad placement in your app.
        adView = new AdView("YOUR_BANNER_PLACEMENT_ID", AdSize.BANNER_HEIGHT_50);

        // Register the ad view to the Facebook plugin with an active GameObject in the scene.
        // Implement FB_AdViewDidLoad and FB_AdViewDidFailWithError to be notified of the banner ad events.
        adView.Register(gameObject);

        // Callback to notify when the ad is loaded
        adView.AdViewDidLoad = delegate ()
        {
            // The orientation is recorded at load time so OnRectTransformDimensionsChange can
            // detect a later rotation.
            currentScreenOrientation = Screen.orientation;

            // The banner is shown at BOTTOM through SetAdViewPosition, so currentAdViewPosition
            // records where it is.
            SetAdViewPosition(AdPosition.BOTTOM);
        };

        // Callback to notify when the ad failed to load
        adView.AdViewDidFailWithError = delegate (string error)
        {

        };

        // Callback to notify when the ad is logged as an impression
        adView.AdViewWillLogImpression = delegate ()
        {

        };

        // Callback to notify when the ad is clicked
        adView.AdViewDidClick = delegate ()
        {

        };

        // Request a banner ad
        adView.LoadAd();
    }
    /// <summary>
    /// Moves the banner on to the next position: TOP to BOTTOM, BOTTOM to CUSTOM, CUSTOM to TOP.
    /// </summary>
    public void ChangePosition()
    {
        switch (currentAdViewPosition)
        {
            case AdPosition.TOP:
                SetAdViewPosition(AdPosition.BOTTOM);
                break;
            case AdPosition.BOTTOM:
                SetAdViewPosition(AdPosition.CUSTOM);
                break;
            case AdPosition.CUSTOM:
                SetAdViewPosition(AdPosition.TOP);
                break;
        }
    }
    private void OnRectTransformDimensionsChange()
    {
        // The banner is re-placed only when the orientation actually changed. Other resize events
        // are ignored.
        if (adView && Screen.orientation != currentScreenOrientation)
        {
            SetAdViewPosition(currentAdViewPosition);
            currentScreenOrientation = Screen.orientation;
        }
    }

    private void SetAdViewPosition(AdPosition adPosition)
    {
        switch (adPosition)
        {
            case AdPosition.TOP:
                adView.Show(AdPosition.TOP);
                currentAdViewPosition = AdPosition.TOP;
                break;
            case AdPosition.BOTTOM:
                adView.Show(AdPosition.BOTTOM);
                currentAdViewPosition = AdPosition.BOTTOM;
                break;
            case AdPosition.CUSTOM:
                // CUSTOM shows the banner at a fixed offset of 100 instead of a named position.
                adView.Show(100);
                currentAdViewPosition = AdPosition.CUSTOM;
                break;
        }
    }

    /// <summary>
    /// Both ad objects are disposed when this component goes away, so that no native ad objects
    /// outlive the scene.
    /// </summary>
    private void OnDestroy()
    {
        if (interstitialAd != null)
        {
            interstitialAd.Dispose();
        }

        // Dispose of banner ad when the scene is destroyed
        RemoveBanner();
        Debug.Log("InterstitialAdTest was destroyed!");
    }
    public void RemoveBanner()
    {
        // adView keeps its reference after Dispose. A later LoadBanner or RemoveBanner will call
        // Dispose on it again.
        if (adView)
        {
            adView.Dispose();
        }

        Debug.Log("AdViewTest was destroyed!");
    }

}
