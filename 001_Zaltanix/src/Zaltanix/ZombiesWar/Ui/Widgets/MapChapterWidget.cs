/*
 * Controls one chapter button on the map. Initialize shows the button and its optional path object
 * only when no unlocking chapter is set or that chapter's progress has reached its level count;
 * otherwise it hides both. A click either shows a placeholder popup or hands the chapter name to
 * the level selection menu and switches to it. The injected models must be in place before
 * Initialize runs.
 */
using Zaltanix.Core.Utils;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Utils.Localization;
using zaltanix.corebase;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class MapChapterWidget: MonoBehaviour
    {
        [Inject(Id = "localplayer")] 
        private IGameDynamicModel _dynamicModel;
        
        [Inject] 
        private ZombieWarGameStaticModel _staticModel;
        
        [SerializeField] 
        private TMPro.TextMeshProUGUI chapterText;
        
        [SerializeField] 
        private string chapterName;
        
        [SerializeField] 
        private int chapterNumber;
        
        [SerializeField]
        private GameObject nextChapter;

        [SerializeField] private GameObject _pathAssociated;
        

        [SerializeField] 
        private string unlockedByChapter = string.Empty;

        [SerializeField] private bool notImplemented;

        public void Initialize()
        {
            if (unlockedByChapter != string.Empty)
            {
                if (!_staticModel.Chapters.ContainsKey(unlockedByChapter))
                {
                    Debug.LogError($"Chapter {unlockedByChapter} not found in GameStaticData, disabling chapter {chapterName}");
                    gameObject.SetActive(false);
                    if(_pathAssociated != null)
                        _pathAssociated.SetActive(false);
                    return;
                }
                
                // With a LevelsCount of 10, progress 9 hides the widget and progress 10 shows it.
                if (_dynamicModel.GetProgressLevel(unlockedByChapter) < _staticModel.Chapters[unlockedByChapter].LevelsCount)
                {
                    gameObject.SetActive(false);
                    if(_pathAssociated != null)
                        _pathAssociated.SetActive(false);
                    return;
                }
            }
            
            gameObject.SetActive(true);
            // The localized format string receives chapterNumber as its first argument.
            chapterText.text = string.Format(Language.Get("CHAPTER_TEXT", "UI"), chapterNumber);
            if(_pathAssociated != null)
                _pathAssociated.SetActive(true);
        }

        public void OnClickWidget()
        {
            if (notImplemented)
            {
                ZombiesWarMenuProvider.Instance.ShowConfirmationPopup("UI_COMMING_SOON", () => { }, "ACCEPT");
                return;
            }

            var levelSelectionMenu =
                ZombiesWarMenuProvider.Instance.GetMenuAssociatedWithType(ZombiesWarMenuProvider.MenuType.LevelSelectionMenu) as LevelSelectionMenu;
            
            // The lookup may return another menu type; the cast then yields null and the click
            // does nothing.
            if (levelSelectionMenu == null) 
                return;
            
            // The chapter name is passed before the transition so the menu already holds it when
            // it opens.
            levelSelectionMenu.AssociateWith(chapterName);
            ZombiesWarMenuProvider.Instance.TransitionTo(ZombiesWarMenuProvider.MenuType.LevelSelectionMenu, true, false);
        }
    }
}
