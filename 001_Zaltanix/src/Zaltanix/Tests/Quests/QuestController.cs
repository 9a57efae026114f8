/*
 * Pooled controller that hands out QuestView instances for Quest models.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Frameworks.MVC;
using UnityEngine;
using Zenject;

namespace Zaltanix.Tests.Quests
{
    public class QuestController : PooledController<Quest, QuestView>
    {
    }
}
