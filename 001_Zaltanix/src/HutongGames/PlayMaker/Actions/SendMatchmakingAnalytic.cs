using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Sends one matchmaking analytic with a type and a numeric value set in the inspector.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class SendMatchmakingAnalytic : FsmStateAction
	{
		public FsmFloat eventValue;
		[ObjectType(typeof(MultiplayerMachine.AnalyticMMType))]
        public FsmEnum eventType;

		public SendMatchmakingAnalytic() {}
		public override void OnEnter()
		{
            // The enum value is cast back to AnalyticMMType before it is passed on.
            MultiplayerMachine.instance.SendMatchmakingAnalytic((MultiplayerMachine.AnalyticMMType)eventType.Value, eventValue.Value);
            
			Finish();
		}

	}
}
