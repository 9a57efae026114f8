using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.Core.Game.Audio;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Zaltanix/ZombiesWarBattle")]
	public class  PlayMusic: FsmStateAction
	{
		public FsmString MusicName;
		/// <summary>
		/// ObjectType limits the editor's enum choice to AudioSystem.ECategory, which the cast in
		/// OnEnter relies on; the same holds for LoopMode with EPlayMode.
		/// </summary>
		[ObjectType(typeof(AudioSystem.ECategory))]
		public FsmEnum Category;
		[ObjectType(typeof(AudioSystem.EPlayMode))]
        public FsmEnum LoopMode;
		public PlayMusic(){}
		public override void OnEnter()
		{
			GameObject.FindObjectOfType<AudioSystem>().Play(MusicName.Value, (AudioSystem.ECategory)Category.Value, 1f, ((AudioSystem.EPlayMode)LoopMode.Value));
			Finish();
		}
	}
}
