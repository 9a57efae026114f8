/*
 * Base behavior tree action that caches the owner's CharacterAIController at awake, so subclasses
 * can use it as AI.
 */
using Zaltanix.Assets.Zaltanix.ZombiesWar.Ai;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class ActionBase : Action {

    protected CharacterAIController AI;

    public override void OnAwake() {
        AI = Owner.GetComponent<CharacterAIController>();
    }

}
