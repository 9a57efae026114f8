/*
 * Links each quest group to its Quest objects. Every id in the group's data is looked up in the
 * injected quest warehouse, and each quest found is stored in model.Quests under its Id.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Frameworks.Quests.Warehouses
{
    public class QuestsGroupsWarehouse : DataWarehouse<QuestGroup>
    {
        [Inject] private IWarehouse<Quest> _questsWarehouse;


        protected override bool ResolveReferences(QuestGroup model)
        {
            bool value = true;

            for (int i = 0; i < model.Data.quests.Length; i++)
            {
                Quest quest = _questsWarehouse.Find(model.Data.quests[i]);

                if (quest == null)
                {
                    // A missing quest makes the result false, but the loop goes on, so the other
                    // quests are still linked.
                    value = false;
                    continue;
                }

                // Assigning through the indexer means a repeated id overwrites its entry rather
                // than failing.
                model.Quests[quest.Id] = quest;
            }

            return value;
        }
    }
}
