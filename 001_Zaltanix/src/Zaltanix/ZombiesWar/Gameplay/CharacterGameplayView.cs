/*
 * Wraps the scene objects of one unit (its rigidbody, sphere collider, animator, renderers and
 * child components) and turns calls on it into animator triggers, collider changes and health bar
 * refreshes. Initialize must run before movement or attack are used, since it finds the attack
 * performer and the path mover among the components and starts the mover. Dispose stops the unit,
 * makes it visible again and clears the faction and the initialized flag, so the next Initialize
 * looks the components up again. Health and size values are read from Model, which must be set
 * before damage, heal, collider or attack speed refreshes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay.Attack;
using Zaltanix.ZombiesWar.Gameplay.Health;
using Zaltanix.ZombiesWar.Gameplay.Movement;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombieWar.Model.Characters;

namespace Zaltanix.ZombiesWar.Gameplay
{
    /// <summary>
    /// The visible side of a unit (characters, turrets, vehicles, houses): body, collider,
    /// animator, movement, attack performer and health bar. The controller drives it.
    /// </summary>
    public class CharacterGameplayView : MonoBehaviour, ICharacter
    {
        [Header("References")]
        [SerializeField] protected Animator animator;
        [SerializeField] private Rigidbody _body;
        [SerializeField] private SphereCollider _collider;
        [SerializeField] private Renderer[] _factionColorRenderers;

        [Header("Deploy")]
        [SerializeField] protected string[] _spawnSounds;
        [SerializeField] protected float DeployDuration;

        [Header("Animator")]
        [SerializeField] private string _attackSpeedParameter = "AttackSpeed";

        protected BattleController BattleController;
        protected AudioSystem AudioSystem;

        private bool _isVisible = true;

        public CharacterGameplayModel Model { get; set; }

        /// <summary>
        /// Reads and writes Model.Id, so Model must be set first.
        /// </summary>
        public int GUID
        {
            get { return Model.Id; }
            set { Model.Id = value; }
        }

        public IFaction Faction { get; set; }

        public Rigidbody Body => _body;

        public Collider Collider => _collider;

        public Animator Animator => animator;

        public IAttackPerformer AttackPerformer { get; private set; }

        public IMovable Movable { get; private set; }

        public IPathMovable PathMovable { get; private set; }

        public IEntity FinalObjective { get; set; }

        public IHealthBar HealthBar { get; set; }

        public bool IsInitialized { get; private set; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                // Passing true also reaches renderers under inactive children, so parts activated
                // later keep the same visibility.
                foreach (var visual in GetComponentsInChildren<Renderer>(true))
                {
                    visual.enabled = value;
                }
            }
        }

        [Inject]
        public void InjectDependencies(BattleController battleController, AudioSystem audioSystem)
        {
            BattleController = battleController;
            AudioSystem = audioSystem;
        }

        public void Initialize()
        {
            // A second call does nothing until Dispose clears the flag.
            if (IsInitialized) return;

            AttackPerformer = GetComponentInChildren<IAttackPerformer>();
            PathMovable = GetComponent<IPathMovable>();
            // Movable and PathMovable are the same component; a unit without an IPathMovable has
            // neither, and Stop skips the movement step for it.
            Movable = PathMovable;
            if (Movable != null) Movable.Initialize();

            IsInitialized = true;
        }

        #region IEventListener

        public IMessageBus MessageBus { get; private set; }

        [Inject]
        public void InjectDependencies(IMessageBus messageBus)
        {
            MessageBus = messageBus;
        }

        public bool IsSubscribed { get; private set; }

        public void Subscribe()
        {
            // Only flips the flag; no handler is registered on MessageBus here.
            IsSubscribed = true;
        }

        public void UnSubscribe()
        {
            IsSubscribed = false;
        }

        #endregion

        public void RefreshFactionColor()
        {
            if (_factionColorRenderers == null) return;

            foreach (var factionRenderer in _factionColorRenderers)
            {
                // Renderer.material gives each renderer its own material instance, so the color
                // change does not reach other units sharing the material; Faction must be set
                // before this runs.
                factionRenderer.material.color = Faction.Color;
            }
        }

        /// <summary>
        /// The model's collider size, which ranges and the areas measure edge to edge, comes from
        /// the body's collider.
        /// </summary>
        public void RefreshCollider()
        {
            // Re-enables the collider that Die turns off. Size is the diameter: a radius of 0.5
            // gives a width and height of 1.
            _collider.enabled = true;
            Model.ColliderWidth = _collider.radius * 2f;
            Model.ColliderHeight = _collider.radius * 2f;
        }

        public void RefreshAttackAnimationSpeed()
        {
            if (animator == null) return;

            // The animation speed is the reciprocal of the interval, so an interval of 0.5 plays
            // the attack at speed 2 and the animation keeps pace with the attacks; the interval
            // must be above zero.
            animator.SetFloat(_attackSpeedParameter, 1f / Model.AttackInterval);
        }

        public virtual Sequence Deploy()
        {
            var sequence = DOTween.Sequence();
            sequence.AppendCallback(() =>
            {
                if (animator != null) animator.SetTrigger("Deploy");
                // Random.Range with integers excludes the upper bound, so any of the sounds can be
                // picked and the index stays in range.
                if (_spawnSounds != null && _spawnSounds.Length > 0) AudioSystem.Play(_spawnSounds[UnityEngine.Random.Range(0, _spawnSounds.Length)]);
            });
            // The sequence lasts DeployDuration after the trigger, so a caller that waits on it
            // waits out the deploy time.
            sequence.AppendInterval(DeployDuration);
            return sequence;
        }

        public void Pause()
        {
            // Speed 0 freezes the animation in place; Resume sets speed 1, not whatever speed was
            // set before.
            if (animator != null) animator.speed = 0f;
        }

        public void Resume()
        {
            if (animator != null) animator.speed = 1f;
        }

        public void Stop()
        {
            // Movement halts before Walking is cleared, so the walk animation ends together with
            // the motion.
            if (Movable != null) Movable.Stop();
            if (animator != null) animator.SetBool("Walking", false);
        }

        public void Walking()
        {
            if (animator != null) animator.SetBool("Walking", true);
        }

        public void Attack(CharacterGameplayController target)
        {
            // Turns to face the target's body before the trigger, so the attack animation plays
            // toward it.
            transform.LookAt(target.View.Body.position);
            if (animator != null) animator.SetTrigger("Attack");
        }

        public void StopAttack()
        {
            if (animator != null) animator.SetTrigger("StopAttack");
        }

        public void ApplyDamage(IEntity source, float amount, EDamageType type, bool showFeedback)
        {
            // The source and amount are not used here; the bar reads the current values from
            // Model, so the model must already hold the damage.
            HealthBar.RefreshValues(Model, showFeedback);
            if (showFeedback) OnDamaged();
        }

        public void ApplyHeal(float amount)
        {
            HealthBar.RefreshValues(Model, true);
        }

        public void Die()
        {
            // With the collider off, the dead unit drops out of physics contacts and queries until
            // Resurrect or RefreshCollider enables it again.
            _collider.enabled = false;
            HealthBar.Hide();
            if (animator != null) animator.SetTrigger("Die");
            OnDeath();
        }

        public void Resurrect(Action onFinished)
        {
            _collider.enabled = true;
            HealthBar.RefreshValues(Model, false);
            // onFinished is handed to the ResurrectionAnimationBinder found among the children,
            // which must exist.
            GetComponentInChildren<ResurrectionAnimationBinder>().Resurrect(onFinished);
        }

        public bool CheckCurrentAnimatorState(string stateName)
        {
            // Checks only animator layer 0; without an animator the answer is false.
            return animator != null && animator.GetCurrentAnimatorStateInfo(0).IsName(stateName);
        }

        protected virtual void OnDamaged()
        {
        }

        protected virtual void OnDeath()
        {
        }

        public void Dispose()
        {
            Stop();
            // Turns the renderers back on, so a view hidden before Dispose is visible again.
            IsVisible = true;
            Faction = null;
            IsInitialized = false;
        }
    }
}
