using Zaltanix.Messaging;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Gacha
{
    /// <summary>
    /// A gacha prize card was tapped.
    /// </summary>
    public class GachaPrizeWidgetCardClickedEvent : IMessageBusEvent
    {
        public GachaPrizeWidgetCardClickedEvent(IGachaPrizeWidget widget)
        {
            Widget = widget;
        }

        public IGachaPrizeWidget Widget { get; private set; }
    }
}
