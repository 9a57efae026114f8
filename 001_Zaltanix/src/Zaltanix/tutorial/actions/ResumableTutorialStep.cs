using HutongGames.PlayMaker;

namespace zaltanix.tutorial.actions
{
    /// <summary>
    /// A state that decides, when the tutorial starts again, whether this part is played (it
    /// finishes) or was already passed (it sends skipEvent).
    /// </summary>
    public abstract class ResumableTutorialStep : FsmStateAction
    {
        public FsmEvent skipEvent;

        public abstract bool ShouldResume();

        public override void OnEnter()
        {
            if (ShouldResume())
            {
                Finish();
            }
            else
            {
                Fsm.Event(skipEvent);
            }
        }
    }
}
