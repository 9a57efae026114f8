/*
 * Pooled controller that hands out QuestsGroupView instances for quest groups.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Frameworks.MVC;
using UnityEngine;
using Zenject;

namespace Zaltanix.Tests.Quests
{
    public class QuestsGroupController : PooledController<QuestGroup, QuestsGroupView>
    {
    }
}
