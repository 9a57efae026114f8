/*
 * Holds one character's runtime behavior on the client. The model holds HP, path segments, stun
 * and push data; the view renders them; and the optional AI decides what to do. Initialize applies
 * level settings, wires the view and health bar, then initializes the AI. Deploy plays the view's
 * deploy sequence before walking and, for local factions, starting the AI. Each Tick runs the AI,
 * then either the push slide or path following, then the stun countdown. Subclasses hook in
 * through the empty Pre and Pos virtual methods.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay.Attack;
using Zaltanix.ZombiesWar.Gameplay.Health;
using Zaltanix.ZombiesWar.Gameplay.Health.Events;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle;

namespace Zaltanix.ZombiesWar.Gameplay
{
    public class CharacterGameplayController :
        MonoBehaviour,
        IEquatable<CharacterGameplayController>,
        IDisposable
    {
        /// <summary>
        /// Assigned in the inspector; AI may be null, and every AI call in this class checks for
        /// that.
        /// </summary>
        public CharacterGameplayView View;
        public CharacterAIController AI;

        protected BattleController BattleController;
        protected IMessageBus MessageBus;

        public override string ToString()
        {
            if(Model == null) {
                return "null";
            }
            return $"{Model.Id} [{Model.TemplateId}]";
        }

        public CharacterGameplayController Self { get { return this; } }
        
        private CharacterGameplayModel _model;
        /// <summary>
        /// Setting a model also pushes it to View, so View must already be assigned. A non-null
        /// model renames the GameObject to its id; setting null, as Dispose does, keeps the old
        /// name.
        /// </summary>
        public CharacterGameplayModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                View.Model = value;

                if (value != null) {
                    name = value.Id.ToString();
                }
            }
        }

        #region Dependencies

        [Zenject.Inject]
        public void InjectDependencies(
            BattleController battleController,
            IMessageBus messageBus
        ) {
            BattleController = battleController;
            MessageBus = messageBus;
        }

        # endregion

        #region Initialization

        /// <summary>
        /// Model is assigned before ApplySettings, which writes velocity and HP into it.
        /// View.Initialize runs before the faction, collider and animation refreshes. The AI is
        /// initialized after the health bar is bound, and PosInitialize runs last, so subclasses
        /// see a fully wired character.
        /// </summary>
        public void Initialize(
            ZombiesWarCharacterStaticModel template,
            CharacterGameplayModel model,
            HealthBar healthbar
        ) {
            Model = model;
            ApplySettings(model.Level, template);


            View.Initialize();

            View.AttackPerformer.Owner = this;
            View.Faction = Model.Faction;
            View.RefreshFactionColor();
            View.RefreshCollider();
            View.RefreshAttackAnimationSpeed();

            SetHealthBar(healthbar);

            if (AI != null) {
                AI.Initialize(this, template);
            }

            MakeVisible();
            PosInitialize(template, model, healthbar);
        }

        protected virtual void PosInitialize(
            ZombiesWarCharacterStaticModel template, 
            CharacterGameplayModel model, 
            HealthBar healthbar
        ) {
            
        }

        #endregion

        #region Spawn / Deploy

        /// <summary>
        /// The AI stays stopped while the view's deploy animation plays. Only when the sequence
        /// reaches the appended callback does the character start walking from the spawn point, on
        /// a segment starting at that moment's Network.Time. Remote factions get no AI start here.
        /// </summary>
        public void Deploy(Vector3 position, Vector3 direction, Vector3 target)
        {
            SetPositionAndDirection(position, direction);
            StopThinking();

            var sequence = View.Deploy();
            sequence.AppendCallback(() => {
                Walk(BattleController.Network.Time, position, direction, target);

                if (!Model.Faction.IsRemote) {
                    StartThinking();
                }
            });
            sequence.Play();
        }

        #endregion

        #region IUpdateable

        /// <summary>
        /// A push takes priority over walking: while pushed, path following is skipped entirely.
        /// The stun countdown runs on every tick, even during a push.
        /// </summary>
        public void Tick(double networkTime, float deltaTime)
        {
            if (AI != null) {
                AI.Tick(networkTime, deltaTime);
            }

            if(Model.CurrentPush.IsBeingPushed) {
                TickPush(deltaTime);
            } else if (Model.Walking && !Model.IsDead && Model.Velocity > 0)  {
                CalculateActualPosition(networkTime, deltaTime);
            }

            TickStun(deltaTime);
            PosTick(networkTime, deltaTime);
        }

        protected virtual void PosTick(double time, float deltaTime)
        {
            
        }

        /// <summary>
        /// Counts down only while stunned; OnStunFinish runs on the tick at which this subtraction
        /// leaves the model no longer stunned.
        /// </summary>
        private void TickStun(float deltaTime)
        {
            if (!Model.IsStunned) {
                return;
            }

            Model.StunRemainingTime -= deltaTime;
            if (!Model.IsStunned) {
                OnStunFinish();
            }
        }

        /// <summary>
        /// The position is a linear blend from InitialPoint to FinalPoint by elapsed time over
        /// duration, written directly to the view body. Example: with a 0.5 second push, after 0.2
        /// seconds the body is 40% of the way. Vector3.Lerp clamps the fraction, so the last frame
        /// lands exactly on FinalPoint before OnPushFinish.
        /// </summary>
        private void TickPush(float deltaTime)
        {
            if (!Model.CurrentPush.IsBeingPushed) {
                return;
            }

            Model.CurrentPush.ElapsedTime += deltaTime;
            var percentage = Model.CurrentPush.ElapsedTime / Model.CurrentPush.Duration;
            var pushCurrentPosition = Vector3.Lerp(Model.CurrentPush.InitialPoint, Model.CurrentPush.FinalPoint, percentage);
            View.Body.position = pushCurrentPosition;

            if (Model.CurrentPush.ElapsedTime >= Model.CurrentPush.Duration) {
                OnPushFinish();
            }
        }

        /// <summary>
        /// Also used when a stun starts; it stops the AI along with the view.
        /// </summary>
        public void Pause()
        {
            View.Pause();
            StopThinking();
        }

        /// <summary>
        /// Restarts thinking only for local factions, as Deploy does.
        /// </summary>
        public void Resume()
        {
            View.Resume();
            if (!Model.Faction.IsRemote) {
                StartThinking();
            }
        }

        /// <summary>
        /// Moves to the next segment once network time reaches its start, invalidating the current
        /// one in the model. The transform is then steered toward the segment's end at Velocity
        /// units per second, rather than set from the segment's timed position. Rotation eases
        /// toward the travel direction with Quaternion.Lerp at a factor of 12 times deltaTime.
        /// </summary>
        private void CalculateActualPosition(double networkTime,  float deltaTime)
        {
            var currentSegment = Model.GetCurrentSegment();
            if (currentSegment == null) {
                return;
            }

            if (networkTime < currentSegment.StartTime) {
                return;
            }

            var nextSegment = Model.GetNextSegment();

            if (nextSegment != null && nextSegment.StartTime <= networkTime) {
                currentSegment = nextSegment;
                Model.InvalidateActualSegment();
            }

            var actualPosition = currentSegment.GetPositionAt(networkTime);
            var directionVectorToTarget = (currentSegment.End - transform.position);
            
            transform.position += directionVectorToTarget.normalized * deltaTime * Model.Velocity;

            var lookAt = Quaternion.LookRotation(directionVectorToTarget);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookAt, 12 * deltaTime);
        }

        public Vector3 GetPositionAt(double networkTime)
        {
            return Model.GetPositionAt(networkTime, transform.position);
        }
            
        #endregion

        #region Attack

        /// <summary>
        /// Stops movement before the view's attack performer runs, with the subclass hooks on
        /// either side.
        /// </summary>
        public void Attack(CharacterGameplayController target, float damage)
        {
            PreAttack(target, damage);

            Stop();
            View.AttackPerformer.PerformAttack(target, damage);

            PosAttack(target, damage);
        }

        protected virtual void PreAttack(CharacterGameplayController target, float damage)
        {

        }

        protected virtual void PosAttack(CharacterGameplayController target, float damage)
        {

        }

        public void StopAttack()
        {
            View.AttackPerformer.StopAttack();
        }

        #endregion

        #region Damage

        /// <summary>
        /// Returns true only when this call kills the character. A missing model or view, or a
        /// model already dead, ignores the damage. PreApplyDamage can change or cancel the amount,
        /// and resistance then scales it; a result of zero or less returns before HP, view or
        /// events change. The event and PosApplyDamage get the amount before resistance, while HP
        /// loses the resisted amount. For remote factions, HP can reach zero or below without
        /// IsDead being set here.
        /// </summary>
        public bool ApplyDamage(
            IEntity source,
            float amount,
            EDamageType type
        ) {
            if (Model == null) {
                return false;
            }

            if (View == null) {
                return false;
            }

            if (Model.IsDead) {
                return false;
            }

            amount = PreApplyDamage(source, amount, type);
            var damageTaken = CalculateFinalDamage(amount, type);
            if (damageTaken <= 0) {
                return false;
            }

            Model.Hp -= damageTaken;
            View.ApplyDamage(source, damageTaken, type, true);

            BattleController.VisualEffects.ShowDamageNumber(this, damageTaken, type);

            MessageBus.Notify<EntityDamagedEvent>(new EntityDamagedEvent(View, source, amount, type));

            PosApplyDamage(source, amount, type);

            if (Model.Hp <= 0 && !Model.Faction.IsRemote) {
                Model.IsDead = true;
                return OnNoHealth();
            }

            return false;
        }

        protected virtual float PreApplyDamage(
            IEntity source, 
            float amount, 
            EDamageType damageType
        ) {
            return amount;
        }

        protected virtual void PosApplyDamage(
            IEntity source,
            float amount,
            EDamageType damageType
        ) {
            
        }

        /// <summary>
        /// Stops attack and movement locally, then broadcasts the death through RPCCharacterDeath;
        /// the true result passes back through ApplyDamage.
        /// </summary>
        protected virtual bool OnNoHealth()
        {
            View.StopAttack();
            Stop();

            BattleController.Network.photonView
                .RPC("RPCCharacterDeath", PhotonTargets.All, Model.Id, 0, BattleController.Network.NextSafeTime);

            return true;
        }

        #endregion

        #region Stun

        /// <summary>
        /// Stuns stack: stunning an already stunned character adds to the remaining time without
        /// calling OnStunStart again. For example, 1.5 seconds left plus a 2 second stun leaves 3.5
        /// seconds.
        /// </summary>
        public virtual void Stun(IEntity source, float duration)
        {
            var wasStunned = Model.IsStunned;
            Model.StunRemainingTime += duration;
            if(!wasStunned) {
                OnStunStart();
            }
        }

        public virtual void FinishStun()
        {
            Model.StunRemainingTime = 0f;
        }

        /// <summary>
        /// Pause also stops the AI, so a stunned character makes no decisions until OnStunFinish
        /// resumes it.
        /// </summary>
        protected virtual void OnStunStart()
        {
            Stop();
            Pause();
        }

        protected virtual void OnStunFinish()
        {
            Model.StunRemainingTime = 0f;
            Resume();
        }

        #endregion

        #region Push

        /// <summary>
        /// Duration is distance over speed; for example, 3 units at 6 per second gives 0.5 seconds.
        /// OnPushStart stuns for that same duration, so the AI and view stay paused for the whole
        /// slide.
        /// </summary>
        public virtual void Push(IEntity source, Vector3 initialPosition, Vector3 direction, float distance, float speed)
        {
            Model.CurrentPush.Duration = distance / speed;
            Model.CurrentPush.ElapsedTime = 0;
            Model.CurrentPush.InitialPoint = initialPosition;
            Model.CurrentPush.FinalPoint = initialPosition + direction * distance;
            Model.CurrentPush.IsBeingPushed = true;

            OnPushStart(source);
        }

        protected virtual void OnPushStart(IEntity source)
        {
            var pushDuration = Model.CurrentPush.Duration;
            Stun(source, pushDuration);
        }

        protected virtual void OnPushFinish()
        {
            Model.CurrentPush.IsBeingPushed = false;
        }

        #endregion

        #region Resurrectable

        /// <summary>
        /// The base character cannot resurrect and always reports false.
        /// </summary>
        public virtual bool Resurrect() {
            return false;
        }

        #endregion

        #region Heal

        /// <summary>
        /// HP is clamped to the range 0 to MaxHp, so 90 of 100 healed by 25 ends at 100, but the
        /// view, the event and the heal number all get the full 25. A dead or unwired character
        /// ignores healing.
        /// </summary>
        public void ApplyHeal(IEntity source, float amount)
        {
            if(Model == null) {
                return;
            }

            if (View == null) {
                return;
            }

            if (Model.IsDead) {
                return;
            }

            Model.Hp = Mathf.Clamp(Model.Hp + amount, 0, Model.MaxHp);
            View.ApplyHeal(amount);

            MessageBus.Notify<EntityHealedEvent>(new EntityHealedEvent(View, source, amount));

            BattleController.VisualEffects.ShowHealNumber(this, amount);
        }

        protected virtual float PreHealDamage(float amount)
        {
            return amount;
        }

        protected virtual void PosHealDamage(float amount)
        {
            
        }

        #endregion

        #region Look

        public void LookAt(Vector3 point)
        {
            View.Movable.LookAt(point);
        }

        #endregion

        #region Health

        /// <summary>
        /// The bar is bound to the view before it is stored and filled from the model.
        /// </summary>
        private void SetHealthBar(IHealthBar healthBar)
        {
            healthBar.BindTo(View);
            View.HealthBar = healthBar;
            healthBar.RefreshValues(Model, false);
        }

        #endregion

        #region Artificial Itelligence

        public void StartThinking()
        {
            if(AI == null) {
                return;
            }
            AI.StartThinking();
        }

        public void StopThinking()
        {
            if (AI == null) {
                return;
            }
            AI.StopThinking();
        }

        #endregion

        #region Movement & Behaviour

        /// <summary>
        /// Clears walking and resets the model's segments, so a later Walk starts a new path.
        /// </summary>
        public void Stop()
        {
            Model.Walking = false;
            Model.ResetSegments(false);
            View.Stop();
        }

        /// <summary>
        /// Appends a segment that starts at startTime; CalculateActualPosition moves along it only
        /// once network time reaches that start.
        /// </summary>
        public void Walk(double startTime, Vector3 position, Vector3 direction, Vector3 target)
        {
            Model.Walking = true;
            Model.AddNewSegment(startTime, position, direction, target);
            View.Walking();
        }

        internal void SetPositionAndDirection(Vector3 position, Vector3 direction)
        {
            transform.rotation = Quaternion.LookRotation(direction);
            transform.position = position;
        }

        #endregion

        #region Settings / HP / Level

        /// <summary>
        /// Level is clamped to 0..max_level before indexing HP, so level 7 with a max_level of 5
        /// reads HP[5]; the HP array must hold max_level + 1 entries. HP is set to the full value
        /// for the level, not added to.
        /// </summary>
        public void ApplySettings(int level, ZombiesWarCharacterStaticModel template)
        {
            level = Mathf.Clamp(level, 0, template.max_level);

            Model.Velocity = template.MovementSpeed;
            Model.Hp = template.HP[level];

            PosApplySettings(level, template);
        }

        protected virtual void PosApplySettings(int level, ZombiesWarCharacterStaticModel template)
        {
            
        }

        #endregion

        #region Dead

        /// <summary>
        /// Setting IsDead makes later ApplyDamage and ApplyHeal calls return at once.
        /// </summary>
        internal void Die()
        {
            Model.IsDead = true;

            View.Die();
            PosDead();
        }

        protected virtual void PosDead()
        {
            
        }

        #endregion

        #region IEquatable

        /// <summary>
        /// Equality needs both base equality and equal model ids.
        /// </summary>
        public bool Equals(CharacterGameplayController other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return base.Equals(other) && Equals(_model.Id, other._model.Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((CharacterGameplayController) obj);
        }

        /// <summary>
        /// Multiplies the base hash by 397 and XORs in the model's hash; a null model contributes
        /// 0.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode() * 397 ^ (_model != null ? _model.GetHashCode() : 0);
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Resistance is a fraction of the incoming amount, so 0.25 ranged resistance turns 40 into
        /// 30. Damage types without a case here get no resistance, and a resistance of 1 or more
        /// gives 0 through Mathf.Max.
        /// </summary>
        private float CalculateFinalDamage(float amount, EDamageType type)
        {
            var resistance = 0f;
            switch (type) {
                case EDamageType.Ranged:
                    resistance = Model.Stats[EStat.RangedResistance].GetTotal();
                    break;

                case EDamageType.Melee:
                    resistance = Model.Stats[EStat.MeleeResistance].GetTotal();
                    break;

                case EDamageType.Fire:
                    resistance = Model.Stats[EStat.FireResistance].GetTotal();
                    break;
            }

            var resisted = resistance * amount;
            return Mathf.Max(0, amount - resisted);
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// PreDispose runs while the model and view are still live. The model is cleared last,
        /// which also clears View.Model through the setter.
        /// </summary>
        public void Dispose()
        {
            PreDispose();

            View.Dispose();
            if (AI != null) {
                AI.Dispose();
            }
            Model = null;
        }

        #endregion

        #region Graphical

        /// <summary>
        /// Toggles only the view's GameObject, not this controller's.
        /// </summary>
        public void MakeVisible()
        {
            View.gameObject.SetActive(true);
        }

        public void MakeInvisible()
        {
            View.gameObject.SetActive(false);
        }
        #endregion

        protected virtual void PreDispose() { }
    }
}
