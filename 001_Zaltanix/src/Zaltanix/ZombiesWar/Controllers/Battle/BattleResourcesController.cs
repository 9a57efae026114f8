/*
 * Tracks the battle's water supply. After StartProduction, each Tick adds Production × deltaTime
 * through the same clamped Add path that card rewards use, doubled while the phases controller
 * reports a double-resources phase; SpendWater removes water through Spend. Add and Spend keep
 * CurrentAmount within 0..MaxAmount and update the normalized precise slider at once. They start
 * the OnWaterChanged animation only when the whole-unit amount changes. Every water addition is
 * also passed, unclamped, to the battle's bot, and Initialize reads the injected config, so
 * injection must come first.
 */
using System;
using UnityEngine;
using TMPro;
using Zenject;
using UnityEngine.UI;
using DG.Tweening;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Utils.Behaviours;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    public class BattleResourcesController : MonoBehaviour, global::Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, global::Zaltanix.ZombiesWar.Utils.Behaviours.ITickable, Zenject.IInitializable
    {
        /// <summary>
        /// One resource's widgets and numbers. PreciseAmountSlider and HighlightSlider take
        /// fractions of MaxAmount, while Refresh gives RoundedAmountSlider a 0..MaxAmount range in
        /// whole units.
        /// </summary>
        [Serializable]
        public class Resource
        {
            public TextMeshProUGUI AmountLabel;
            public Slider PreciseAmountSlider;
            public Slider RoundedAmountSlider;
            public Slider HighlightSlider;

            public float CurrentAmount;
            /// <summary>
            /// Running total of everything added, starting from the initial amount;
            /// HasWaterSafeCheck builds on it.
            /// </summary>
            public float TotalAmountProduced;
            public int MaxAmount;
            public float Production;

            public string SoundOnAdd;
            public string SoundOnSubstract;

            /// <summary>
            /// Whole units shown to the player: 3.8 gives 3, so the label and rounded slider only
            /// move when a full unit is crossed.
            /// </summary>
            public int RoundedAmount => Mathf.FloorToInt(CurrentAmount);
        }

        #region Fields
        [Header("Parameters")]
        public Resource Water;

        [Header("References")]
        [SerializeField]
        private PhasesController _phasesController;

        private BattleData _battleConfig;
        private AudioSystem _audioSystem;
        private BattleController _battleController;

        private int _previousWaterAmount = 0;
        /// <summary>
        /// Latest slider and label animation, kept so the next change can finish it first.
        /// </summary>
        private Sequence lastSequence = null;
        #endregion Fields

        #region Properties
        public bool IsProducing { get; private set; }
        public bool IsInitialized { get; private set; }
        #endregion Properties

        #region Lifecycle
        [Inject]
        private void InjectDependencies(BattleData battleConfig, BattleController battleController, AudioSystem audioSystem)
        {
            _battleConfig = battleConfig;
            _audioSystem = audioSystem;
            _battleController = battleController;
        }

        /// <summary>
        /// Runs once, and later calls return early; it loads amount, capacity and rate from
        /// BattleData and then resyncs the widgets without animation.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized) return;

            Water.CurrentAmount = _battleConfig.WaterInitialAmount;
            Water.TotalAmountProduced = _battleConfig.WaterInitialAmount;
            Water.MaxAmount = _battleConfig.WaterCapacity;
            Water.Production = _battleConfig.WaterProductionRate;
            Refresh(Water);

            ClearWaterHighlight();

            IsInitialized = true;
        }

        public void StartProduction()
        {
            IsProducing = true;
        }

        public void StopProduction()
        {
            IsProducing = false;
        }

        /// <summary>
        /// Only deltaTime is used, and nothing is produced until StartProduction. Example:
        /// Production 0.5, double phase (factor 2), deltaTime 0.1 gives 0.1 water this tick.
        /// </summary>
        public void Tick(double time, float deltaTime)
        {
            if (!IsProducing) return;

            float factor = _phasesController.IsDoubleResourcesPhase ? 2f : 1f;
            Produce(Water, deltaTime, factor, OnWaterChanged);
        }
        #endregion Lifecycle

        #region Methods
        /// <summary>
        /// Returns the amount requested for the step, which can exceed what Add actually stores at
        /// capacity.
        /// </summary>
        public float Produce(Resource resource, float deltaTime, float productionFactor,
            Action<Resource> onUnitAdded = null)
        {
            float productionRate = resource.Production * productionFactor;
            float amountProduced = productionRate * deltaTime;

            Add(resource, amountProduced, onUnitAdded);

            return amountProduced;
        }

        public void AddWater(float amount)
        {
            // A card's reward is in the replay's water balance, which HasWaterSafeCheck adds to the water produced.
            float produced = Water.TotalAmountProduced;
            Add(Water, amount, OnWaterChanged);
            Water.TotalAmountProduced = produced;
        }

        public void SpendWater(float amount)
        {
            Spend(Water, amount, OnWaterChanged);
        }

        /// <summary>
        /// Stores only what fits under MaxAmount: with MaxAmount 10, CurrentAmount 9.6 and 0.7
        /// offered, 0.4 is stored, the rounded amount goes from 9 to 10 and onUnitAdded fires. When
        /// already full nothing is stored and no callback runs.
        /// </summary>
        private void Add(Resource resource, float originalAmount, Action<Resource> onUnitAdded)
        {
            float spaceLeft = resource.MaxAmount - resource.CurrentAmount;
            float amountToAdd = Mathf.Min(spaceLeft, originalAmount);
            if (amountToAdd > 0)
            {
                int previousAmount = resource.RoundedAmount;
                resource.CurrentAmount += amountToAdd;
                resource.TotalAmountProduced += amountToAdd;
                int newAmount = resource.RoundedAmount;

                resource.PreciseAmountSlider.value = resource.CurrentAmount/resource.MaxAmount;
                if (previousAmount != newAmount)
                {
                    onUnitAdded?.Invoke(resource);
                }
            }

            // The bot gets originalAmount, not the clamped amount, and is called even when nothing
            // fit.
            if(resource == Water)
            {
                _battleController.Bot.AddWater(originalAmount);
            }
        }

        /// <summary>
        /// Takes at most what is held, so spending 5 with 3.2 held leaves 0; TotalAmountProduced is
        /// not reduced.
        /// </summary>
        private void Spend(Resource resource, float amount, Action<Resource> onUnitRemoved)
        {
            amount = Mathf.Min(amount, resource.CurrentAmount);

            if (amount > 0)
            {
                int previousAmount = resource.RoundedAmount;
                resource.CurrentAmount -= amount;
                int newAmount = Mathf.FloorToInt(resource.CurrentAmount);

                resource.PreciseAmountSlider.value = resource.CurrentAmount/resource.MaxAmount;
                if (previousAmount != newAmount)
                {
                    onUnitRemoved?.Invoke(resource);
                }
            }
        }

        public void Refresh(Resource resource)
        {
            resource.RoundedAmountSlider.minValue = 0;
            resource.RoundedAmountSlider.maxValue = resource.MaxAmount;
            resource.RoundedAmountSlider.value = resource.RoundedAmount;

            resource.PreciseAmountSlider.value = resource.CurrentAmount/resource.MaxAmount;
            resource.AmountLabel.text = Mathf.FloorToInt(resource.CurrentAmount).ToString();
        }

        public bool HasWater(int amount)
        {
            return Has(Water, amount);
        }

        /// <summary>
        /// HasWater reads CurrentAmount, but this check uses TotalAmountProduced plus the replay's
        /// water change so far: 12 produced and a balance of -5 gives 7 available.
        /// </summary>
        public bool HasWaterSafeCheck(int amount)
        {
            int balance = _battleController.Replay.CalculateWaterChangeUntilNow();
            float totalResourcesExpectedInCurrentTime = Water.TotalAmountProduced + balance;
            Debug.Log($"#Resources#Total Produced: {Water.TotalAmountProduced} Current Balance: {balance} Available: {totalResourcesExpectedInCurrentTime}");
            return totalResourcesExpectedInCurrentTime >= amount;
        }

        public bool Has(Resource resource, int amount)
        {
            return resource.CurrentAmount >= amount;
        }

        /// <summary>
        /// Shows the amount as a share of capacity, e.g. 3 of 10 gives 0.3.
        /// </summary>
        public void HighlightWater(int amount)
        {
            float value = amount/(float) Water.MaxAmount;
            Water.HighlightSlider.value = value;
        }

        public void ClearWaterHighlight()
        {
            Water.HighlightSlider.value = 0;
        }

        /// <summary>
        /// Seconds needed at the given rate: from 2 to 5 at 0.5 per second gives 6. A zero rate
        /// gives float infinity, or NaN when the amounts are equal.
        /// </summary>
        public static float CalculateTimeToReachAmount(float currentAmount, float targetAmount, float production)
        {
            float amount = targetAmount - currentAmount;

            return CalculateTimeToGenerateResource(amount, production);
        }

        public static float CalculateTimeToGenerateResource(float amount, float productionRate)
        {
            return amount / productionRate;
        }

        /// <summary>
        /// Finishes any running animation so two tweens never drive the rounded slider at once.
        /// Then it tweens the slider to the new whole amount over 0.15 s, writes the label and
        /// shakes its scale.
        /// </summary>
        private void OnWaterChanged(Resource water)
        {
            if(lastSequence != null && !lastSequence.IsComplete())
            {
                lastSequence.Complete();
            }
            lastSequence = DOTween.Sequence();
            lastSequence.Append(water.RoundedAmountSlider.DOValue(water.RoundedAmount, 0.15f).SetEase(Ease.OutBack));
            lastSequence.AppendCallback(() => { water.AmountLabel.text = $"{water.RoundedAmount}"; });
            lastSequence.Append(water.AmountLabel.transform.DOShakeScale(0.5f, 1f, 10, 90, true));
            lastSequence.Play();
        }
        #endregion Methods
    }
}
