/*
 * Holds one ad's texts and its three sprites. The texture and size getters read straight from
 * those sprites, so they need the matching sprite to be set. Subclasses fill the properties and
 * decide readiness, click and impression.
 */
using UnityEngine;

namespace CalbeVio.Ads.Native
{
    /// <summary>
    /// One native ad: its texts and images; textures and sizes are read from the sprites.
    /// </summary>
    public abstract class NativeAdBase
    {
        public string Title { get; protected set; }
        public string Description { get; protected set; }
        public string CallToActionText { get; protected set; }

        public Sprite IconSprite { get; protected set; }
        public Sprite BannerSprite { get; protected set; }
        public Sprite InterstitialSprite { get; protected set; }

        public Texture IconTexture { get { return IconSprite.texture; } }
        public Texture BannerTexture { get { return BannerSprite.texture; } }
        public Texture InterstitialTexture { get { return InterstitialSprite.texture; } }

        public Rect IconSize { get { return IconSprite.rect; } }
        public Rect BannerSize { get { return BannerSprite.rect; } }
        public Rect InterstitialSize { get { return InterstitialSprite.rect; } }

        /// <summary>
        /// NativeBase hands out an ad only while this returns true and adType.GetSprite gives a
        /// non-null sprite for it.
        /// </summary>
        public abstract bool IsReady();
        public abstract void InvokeOnClick();
        public abstract void InvokeOnImpression();
    }
}
