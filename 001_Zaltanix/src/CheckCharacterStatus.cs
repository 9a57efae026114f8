/*
 * Behavior tree condition using the owner's CharacterAIController: for I_AM_ALIVE it returns
 * Success while AmAlive is true, and Failure otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Zaltanix.ZombiesWar.Ai.Variables;

public class CheckCharacterStatus : Conditional
{
    public enum CHECK_TYPE
    {
        I_AM_ALIVE
    }

    // INSPECTOR
    public CHECK_TYPE checkType;
    // Brain
    CharacterAIController AI;
    // Awake
    public override void OnAwake()
    {
        // Looked up once at awake and reused by every OnUpdate, which assumes the owner has this
        // component.
        AI = base.Owner.GetComponent<CharacterAIController>();
    }

    // Update
    public override TaskStatus OnUpdate()
    {
        switch (checkType)
        {
            case (CHECK_TYPE.I_AM_ALIVE):
                if (this.AI.AmAlive)
                {
                    return TaskStatus.Success;
                }
                break;
        }
        return TaskStatus.Failure;

    }
}
