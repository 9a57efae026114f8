// Stands in for PlayMaker's FsmEvent (HutongGames.PlayMaker): a named event that moves an FSM along a transition.
namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        public string Name { get; private set; }

        public FsmEvent(string name)
        {
            Name = name;
        }

        public static FsmEvent Finished { get; } = new FsmEvent("FINISHED");
    }
}
