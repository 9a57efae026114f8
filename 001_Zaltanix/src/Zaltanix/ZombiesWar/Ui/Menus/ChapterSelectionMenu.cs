using Zaltanix.ZombiesWar.Ui.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// The campaign map: each chapter's widget shows once the chapter that unlocks it is complete, and
    /// opens that chapter's levels.
    /// </summary>
    public class ChapterSelectionMenu : ZombiesWarBasicMenu
    {
        [SerializeField] private MapChapterWidget[] _chapterWidgets;
        [SerializeField] private Button _closeButton;

        protected override void DoInitialize()
        {
            base.DoInitialize();
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(GoToLastMainMenu);
        }

        protected override void DoShow()
        {
            base.DoShow();
            foreach (MapChapterWidget chapterWidget in _chapterWidgets)
            {
                chapterWidget.Initialize();
            }
        }
    }
}
