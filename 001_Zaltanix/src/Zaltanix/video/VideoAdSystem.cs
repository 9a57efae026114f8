using System;

namespace zaltanix.video
{
    /// <summary>
    /// Rewarded video ads. An ad is fetched at start and again after each one shown; ShowVideo reports
    /// whether the ad was watched.
    /// </summary>
    public class VideoAdSystem : Zenject.IInitializable
    {
        public void Initialize()
        {
            PreloadVideo(null);
        }

        public bool IsVideoAvailable()
        {
            return VideoAds.IsReady;
        }

        public void PreloadVideo(Action<bool> onLoaded)
        {
            VideoAds.Load(onLoaded);
        }

        public void ShowVideo(string placement, Action<bool> onFinished)
        {
            VideoAds.Show(placement, viewed =>
            {
                PreloadVideo(null);
                if (onFinished != null)
                {
                    onFinished(viewed);
                }
            });
        }
    }
}
