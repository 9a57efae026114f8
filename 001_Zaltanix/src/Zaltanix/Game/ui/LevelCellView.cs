/*
 * Scroller cell for one level. Show writes the model's text into the label, and a click enters the
 * scene with id 2 from the kernel settings, whatever data the cell holds.
 */
using Zaltanix.Frameworks.MVC;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.game.ui
{
    public class LevelCellView : View<LevelData>, IEnhancedScrollerCellView
    {
        public TextMeshProUGUI text;

        [Inject] private zaltanix.kernel.Kernel _kernel;

        #region IEnhancedScrollerCellView Interface

        /// <summary>
        /// These four properties only hold values for the scroller's cell interface and have no
        /// logic of their own.
        /// </summary>
        public string cellIdentifier { get; set; }

        public int cellIndex { get; set; }

        public int dataIndex { get; set; }

        public bool active { get; set; }

        #endregion

        protected override void Show(LevelData model)
        {
            text.text = model.text;
        }
        
        public void OnCellViewClick()
        {
            zaltanix.kernel.SceneModel gamePlayScene = _kernel.settings.GetSceneById(2);
            _kernel.EnterScene(gamePlayScene);
        }

        public void RefreshCellView()
        {
            
        }
    }
}
