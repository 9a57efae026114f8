/*
 * Spawns waves of one character type around its transform for a faction. A BehaviorTree on the
 * same object decides when waves happen, and Tick steps it through BehaviorManager. Each
 * Spawn(faction) call picks a random count and uses a DOTween sequence to send one spawn RPC per
 * character, spread over about two seconds. Each character gets a random level and position and is
 * aimed at the enemy faction's main vehicle. Zenject injects the dependencies, and Start must
 * cache the tree before Pause, Resume or Tick are used.
 */
using BehaviorDesigner.Runtime;
using zaltanix.core.model.character;
using zaltanix.corebase;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using DG.Tweening;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Zaltanix.ZombiesWar.Gameplay.Spawn
{
    [RequireComponent(typeof(BehaviorTree))]
    public class SpawnArea : MonoBehaviour, Utils.Behaviours.ITickable
    {
        public string CharacterType;
        public IntRange LevelRange;
        public IntRange AmountRange;
        public FloatRange Cooldown;
        public FloatRange Radius;
        /// <summary>
        /// TotalWaves reads and writes this; WavesCount separately counts Spawn calls.
        /// </summary>
        public int Waves = 0;

        private IGameStaticModel _gameStaticModel;
        private BehaviorTree _ai;
        
        public float MinCooldown => Cooldown.Min;
        public float MaxCooldown => Cooldown.Max;
        public int TotalWaves
        {
            get => Waves;
            set => Waves = value;
        }
        public int WavesCount
        {
            get;
            private set;
        }
        public SpawnArea Self => this;
        
        public BattleController BattleController
        {
            get;
            private set;
        }

        [Inject]
        public void InjectDependencies(BattleController battleController, IGameStaticModel gameStaticModel)
        {
            BattleController = battleController;
            _gameStaticModel = gameStaticModel;
        }
        
        public void Start()
        {
            _ai = GetComponent<BehaviorTree>();
        }

        public void Pause()
        {
            _ai.enabled = false;
        }

        public void Resume()
        {
            _ai.enabled = true;
        }
        
        public void Spawn(int factionId)
        {
            var faction = BattleController.Factions.FindFaction(factionId);
            Spawn(faction);
        }

        public void Spawn(IFaction faction)
        {
            int amount = GenerateRandomAmount();
            // Spreads the group over about two seconds: 4 characters give 0.5 seconds between
            // spawns.
            float delay = 2f / amount;
            var sequence = DOTween.Sequence();

            for (int i = 0; i < amount; i++)
            {
                // Level and position are drawn now and captured per iteration, so each callback
                // keeps its own values. CharacterType is read only when the callback runs.
                int level = GenerateRandomLevel();
                Vector3 position = GenerateRandomPosition();
                sequence.AppendCallback(() => Spawn(CharacterType, level, faction, position));
                sequence.AppendInterval(delay);
            }

            // Counted when the wave is scheduled, before any of its characters appear.
            WavesCount++;
            sequence.Play();
        }
        
        public void Spawn(string characterType, int level, IFaction faction, Vector3 position)
        {
            var enemyFaction = BattleController.Factions.FindEnemyFactionOf(faction.Id);
            
            int guid = BattleController.Characters.GenerateGUID(faction);
            double time = BattleController.Network.NextSafeTime;
            Vector3 forward = transform.forward;
            // Target is where the enemy main vehicle's body is at the moment each character
            // spawns.
            Vector3 target = enemyFaction.MainVehicle.View.Body.position;
            
            CharacterStaticModel characterModel = _gameStaticModel.GetCharacter(characterType);
            // Clamp bounds are inclusive, so a level equal to EvolutionQuantity.Length is kept.
            level = Mathf.Clamp(level, 0, characterModel.EvolutionQuantity.Length);

            // Sent to every client through PhotonTargets.All with the id, faction, type, level,
            // placement, target and NextSafeTime.
            BattleController.Network.photonView.RPC("RPCSpawnCharacter",
                PhotonTargets.All,
                guid,
                faction.Id,
                characterType,
                level,
                position,
                forward,
                target,
                time,
                false,
                false);
        }

        private Vector3 GenerateRandomPosition()
        {
            // area is a half-width drawn between Radius.Min and Radius.Max. The point can fall
            // anywhere in a square of that half-width along forward and right, so Radius.Min does
            // not keep spawns away from the centre. Example: area 3 allows offsets from -3 to 3 on
            // each axis.
            float area = Random.Range(Radius.Min, Radius.Max);
            return transform.position 
                   + transform.forward * Random.Range(-area, area) 
                   + transform.right * Random.Range(-area, area);
        }

        private int GenerateRandomLevel()
        {
            // Integer Random.Range excludes Max, so LevelRange {1, 4} gives levels 1 to 3.
            return Random.Range(LevelRange.Min, LevelRange.Max);
        }

        private int GenerateRandomAmount()
        {
            // Max is excluded here too: AmountRange {2, 5} gives 2 to 4 characters.
            return Random.Range(AmountRange.Min, AmountRange.Max);
        }

        private float GenerateRandomCooldown()
        {
            return Random.Range(Cooldown.Min, Cooldown.Max);
        }
        
        public void Tick(double networkTime, float deltaTime)
        {
            // Steps the tree once per call through BehaviorManager.
            BehaviorManager.instance.Tick(_ai);
        }
        
        [System.Serializable]
        public struct IntRange
        {
            public int Min;
            public int Max;
        }
        
        [System.Serializable]
        public struct FloatRange
        {
            public float Min;
            public float Max;
        }
    }
}
