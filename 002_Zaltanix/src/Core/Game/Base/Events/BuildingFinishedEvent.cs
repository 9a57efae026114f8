using zaltanix.buildings;
using Zaltanix.Messaging;

namespace Zaltanix.Core.Game.Base.Events
{
	public class BuildingFinishedEvent : IMessageBusEvent
	{
		/// <summary>
		/// The building the event is about. The sender fills it in.
		/// </summary>
		public Building building;
	}
}
