/*
 * Describes in-house native ads whose text, sprites and click behaviour are supplied directly
 * rather than fetched. InHouseAdsAdSpecification holds one ad's data and turns it into an
 * InHouseAdsAd through Create(settings). That call forwards every field to the static factory,
 * because the ad's constructor is protected. InHouseAdsSettings groups the specifications with a
 * flag. An ad either sells an in-app purchase or promotes another app. A purchase ad runs a
 * supplied action on click and never counts as installed, while an app ad opens that app's store
 * page and checks the device for installation.
 */
using UnityEngine;
using System.Collections.Generic;
using N = CalbeVio.Ads.Native;
using L = CalbeVio.Logging.Logging;
using CalbeVio.ForeignApp;

namespace CalbeVio.Ads.Native.InHouseAds
{
    /// <summary>
    /// Always reports ready because all assets arrive through the constructor. It keeps two
    /// separate ids: AppId builds the store page and AppIdForAndroidAndUrlSchemeForIOS drives the
    /// installed check.
    /// </summary>
    public class InHouseAdsAd : NativeAdBase
    {
        NativeSettings Settings;

        protected InHouseAdsAd(
            NativeSettings settings,
            string title,
            string description,
            string cta,
            Sprite icon,
            Sprite interstitial,
            Sprite banner,
            string appId,
            string appIdForAndroidAndUrlSchemeForIOS,
            bool isIAP,
            System.Action clickAction
        )
        {
            Settings = settings;
            Title = title;
            Description = description;
            CallToActionText = cta;
            IconSprite = icon;
            InterstitialSprite = interstitial;
            BannerSprite = banner;
            AppId = appId;
            AppIdForAndroidAndUrlSchemeForIOS = appIdForAndroidAndUrlSchemeForIOS;
            IsIAP = isIAP;
            ClickAction = clickAction;
        }

        protected string AppId { get; set; }
        protected string AppIdForAndroidAndUrlSchemeForIOS { get; set; }
        protected bool IsIAP { get; set; }
        protected System.Action ClickAction { get; set; }

        public bool IsInstalled()
        {
            // Purchase ads have no app to look for, so they report not installed without querying
            // the device.
            if (IsIAP)
            {
                return false;
            }

            return ForeignAppHelper.IsAppInstalled(AppIdForAndroidAndUrlSchemeForIOS);
        }

        private InHouseAdsSingleton GetInHouseAds()
        {
            return (InHouseAdsSingleton)Settings.GetNative(NativeTypes.InHouseAds);
        }

        override public bool IsReady()
        {
            return true;
        }

        override public void InvokeOnClick()
        {
            // Purchase ads run ClickAction when one was given and do nothing otherwise. App ads
            // open the store page built from AppId, not from the install-check id.
            if (IsIAP)
            {
                if (ClickAction != null)
                {
                    ClickAction();
                }
            }
            else
            {
                ForeignAppHelper.ShowAppInstallDialogForApp(AppId);
            }
        }

        override public void InvokeOnImpression()
        {
        }

        /// <summary>
        /// Outside callers can only construct an instance through this factory, since the
        /// constructor is protected.
        /// </summary>
        public static InHouseAdsAd Create(N.NativeSettings settings, string title, string description, string cta, Sprite icon, Sprite interstitial, Sprite banner, string appId, string appIdForAndroidAndUrlSchemeForIOS, bool isIAP, System.Action clickAction)
        {
            return new InHouseAdsAd(settings, title, description, cta, icon, interstitial, banner, appId, appIdForAndroidAndUrlSchemeForIOS, isIAP, clickAction);
        }

        public override string ToString()
        {
            // Each sprite width is read only when the matching sprite is set and prints 0
            // otherwise, so an ad missing its banner still formats.
            return string.Format(
                "Title: {0}/Description: {1}/CallToActionText: {2}/Icon width: {3}/Banner width: {4}/Interstitial width: {5}/AppId: {6}/AppIdForAndroidAndUrlSchemeForIOS: {7}/IsIAP: {8}/IsReady: {9}",
                Title, Description, CallToActionText, (IconSprite != null ? IconSize.width : 0), (BannerSprite != null ? BannerSize.width : 0), (InterstitialSprite != null ? InterstitialSize.width : 0), AppId, AppIdForAndroidAndUrlSchemeForIOS, IsIAP, IsReady()
            );
        }
    }

    public class InHouseAdsAdSpecification
    {
        System.Action ClickAction;

        bool IsIAP;
        string AppIdForAndroidAndUrlSchemeForIOS;
        string AppId;

        string CallToActionText;
        string Title;
        string Description;
        Sprite Icon;
        Sprite Banner;
        Sprite Interstitial;

        public InHouseAdsAdSpecification(
            string title,
            string description,
            string cta,
            Sprite icon,
            Sprite interstitial,
            Sprite banner,
            string appId,
            string appIdForAndroidAndUrlSchemeForIOS,
            bool isIAP,
            System.Action clickAction
        )
        {
            Title = title;
            Description = description;
            CallToActionText = cta;
            Icon = icon;
            Interstitial = interstitial;
            Banner = banner;
            AppId = appId;
            AppIdForAndroidAndUrlSchemeForIOS = appIdForAndroidAndUrlSchemeForIOS;
            IsIAP = isIAP;
            ClickAction = clickAction;
        }

        /// <summary>
        /// Builds a new ad on each call, so two calls give two distinct instances that hold the
        /// same sprite and action references.
        /// </summary>
        public InHouseAdsAd Create(N.NativeSettings settings)
        {
            return InHouseAdsAd.Create(settings, Title, Description, CallToActionText, Icon, Interstitial, Banner, AppId, AppIdForAndroidAndUrlSchemeForIOS, IsIAP, ClickAction);
        }
    }

    public class InHouseAdsSettings
    {
        public List<InHouseAdsAdSpecification> Ads { get; protected set; }

        public bool RemoveInstalledIfAnyRemaining { get; protected set; }

        public InHouseAdsSettings(List<InHouseAdsAdSpecification> ads, bool removeInstalledIfAnyRemaining)
        {
            // A null list is replaced by an empty one, so callers can iterate Ads without a null
            // check.
            Ads = ads != null ? ads : new List<InHouseAdsAdSpecification>(0);
            RemoveInstalledIfAnyRemaining = removeInstalledIfAnyRemaining;
        }
    }
}
