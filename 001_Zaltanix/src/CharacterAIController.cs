/*
 * Drives one character's decisions. A behavior tree queries this component for targets and ranges,
 * and the component turns what it decides into Photon RPCs for all clients instead of changing the
 * character directly. Initialize must run after the owning CharacterGameplayController has a
 * Model, because it reads sight range, faction and the enemy main vehicle from it. Each Tick
 * advances the field of view and the attack performer, but ticks the tree only once per
 * _tickDuration. The attack target is stored on the shared model, while its view and the time
 * since the last change are kept here.
 */
using System;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Zaltanix.ZombiesWar.Utils.Data;
using Zaltanix.ZombiesWar.Gameplay.Sight;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Gameplay.Attack;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Characters;
using ZombiesWar.Controllers.Characters;

public class CharacterAIController : MonoBehaviour, ITickable, IDisposable, IUndergroundHidable
{
    #region Constants

    /// <summary>
    /// Minimum gap in BattleController.Network.Time between two accepted Chase calls; a call inside
    /// the gap returns without sending anything.
    /// </summary>
    private const double TIME_STEP = 0.1;
    /// <summary>
    /// Used in two ways: as seconds of Time.time between rescans in CalculateNewTarget, and as
    /// deltaTime accumulated since the last FocusOn in CanChangeTarget and CanChangeTargetByTime.
    /// </summary>
    private const double TIME_NEXT_TARGET_STEP = 1.0;

    #endregion

    #region Dependencies

    public BattleController BattleController { get; private set; }

    /// <summary>
    /// Zenject method injection; it must happen before Initialize, which queries
    /// BattleController.Factions.
    /// </summary>
    [Zenject.Inject]
    public void InjectDependencies(BattleController battleController)
    {
        BattleController = battleController;
    }

    #endregion

    #region Properties

    public bool AmAlive => !Model.IsDead;
    public bool IsFleeing { get; private set; }

	public CharacterGameplayController Controller { get; set; }
	
	/// <summary>
	/// Forwards to the controller's model, so every member that uses Model needs Initialize to have
	/// assigned Controller first.
	/// </summary>
	public CharacterGameplayModel Model => Controller.Model;
		
	/// Current attack target
	public CharacterGameplayController CurrentTarget {
    	// The target lives on the model rather than here, so anything reading Model.CurrentTarget
    	// sees the AI's choice; the result is null until a model exists.
    	get {
    		if (Model == null)
        		return null;

    		return Model.CurrentTarget;
    	}
    	// Without a model the value is dropped and only an error is logged.
    	private set {
    		if (Model == null) {
    			Debug.LogError("Error setting CurrentTarget without Model");
    		} else {
    			Model.CurrentTarget = value;
    		}
    	}
	}

    /// <summary>
    /// Set and cleared together with CurrentTarget in FocusOn and CleanFocus; CalculateNewTarget
    /// hands it to the tree.
    /// </summary>
    public IEntity CurrentTargetView { get; private set; }

    public IEntity SelfView { get; private set; }

    /// <summary>
    /// Grows with every Tick's deltaTime and is zeroed only by FocusOn; CanChangeTarget and
    /// CanChangeTargetByTime compare it with TIME_NEXT_TARGET_STEP.
    /// </summary>
    private float _timeSinceLastTargetChange = 0;

    public IEntity EnemyVehicleView { get; private set; }

    #endregion

    #region Fields

    [Header("Parameters")]
    [SerializeField]
    private float _ticksPerSecond = 10;

    [Header("References")]
    [SerializeField]
    protected BehaviorTree Tree;

    [SerializeField]
    protected FieldOfView FieldOfView;

    private IAttackPerformer _attackPerformer;
    /// <summary>
    /// Last destination sent with RPCRedirectCharacter; Chase skips resending the same point while
    /// the model is still walking.
    /// </summary>
    private Vector3 _lastSendedTargetPosition = Vector3.zero;

    private float _tickDuration;
    private float _tickTimeElapsed;
    /// <summary>
    /// The controller cast to IUndergroundHidable; null when it cannot burrow, in which case
    /// IsBuried is false and the hide and appear calls do nothing.
    /// </summary>
    private IUndergroundHidable _undergroundHidable;

    #endregion

    #region MonoBehaviour

    public override string ToString()
    {
        return Controller.ToString();
    }

