/*
 * Fills a native-ad UI panel from one of two Google Mobile Ads native formats, an app-install ad
 * or a content ad, and hides the panel when no ad is given. Each public method reads the ad's
 * assets into shared RawImage, Image and Text fields, then registers the widgets that received
 * content back with the ad object. The two methods write the same widgets, so whichever runs last
 * decides what the panel shows. Callers pass null, for example from AdMob's getters before a load
 * completes, to hide the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using Client.Framework.Behaviours;
using Client.Framework.Core;

namespace Client
{
    public class AdmobNativeAdvanceObserver : SystemBehaviour
    {
        [SerializeField]
        GameObject root;
        [SerializeField]
        RawImage icon;
        [SerializeField]
        RawImage choicesLogo;
        [SerializeField]
        RawImage image;
        [SerializeField]
        Image storeImage;
        [SerializeField]
        Sprite googlePlayImage;
        [SerializeField]
        Sprite itunesStoreImage;
        [SerializeField]
        Text bodyText;
        [SerializeField]
        Text headLineText;
        [SerializeField]
        Text priceText;
        [SerializeField]
        Text storeText;
        [SerializeField]
        Text actionText;

        /// <summary>
        /// Shows an app-install ad: icon first, then the main image, headline, body, price, store
        /// and call-to-action text, each registered with the ad only when it has content.
        /// </summary>
        public void SetNativeAppInstall(NativeAppInstallAd appInstallAd)
        {
            try
            {
                // A null ad hides the whole panel and clears the body text, so no stale copy
                // remains if the root is shown again later.
                if (appInstallAd == null)
                {
                    root.SetActive(false);
                    bodyText.text = string.Empty;
                    return;
                }

                Debug.Log("NativeAd Show ToString");

                Debug.Log("appInstallAd.GetIconTexture");
                icon.texture = appInstallAd.GetIconTexture();

                // Without an icon the method stops here: the body is cleared but the root keeps
                // whatever active state it had, and no other asset is read or registered.
                if (icon.texture == null)
                {
                    bodyText.text = string.Empty;
                    return;
                }

                // The app-install path never sets the AdChoices texture, so the widget is hidden
                // rather than left showing an image from an earlier content ad.
                choicesLogo.gameObject.SetActive(false);

                root.SetActive(true);
                icon.gameObject.SetActive(true);

                // Registration runs after the icon object is activated and only once a texture is
                // known to exist.
                appInstallAd.RegisterIconImageGameObject(icon.gameObject);

                // 静止画
                Debug.Log("appInstallAd.GetImageTextures");
                List<Texture2D> images = appInstallAd.GetImageTextures();

                // Only the first texture of the list is shown; a null or empty list leaves the
                // image widget untouched.
                if (images != null && images.Count > 0)
                {
                    image.gameObject.SetActive(true);
                    image.texture = images[0];

                    if (image.texture != null)
                    {
                        List<GameObject> imgs = new List<GameObject>();

                        imgs.Add(image.gameObject);

                        appInstallAd.RegisterImageGameObjects(imgs);
                    }
                }

                Debug.Log("appInstallAd.GetHeadlineText");
                headLineText.text = appInstallAd.GetHeadlineText();
                // Empty or null strings are not registered, so a blank text widget is never tied
                // to the ad; the same rule holds for body, price and call to action below.
                if (!string.IsNullOrEmpty(headLineText.text))
                {
                    appInstallAd.RegisterHeadlineTextGameObject(headLineText.gameObject);
                }

                bodyText.text = appInstallAd.GetBodyText();
                if (!string.IsNullOrEmpty(bodyText.text))
                {
                    appInstallAd.RegisterBodyTextGameObject(bodyText.gameObject);

                }

                priceText.text = appInstallAd.GetPrice();
                if (!string.IsNullOrEmpty(priceText.text))
                {
                    appInstallAd.RegisterPriceGameObject(priceText.gameObject);
                }

                // storeText and storeImage are optional in the layout and are null-checked; either
                // one, or both, may be registered as the store object.
                if (storeText != null)
                {
                    storeText.text = appInstallAd.GetStore();
                    if (!string.IsNullOrEmpty(storeText.text))
                    {
                        appInstallAd.RegisterStoreGameObject(storeText.gameObject);
                    }
                }

                if (storeImage != null)
                {
                    storeImage.gameObject.SetActive(true);
                    // The store name is compared as exact text: "App Store" selects the iTunes
                    // sprite, "Google Play" the Google Play sprite, and any other value, including
                    // null, hides the store image.
                    if (appInstallAd.GetStore() == "App Store")
                    {
                        storeImage.sprite = itunesStoreImage;

                        appInstallAd.RegisterStoreGameObject(storeImage.gameObject);
                    }
                    else if (appInstallAd.GetStore() == "Google Play")
                    {
                        storeImage.sprite = googlePlayImage;

                        appInstallAd.RegisterStoreGameObject(storeImage.gameObject);
                    }
                    else
                    {
                        storeImage.gameObject.SetActive(false);
                    }
                }

                actionText.text = appInstallAd.GetCallToActionText();
                if (!string.IsNullOrEmpty(actionText.text))
                {
                    appInstallAd.RegisterCallToActionGameObject(actionText.gameObject);
                }
            }
            catch (System.ArgumentException e)
            {
                // Only ArgumentException is caught and logged; assets set before the throw stay in
                // place, and other exception types propagate to the caller.
                Debug.Log("NativeAd : Try catch Exception:" + e.ToString());
            }
        }

        /// <summary>
        /// Shows a content ad: logo, AdChoices logo, main image, headline, body, advertiser and
        /// call to action, with no exception handling.
        /// </summary>
        public void SetNativeContent(NativeContentAd contentAd)
        {
            if (contentAd == null)
            {
                root.SetActive(false);
                Debug.Log("SetNativeContent : null");
                bodyText.text = string.Empty;
                return;
            }

            icon.texture = contentAd.GetLogoTexture();
            icon.gameObject.SetActive(true);

            // A missing logo only hides the icon widget; unlike the app-install path, the rest of
            // the ad is still shown.
            if (icon.texture == null)
            {
                Debug.Log("SetNativeContent : icon.texture = null");
                icon.gameObject.SetActive(false);
            }

            choicesLogo.texture = contentAd.GetAdChoicesLogoTexture();
            choicesLogo.gameObject.SetActive(true);
            if (choicesLogo.texture == null)
            {
                Debug.Log("SetNativeContent : choicesLogo.texture = null");
                choicesLogo.gameObject.SetActive(false);
            }

            root.SetActive(true);
            
            // Both logo widgets are registered even when their texture was null and the widget is
            // hidden.
            contentAd.RegisterLogoImageGameObject(icon.gameObject);
            contentAd.RegisterAdChoicesLogoGameObject(choicesLogo.gameObject);

            // Content ads never set a store here, so the store image is hidden, with no null check
            // on the field.
            storeImage.gameObject.SetActive(false);

            List<Texture2D> images = contentAd.GetImageTextures();

            // 静止画
            image.gameObject.SetActive(false);

            // The image widget is hidden just above and re-shown only when the list has a texture,
            // so an image from an earlier ad does not linger.
            if (images != null && images.Count > 0)
            {
                image.gameObject.SetActive(true);
                
                image.texture = images[0];

                if (image.texture != null)
                {
                    List<GameObject> imgs = new List<GameObject>();

                    imgs.Add(image.gameObject);

                    contentAd.RegisterImageGameObjects(imgs);
                }
            }

            // HEAD                   
            headLineText.text = contentAd.GetHeadlineText();
            if (!string.IsNullOrEmpty(headLineText.text))
            {
                contentAd.RegisterHeadlineTextGameObject(headLineText.gameObject);
            }

            // Body  
            bodyText.text = contentAd.GetBodyText();           
            if (!string.IsNullOrEmpty(bodyText.text))
            {
                contentAd.RegisterBodyTextGameObject(bodyText.gameObject);
            }

            // カスタムテキスト        
            if (storeText != null)
            {
                // storeText is reused to hold the advertiser name for content ads.
                storeText.text = contentAd.GetAdvertiserText();
                if (!string.IsNullOrEmpty(storeText.text))
                {
                    contentAd.RegisterAdvertiserTextGameObject(storeText.gameObject);
                }
            }

            // ボタン
            actionText.text = contentAd.GetCallToActionText();
            if (!string.IsNullOrEmpty(actionText.text))
            {
                contentAd.RegisterCallToActionTextGameObject(actionText.gameObject);
            }
        }
    }
}
