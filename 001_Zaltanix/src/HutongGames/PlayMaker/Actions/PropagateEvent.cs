using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Controllers.Battle;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Zaltanix/Photon")]
	public class PropagateEvent : FsmStateAction
	{
		/// <summary>
		/// ObjectType restricts the editor's enum picker to MultiplayerMachine.EventType, so the
		/// cast on entry yields a value of that type.
		/// </summary>
		[ObjectType(typeof(MultiplayerMachine.EventType))]
        public FsmEnum eventToSend;


		public PropagateEvent()
		{

		}
		public override void OnEnter()
		{
			MultiplayerMachine.EventType currentEvent = (MultiplayerMachine.EventType)eventToSend.Value;
			// Each case calls exactly one receiver method; an EventType value with no case here
			// calls nothing, and the action still reaches Finish.
			switch(currentEvent)
			{
			   case MultiplayerMachine.EventType.INIT:
			   	MultiplayerMachine.instance.eventReceiver.OnInitialized();
			   break;
			   case MultiplayerMachine.EventType.ALL_INFO_OK:
				   MultiplayerMachine.instance.eventReceiver.OnAllInfoReady();
			   break;
			   case MultiplayerMachine.EventType.ALL_READY:
			   	MultiplayerMachine.instance.eventReceiver.OnAllPlayersReady();
			   break;
			   case MultiplayerMachine.EventType.CONNECT:
			    	MultiplayerMachine.instance.eventReceiver.OnConnecting();
			   break;
			   case MultiplayerMachine.EventType.CONNECTED:
			     	MultiplayerMachine.instance.eventReceiver.OnConnected();
			   break;
			   case MultiplayerMachine.EventType.MATCH_CREATED:
			    	MultiplayerMachine.instance.eventReceiver.OnMatchCreated();
			   break;
			   case MultiplayerMachine.EventType.MATCH_JOINED:
			    	MultiplayerMachine.instance.eventReceiver.OnMatchJoined();
			   break;
			   case MultiplayerMachine.EventType.START_VISUALS:
			     	MultiplayerMachine.instance.eventReceiver.OnStartPreparingVisuals();
			   break;
			   case MultiplayerMachine.EventType.START_VISUALS_PVE:
					MultiplayerMachine.instance.eventReceiver.OnStartPreparingPVEVisuals();
				break;
			   case MultiplayerMachine.EventType.CANCELLED:
					MultiplayerMachine.instance.eventReceiver.OnCancelled();
				break;
			}
				
			Finish();
		}
	}
}
