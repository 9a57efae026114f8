using UnityEngine;

using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Writes the message to the Unity log at error level.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class UnityLog : FsmStateAction
	{
		public FsmString message;

		public UnityLog() {}
		public override void OnEnter()
		{
			Debug.LogError(message.Value);
			Finish();
		}

	}
}
