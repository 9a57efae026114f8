/*
 * Lists quest groups: Show creates one pooled group view for each group in the warehouse and
 * parents it under the groups container.
 */
using Zaltanix.Game;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Base.Systems;
using UnityEngine;
using Zenject;

namespace Zaltanix.Tests.Quests
{
    public class QuestsMenu : MonoBehaviour
    {
        #pragma warning disable 0649
        [SerializeField] private Transform _groupsContainer;

        [Inject] private QuestsGroupController _questsGroupController;
        [Inject] private IWarehouse<QuestGroup> _questsGroupWarehouse;

        #pragma warning restore 0649

        /// <summary>
        /// Callers initialize QuestsGroupController before this runs, as TaskLoadQuestsExample
        /// does.
        /// </summary>
        public void Show()
        {
            foreach (QuestGroup group in _questsGroupWarehouse)
            {
                QuestsGroupView view = _questsGroupController.Show(group);
                view.transform.SetParent(_groupsContainer);
            }
        }
    }
}
