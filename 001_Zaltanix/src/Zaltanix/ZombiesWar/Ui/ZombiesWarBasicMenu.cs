/*
 * Extends BasicMenu's show and hide with main-bar handling. When _needToShowMainBar is set,
 * showing the menu shows the shared main bar with the upper-cased label key. Hiding the menu hides
 * the bar before the base hide runs. The class also receives the audio system by injection, for
 * use by subclasses.
 */
using Zaltanix.Core.Game.Audio;
using zaltanix.ui;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui
{
    public class ZombiesWarBasicMenu : BasicMenu
    {
        protected AudioSystem _audioSystem;

        [SerializeField] private bool _needToShowMainBar;
        [SerializeField] protected string _mainBarLabelKey = "FILL_ME!";

        protected ZombiesWarMenuProvider MenuProvider { get { return ZombiesWarMenuProvider.Instance; } }

        [Inject]
        public void InjectDependencies(AudioSystem audioSystem)
        {
            _audioSystem = audioSystem;
        }

        protected override void DoShow()
        {
            base.DoShow();
            if (_needToShowMainBar)
            {
                // The placeholder default means the key was never set in the inspector; the error
                // is logged, but the bar is still shown with the placeholder.
                if (_mainBarLabelKey == "FILL_ME!")
                {
                    Debug.LogError("Please fill the menu " + name + "with its key name on Main Bar Label Key");
                }

                MenuProvider.ShowMainBar(_mainBarLabelKey.ToUpper());
            }
        }

        protected override void DoHide()
        {
            if (_needToShowMainBar)
            {
                MenuProvider.HideMainBar();
            }
            base.DoHide();
        }
    }
}
