using UnityEngine;
using UnityEngine.UI;
using AudienceNetwork;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

/// <summary>
/// Native ad panel: it loads one native ad at Start and fills the UI fields once the ad loads. The
/// panel is revealed only after the media has downloaded.
/// </summary>
public class fb_crick : MonoBehaviour
{

    public NativeAd nativeAd;

    [Header("Text:")]
    public Text advertiserName;
    public Text socialContext;
    public Text body;
    public Text sponsored;

    [Header("Images:")]
    public GameObject mediaView;    // Large images and video thumbnails
    public GameObject iconImage;    // Ad icons

    [Header("Buttons:")]
    public Button callToActionButton;   // Install, listen, view...

    [Header("Ad Choices:")]   // Managed by Facebook, required for all ads  
    [SerializeField] private AdChoices adChoices;
    public GameObject Panel;

    /// <summary>
    /// Unity's OnDestroy callback: the native ad is disposed when the scene goes.
    /// </summary>
    public void OnDestroy()
    {
        // Dispose of native ad when the scene is destroyed
        if (nativeAd != null)
        {
            nativeAd.Dispose();
        }
    }

    /// <summary>
    /// Any previous native ad is disposed before a new request, so repeated calls keep at most one
    /// live NativeAd in this field.
    /// </summary>
    public void LoadAd()
    {
        // Dispose of previous ad (if any)
        if (nativeAd != null)
        {
            nativeAd.Dispose();
        }

        // Create a native ad request
        nativeAd = new NativeAd("YOUR_NATIVE_PLACEMENT_ID");
        // Register the GameObjects that will handle the Native ad events.
        // Implement FB_NativeAdDidLoad,  FB_NativeAdDidFailWithError, and FB_NativeDidDownloadMedia
        // to be notified of the respective events.
        nativeAd.RegisterGameObject(gameObject);

        // Callback when the native ad is loaded
        // Once this callback is fired, you can register the native ad view to listen to any native ad events
        // for user interactions
        nativeAd.NativeAdDidLoad = delegate ()
        {
            // Register the user interface elements for users to be able to interact with the ad. This assumes
            // that you have defined GameObjects to hold the media asset and the CTA button.
            nativeAd.RegisterGameObjectsForInteraction(
              (RectTransform)mediaView.transform,
              (RectTransform)callToActionButton.transform, (RectTransform)iconImage.transform);
            // The text fields are filled on load, while the panel stays hidden until
            // NativeAdDidDownloadMedia. This avoids showing text without its media.
            Debug.Log("Native ad loaded.");
            // Fetch all native ad data to be displayed to the user
            this.adChoices.SetAd(nativeAd);
            this.advertiserName.text = nativeAd.AdvertiserName;
            this.socialContext.text = nativeAd.SocialContext;
            this.body.text = nativeAd.Body;
            this.sponsored.text = nativeAd.SponsoredTranslation;

            // This requires the call-to-action button to have a Text component in its children, or
            // the lookup returns null and throws.
            this.callToActionButton.GetComponentInChildren<Text>().text =
              nativeAd.CallToAction;

        };

        // Callback when the native ad media assets (Images, video) are fully downloaded
        // To start showing the assets on screen, register the native ad components in this callback
        nativeAd.NativeAdDidDownloadMedia = delegate ()
        {
            // The panel becomes visible only here. If the media never downloads, it stays hidden
            // even though the text is already filled.
            Panel.SetActive(true);
            Debug.Log("Native ad media downloaded");
        };

        // Callback when the native ad failed to load
        // Once this callback is fired, you can retry loading the ad,
        // in which case the `Dispose` method will be called on the current NativeAd object
        nativeAd.NativeAdDidFailWithError = delegate (string error)
        {
            Debug.Log("Native ad failed to load with error: " + error);
        };

        // Callback when the native ad is logged as an impression
        nativeAd.NativeAdWillLogImpression = delegate ()
        {
            Debug.Log("Native ad logged impression.");
        };

        // Callback when the native ad is clicked
        nativeAd.NativeAdDidClick = delegate ()
        {
            Debug.Log("Native ad clicked.");
        };

        // Initiate the request to load the ad.
        nativeAd.LoadAd();
        Debug.Log("Native ad loading...");

    }

    // Start is called before the first frame update
    void Start()
    {
        LoadAd();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
