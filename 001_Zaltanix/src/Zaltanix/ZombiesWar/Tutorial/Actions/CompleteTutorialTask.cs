/*
 * A PlayMaker action that marks the assigned tutorial task complete as soon as its state is
 * entered.
 */
using Zaltanix.ZombieWar.Tasks;
using Zaltanix.ZombiesWar.Ui.Menus;
using HutongGames.PlayMaker;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]
	[Tooltip("Complete tutporial Task")]
	public class CompleteTutorialTask : FsmStateAction
	{
		public TaskInitTutorial tutorialTask;

		public override void OnEnter()
		{
			tutorialTask.CompleteTask();
		}
	}
}