    /// <summary>
    /// Controller is assigned first because Model, and through it the sight range, come from it.
    /// The field of view becomes a full 360 degree circle of radius SightRange. The attack
    /// performer is looked up on this object or its parents. The enemy faction's main vehicle view
    /// is cached for the tree, and the target and fleeing state are cleared.
    /// </summary>
    public void Initialize(CharacterGameplayController controller, ZombiesWarCharacterStaticModel template)
    {
        Controller = controller;
        SelfView = controller.View;
        _undergroundHidable = controller as IUndergroundHidable;

        FieldOfView.Radius = Model.SightRange;
        FieldOfView.Angle = 360;
        FieldOfView.Initialize();

        _attackPerformer = GetComponentInParent<IAttackPerformer>();

        _tickDuration = 1.0f / _ticksPerSecond;
        _tickTimeElapsed = 0;

        var enemyFaction = BattleController.Factions.FindEnemyFactionOf(Controller.Model.Faction.Id);
        EnemyVehicleView = enemyFaction.MainVehicle.View;

        // Target control
        CurrentTarget = null;
        CurrentTargetView = null;

        IsFleeing = false;
    }

    /// <summary>
    /// The field of view and the attack performer advance on every call; the tree runs only once
    /// the accumulated deltaTime reaches _tickDuration. The accumulator is reset to zero rather
    /// than reduced by the duration, so overshoot is dropped: with a 0.1 duration and 0.06 second
    /// frames, tree ticks land at 0.12, 0.24 and so on.
    /// </summary>
    public void Tick(double networkTime, float deltaTime)
    {
        FieldOfView.Tick(networkTime, deltaTime);
        _attackPerformer.Tick(networkTime, deltaTime);

        _tickTimeElapsed += deltaTime;
        _timeSinceLastTargetChange += deltaTime;

        if (_tickTimeElapsed >= _tickDuration) {
            BehaviorManager.instance.Tick(Tree);
            _tickTimeElapsed = 0;
        }
    }

    #endregion

    #region Attack

    /// <summary>
    /// Refocusing on the same target returns early, so the change timer keeps running. A new target
    /// zeroes the timer, which holds off the timed switch in CanChangeTarget for
    /// TIME_NEXT_TARGET_STEP.
    /// </summary>
    public void FocusOn(CharacterGameplayController target)
    {
        if (target == CurrentTarget) {
            return;
        }

        CurrentTarget = target;
        CurrentTargetView = target.View;
        _timeSinceLastTargetChange = 0;
    }

    /// <summary>
    /// Leaves _timeSinceLastTargetChange running.
    /// </summary>
    public void CleanFocus()
    {
        CurrentTarget = null;
        CurrentTargetView = null;
    }

    /// <summary>
    /// Resolves the entity to its controller by GUID through the battle's character registry.
    /// </summary>
    public void Attack(IEntity target)
    {
        var targetController = BattleController.Characters.FindCharacterController(target.GUID);
        Attack(targetController);
    }

    /// <summary>
    /// Locally this only stops movement and records the attack time; the hit itself reaches every
    /// client, this one included, through RPCCharacterAttack stamped with NextSafeTime. CanAttack
    /// is checked against that same future time, so the cooldown matches the timestamp the RPC
    /// carries.
    /// </summary>
    public void Attack(CharacterGameplayController target)
    {
        var now = BattleController.Network.NextSafeTime;
        if (!Model.CanAttack(now)) {
            return;
        }

        Controller.Stop();
        Model.SetLastAttackTime(now);

        // This HP estimate is sent with the RPC. It is taken from the target passed in.
        var remainingHp = target.Model.Hp - Model.Damage;
        BattleController.Network.photonView.RPC("RPCCharacterAttack", PhotonTargets.All, Model.Id, target.Model.Id, remainingHp, now);
    }

    public void Attack()
    {
        Attack(CurrentTarget);
    }

    public void StopAttack()
    {
        var now = BattleController.Network.NextSafeTime;
        BattleController.Network.photonView.RPC("RPCCharacterStopAttack", PhotonTargets.All, Model.Id, now);
    }

    /// <summary>
    /// Rejects a target of the same faction id; this compares ids directly instead of asking
    /// Factions.AreFriends as FindNewTarget and CanChangeTarget do.
    /// </summary>
    public bool IsCurrentTargetValid() {
        if(!CharactersController.IsValid(CurrentTarget)) {
            return false;
        }

        if (CurrentTarget.Model.Faction.Id == Model.Faction.Id) {
            return false;
        }

        return true;
    }
    #endregion

    #region Chase

    /// <summary>
    /// Network.Time of the last Chase call that passed the throttle.
    /// </summary>
    private double _lastChaseCalculation;

    public void ChaseCurrent()
    {
        ChaseTarget(CurrentTarget);
    }

    public void ChaseTarget(CharacterGameplayController target)
    {
        Chase(target.transform.position);
    }

    public void ChaseEnemyVehicle()
    {
        var enemyFaction = BattleController.Factions.FindEnemyFactionOf(Model.Faction.Id);
        Chase(enemyFaction.MainVehicle.transform.position);
    }

