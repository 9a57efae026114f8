/*
 * Splash screen whose bar follows only SetLoadingProgress. The inherited SetProgress is overridden
 * to ignore its value, and each refresh tweens the bar to the stored progress over 0.25 s.
 */
using zaltanix.game.ui;
using DG.Tweening;

namespace Zaltanix.ZombiesWar.UI
{
    public class ZombiesWarSplashScreen : SplashScreen
    {
        private float loadSceneProgress;

        protected override void RefreshProgressUI()
        {
            this.progressBar.DOValue(loadSceneProgress, 0.25f);
        }

        public override void SetProgress(float newProgress)
        {
        }

        public void SetLoadingProgress(float progress)
        {
            this.loadSceneProgress = progress;
            RefreshProgressUI();
        }
    }
}
