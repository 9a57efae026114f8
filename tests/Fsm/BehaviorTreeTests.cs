/*
 * Checks two behavior-tree tasks against a hand-built zombie character. The character gets a
 * controller, a one-level template and an AI controller, and each tree's second root task only
 * counts its runs, so the count after a tick shows whether the first task let the tree go on.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;
using zaltanix.core.model.character;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;

[Collection("Engine")]
public class BehaviorTreeTests
{
    /// <summary>
    /// Sits after the task under test; Runs counts the ticks that got past that task.
    /// </summary>
    private class CountRuns : Action
    {
        public int Runs;

        public override TaskStatus OnUpdate()
        {
            Runs++;
            return TaskStatus.Success;
        }
    }

    [Fact]
    public void CharacterTasksLetTheTreeGoOnWhileItsCharacterLivesStopItOnceDeadAndEndAnAttackWithoutATarget()
    {
        Engine.Reset();
        var character = Engine.CreateSceneObject<CharacterGameplayController>("Zombie");
        // One-element arrays give level 0 a value for every stat, matching the level set in the
        // dynamic model.
        var levels = new[] { 1f };
        var template = new ZombiesWarCharacterStaticModel
        {
            id = "ZOMBIE", HP = new[] { 10 }, SightRange = levels, AttackRange = levels, AttackSpeed = levels, Damage = levels,
            MeleeResistance = levels, RangedResistance = levels, FireResistance = levels, Values = new float[0]
        };
        character.Model = new CharacterGameplayModel(template, new CharacterDynamicModel { level = 0, current_health = 10 });
        character.gameObject.AddComponent<CharacterAIController>().Controller = character;
        var tree = character.gameObject.AddComponent<BehaviorTree>();
        tree.RootTasks.Add(new CheckCharacterStatus { checkType = CheckCharacterStatus.CHECK_TYPE.I_AM_ALIVE });
        tree.RootTasks.Add(new CountRuns());

        // Alive, the status check lets CountRuns run; dead, it stops the tree, so Runs is 1 after
        // two ticks.
        BehaviorManager.instance.Tick(tree);
        character.Model.IsDead = true;
        BehaviorManager.instance.Tick(tree);

        Assert.Equal(1, ((CountRuns)tree.RootTasks[1]).Runs);

        // A live unit with no target ends its attack with Success, and the tree goes on.
        character.Model.IsDead = false;
        tree = new GameObject("Attacker").AddComponent<BehaviorTree>();
        tree.gameObject.AddComponent<CharacterAIController>().Controller = character;
        // Created through reflection by full name, with nonPublic true, so a non-public
        // constructor is accepted.
        tree.RootTasks.Add((Task)System.Activator.CreateInstance(typeof(ActionBase).Assembly.GetType(
            "Zaltanix.Assets.Zaltanix.ZombiesWar.Ai.Actions.ActionAttackUntilDead"), true));
        tree.RootTasks.Add(new CountRuns());

        BehaviorManager.instance.Tick(tree);

        Assert.Equal(1, ((CountRuns)tree.RootTasks[1]).Runs);
    }
}
