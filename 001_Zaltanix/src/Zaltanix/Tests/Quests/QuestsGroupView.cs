/*
 * Shows a quest group's title and, for each quest in it, a pooled QuestView parented under the
 * quests container. Clean returns those child views to the QuestController.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Messaging;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Tests.Quests
{
    public class QuestsGroupView : View<QuestGroup>
    {
#pragma warning disable 0649
        [SerializeField] private TextMeshProUGUI _titleLabel;
        [SerializeField] private Transform _questsContainer;

        [Inject] private QuestController _questController;

#pragma warning restore 0649

        private List<QuestView> _questsViews;

        protected override void Show(QuestGroup model)
        {
            _titleLabel.text = model.Id;

            if (_questsViews == null)
            {
                _questsViews = new List<QuestView>();
            }

            // Null entries are skipped and get no view.
            foreach (KeyValuePair<string, Quest> item in model.Quests)
            {
                if (item.Value == null)
                {
                    continue;
                }

                QuestView view = _questController.Show(item.Value);
                // Each child view is recorded so Clean can free exactly the views this group took.
                view.transform.SetParent(_questsContainer);
                _questsViews.Add(view);
            }


        }

        public override void Clean()
        {
            for (int i = 0; i < _questsViews.Count; i++)
            {
                _questController.FreeView(_questsViews[i]);
            }

            // Emptied so the next Show starts from an empty list instead of freeing old views a
            // second time.
            _questsViews.Clear();
        }
    }
}