    /// <summary>
    /// Takes only FinalTarget's x and keeps the current y and z, so the character heads along the x
    /// axis.
    /// </summary>
    public void ChaseRivalDirection()
    {
        var newTargetToChase = new Vector3(Model.FinalTarget.x, transform.position.y, transform.position.z);
        Chase(newTargetToChase);
    }

    /// <summary>
    /// Throttled by TIME_STEP on Network.Time; a call inside the window is dropped even if the
    /// destination changed. Once past the throttle, the time switches to NextSafeTime, and the
    /// start point is the model's predicted position at that moment, so every client starts the new
    /// path from the same point. A repeat of the last destination is skipped only while walking, so
    /// a stopped character is sent on its way again.
    /// </summary>
    public void Chase(Vector3 targetToChase)
    {
        var now = BattleController.Network.Time;
        if (now - _lastChaseCalculation <= TIME_STEP) {
            return; 
        }

        _lastChaseCalculation = now;
        now = BattleController.Network.NextSafeTime;

        var position = Model.GetPositionAt(now, transform.position);

        if (_lastSendedTargetPosition == targetToChase && Model.Walking) {
            return;
        }

        BattleController.Network.photonView.RPC("RPCRedirectCharacter", PhotonTargets.All, 
                            Model.Id, position, targetToChase, now);

        _lastSendedTargetPosition = targetToChase;     
        
    }

    #endregion

    #region BT Logical Calls

    private double lastTargetCalculation = -1;
    private double _lastCharacterSearch;

    /// <summary>
    /// Returns the current target's view while it is in attack range. Otherwise it rescans when the
    /// target is invalid, or when more than TIME_NEXT_TARGET_STEP seconds of Time.time have passed
    /// since the last scan; the starting value of -1 lets the first check pass. Between scans an
    /// out-of-range but valid target yields null.
    /// </summary>
    public IEntity CalculateNewTarget() {
        if (IsCurrentTargetOnAttackRange()) {
            return CurrentTargetView;
        }

        var currentTimeSecond = Time.time;
        if (IsCurrentTargetNullOrDead() || currentTimeSecond - lastTargetCalculation > TIME_NEXT_TARGET_STEP) {
            lastTargetCalculation = Time.time;
            return UpdateCurrentEnemyOnRange();
        }

        return null;
    }

    /// <summary>
    /// Starts from the current target, so it is kept unless a strictly closer candidate appears; on
    /// a tie the earlier one wins. Candidates from the field of view are skipped when null,
    /// invalid, friendly or buried. The starting target is checked only for validity, not for
    /// faction or burial. Distances are measured between transforms.
    /// </summary>
    public CharacterGameplayController FindNewTarget() {
        var controllers = FieldOfView.Entities;
        var nearestTarget = CurrentTarget;

        foreach (var controller in controllers) {
            if (controller == null)
                continue;

            var newTarget = controller;
            if (!CharactersController.IsValid(newTarget))
                continue;

            if (BattleController.Factions.AreFriends(newTarget.Model.Faction, Model.Faction))
                continue;

            if (controller is IUndergroundHidable undergroundHidable && undergroundHidable.IsBuried)
                continue;

            if (!CharactersController.IsValid(nearestTarget)) {
                nearestTarget = newTarget;
            } else {
                var currentDistance = Vector3.Distance(transform.position, nearestTarget.transform.position);
                var newDistance = Vector3.Distance(transform.position, newTarget.transform.position);
                if (newDistance < currentDistance) {
                    nearestTarget = newTarget;
                }
            }
        }

        return nearestTarget;
    }

    /// Returns the boolean cause if we can or not change our current target
    /// Cannot attack current target could be (among other things) because out of range, dead or invalid
    public bool CanChangeTarget() {
        // A friendly current target allows a change at once. An enemy target allows one only when
        // it is out of attack range and TIME_NEXT_TARGET_STEP has built up since the last FocusOn.
        if (IsCurrentTargetNullOrDead()) {
            return true;
        } else if (BattleController.Factions.AreFriends(CurrentTarget.Model.Faction, Model.Faction)) {
            return true;
        } else if (!IsCurrentTargetOnAttackRange() && _timeSinceLastTargetChange >= TIME_NEXT_TARGET_STEP) {
            return true;
        }

        return false;
    }

    public bool CanChangeTargetByTime()
    {
        if (_timeSinceLastTargetChange < TIME_NEXT_TARGET_STEP) {
            return false;
        }

        return true;
    }

    public bool IsOnVisionRange(IEntity target)
    {
        if (target == null) {
            return false;
        }

        var targetController = BattleController.Characters.FindCharacterController(target.GUID);
        return IsOnVisionRange(targetController);
    }

    /// <summary>
    /// Measured between the view bodies against SightRange, with no collider allowance; an
    /// invisible target always counts as out of range.
    /// </summary>
    public bool IsOnVisionRange(CharacterGameplayController target)
    {
        if (!CharactersController.IsValid(target)) {
            return false;
        }

        if (!target.View.IsVisible) {
            return false;
        }

        var distance = Vector3.Distance(target.View.Body.position, Controller.View.Body.position);

        if (distance > Model.SightRange) {
            return false;
        }

        return true;
    }

    #endregion

    #region BT Logical Calls-Utility

    public bool IsOnAttackRange(IEntity target)
    {
        if (target == null) {
            return false;
        }

        var targetController = BattleController.Characters.FindCharacterController(target.GUID);
        return IsOnAttackRange(targetController);
    }

    /// <summary>
    /// Adds half of each collider width to AttackRange, so bodies count as in range when their
    /// edges are close. Example: range 1.5 with widths 1 and 2 gives a limit of 1.5 + 0.5 + 1 = 3.
    /// </summary>
    public bool IsOnAttackRange(CharacterGameplayController target)
    {
        if (!CharactersController.IsValid(target)) {
            return false;
        }

        if (!target.View.IsVisible) {
            return false;
        }

        var distance = Vector3.Distance(target.View.Body.position, Controller.View.Body.position);
        var myCollisionLeway = (Model.ColliderWidth * .5f);
        var enemyCollisionLeway = (target.Model.ColliderWidth * .5f);

        if (distance > Model.AttackRange + myCollisionLeway + enemyCollisionLeway) {
            return false;
        }

        return true;
    }

    public bool IsCurrentTargetOnAttackRange()
    {
        return IsOnAttackRange(CurrentTarget);
    }

    public bool IsCurrentTargetOnVisionRange()
    {
        return IsOnVisionRange(CurrentTarget);
    }

    /// <summary>
    /// A dead self drops its focus. When no valid candidate is found, the old focus is left as it
    /// is and null is returned.
    /// </summary>
    protected IEntity UpdateCurrentEnemyOnRange()
    {
        if (Model.IsDead) {
            CleanFocus();
            return null;
        }

        var newTarget = FindNewTarget();
        if (!CharactersController.IsValid(newTarget)) {
            return null;
        }
        
        FocusOn(newTarget);
        return CurrentTargetView;
    }

    /// <summary>
    /// Enables or disables the tree component; CharacterGameplayController calls these around
    /// deploy, stun, pause and rolls.
    /// </summary>
    internal void StartThinking()
    {
        Tree.enabled = true;
    }

    internal void StopThinking()
    {
        Tree.enabled = false;
    }

    #endregion

    #region Utilities

    public float GetAttackInterval()
    {
        return Model.AttackInterval;
    }

    internal bool IsCurrentTargetNullOrDead()
    {
        if (CharactersController.IsValid(CurrentTarget)) {
            return false;
        }

        return true;
    }

    #endregion

    #region IDisposable

    /// <summary>
    /// FieldOfView is a serialized reference and is null-checked. Clearing focus and disabling the
    /// tree stop a disposed character from choosing targets.
    /// </summary>
    public void Dispose()
    {
        if (FieldOfView != null) {
            FieldOfView.Dispose();
        }

        CleanFocus();
        StopThinking();
    }

    #endregion

    #region Animation Queries

    public bool HasFinishedAnimationState(string checkName) {
        return Controller.View.CheckCurrentAnimatorState(checkName);
    }
    #endregion
    
    #region Character

    /// <summary>
    /// Resurrection is not applied locally; it is requested for all clients over RPC at
    /// NextSafeTime.
    /// </summary>
    public void Resurrect()
    {
        var characterId = Model.Id;
        var skillId = Model.Id;
        var now = BattleController.Network.NextSafeTime;
        BattleController.Network.photonView.RPC("RPCResurrectCharacter", PhotonTargets.All, characterId, skillId, now);
    }
    #endregion

    #region IUndergroundHidable implementattion

    /// <summary>
    /// Delegates to the controller, and is false when the controller cannot burrow.
    /// </summary>
    public bool IsBuried
    {
        get 
        {
            if (_undergroundHidable == null) {
                return false;
            }

            return _undergroundHidable.IsBuried;
        }
    }

    /// <summary>
    /// Does nothing for a controller that cannot burrow; otherwise the change goes to all clients
    /// by RPC, keyed by the model id.
    /// </summary>
    public void AppearFromUnderground()
    {
        if (_undergroundHidable == null) {
            return;
        }

        var guid = Model.Id;
        var now = BattleController.Network.NextSafeTime;
        BattleController.Network.photonView.RPC("RPCAppearFromUnderground", PhotonTargets.All, guid, now);
    }

    public void HideUnderground()
    {
        if (_undergroundHidable == null) {
            return;
        }

        var guid = Model.Id;
        var now = BattleController.Network.NextSafeTime;
        BattleController.Network.photonView.RPC("RPCHideUnderground", PhotonTargets.All, guid, now);
    }

    #endregion
}
