/*
 * Owns every character spawned in a battle, keyed by integer id, and drives them each frame. Spawn
 * looks up the static template, takes a character and a health bar from pools, builds the gameplay
 * model and registers the controller, and Tick then advances every registered controller.
 * KillCharacter only queues an id. The next Tick or Dispose removes that id from the dictionary,
 * and two seconds later a tween returns the character and its health bar to their pools.
 * Initialize has to run before KillCharacter, because it creates the removal queue. The find and
 * query methods all read the same dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Data;
using Zaltanix.ZombieWar.Model.Characters;
using zaltanix.corebase;
using DG.Tweening;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Zaltanix.ZombiesWar.Controllers
{
    public class CharactersController : MonoBehaviour, IEventListener, IEnumerable<CharacterGameplayController>, Utils.Behaviours.IInitializable, IDisposable, IEventNotifier, Zenject.IInitializable
    {
        #region REFERENCES

        /// <summary>
        /// Pool keyed by character type string. Spawn takes from it, and both KillCharacter and a
        /// failed Spawn free back into it.
        /// </summary>
        [Header("References")] [SerializeField]
        private PoolByType _charactersPool;
        [SerializeField] private ObjectPool _healthBarPool;
        [SerializeField] private ObjectPool _deployFxPool;

        /// <summary>
        /// Key: character id;
        /// Value: its CharacterGameplayController.
        /// </summary>
        public Dictionary<int, CharacterGameplayController> _spawnedCharacters = new Dictionary<int, CharacterGameplayController>();

        #endregion

        #region CONTROLLERS

        [Header("Controllers")]
        [SerializeField] private FactionsController _factionsController;
        [SerializeField] protected BattleController _battleController;

        #endregion

        #region LOGIC VARIABLES

        [Header("Sound")] [SerializeField] private string _onCharacterDeploySound;

        private IGameStaticModel _gameStaticModel;
        private IGameDynamicModel _gameDynamicModel;
        /// <summary>
        /// Ids waiting to leave _spawnedCharacters. KillCharacter fills it and
        /// RemoveKilledCharacters drains it, so the dictionary is never changed while a foreach
        /// over it is running.
        /// </summary>
        private List<int> _charactersToRemove;

        #endregion

        #region INITIALIZATION

        #region INSTALLER

        /// <summary>
        /// Zenject method injection. The dynamic model bound with the id localplayer is the one
        /// FindInstance reads.
        /// </summary>
        [Inject]
        public void InjectDependencies(IGameStaticModel gameStaticModel, [Inject(Id = "localplayer")] IGameDynamicModel gameDynamicModel)
        {
            _gameStaticModel = gameStaticModel;
            _gameDynamicModel = gameDynamicModel;
        }

        #endregion

        #region INTERFACES

        #region IInitializable

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// The IsInitialized guard stops repeated calls from reinitializing the pools or replacing
        /// the removal queue.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized) return;

            _charactersPool.Initialize();
            _healthBarPool.Initialize();

            _charactersToRemove = new List<int>(12);

            Subscribe();

            IsInitialized = true;
        }

        #endregion

        #region IEventListener

        public IMessageBus MessageBus { get; private set; }

        /// <summary>
        /// A second injection method. Zenject calls each method marked Inject, and this one
        /// supplies the message bus.
        /// </summary>
        [Inject]
        public void InjectDependencies(IMessageBus messageBus)
        {
            MessageBus = messageBus;
        }

        public bool IsSubscribed { get; private set; }

        public void Subscribe()
        {

        }

        public void UnSubscribe()
        {

        }

        #endregion

        #endregion

        #endregion

        #region STATIC METHODS

        /// <summary>
        /// Checks character null, model null or is dead.
        /// </summary>
        public static bool IsValid(CharacterGameplayController character)
        {
            // Null character, missing model and dead model all count as invalid. They are checked
            // in this order so that a later check never dereferences null.
            if (character == null) return false;
            if (character.Model == null) return false;
            if (character.Model.IsDead) return false;

            return true;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Logs an error and returns null in five cases: the id is already registered, the type has
        /// no template, the pool gives nothing, the object lacks a CharacterGameplayController, or
        /// no health bar is available. On success the controller is registered under the id before
        /// Deploy and the callback run.
        /// </summary>
        public CharacterGameplayController Spawn(int id, string type, int level, Vector3 position,
            Vector3 direction, Vector3 target, IFaction faction, Action<CharacterGameplayController> onSpawnedAction = null)
        {
            if (_spawnedCharacters.ContainsKey(id))
            {
                Debug.LogError($"A character with id {id} is already spawned. Ignoring this spawn.");
                return null;
            }

            var characterTemplate = FindDefinition(type);

            if (characterTemplate == null)
            {
                Debug.LogError($"Character with template {type} not found!");
                return null;
            }

            var obj = _charactersPool.Provide(type, true);

            if (obj == null)
            {
                Debug.LogError($"Pool failed to spawn a character of type {type}");
                return null;
            }

            var characterController = obj.GetComponent<CharacterGameplayController>();
            if (characterController == null)
            {
                Debug.LogError($"Spawned character {id} of type {type} has no CharacterGameplayController component.");
                return null;
            }

            /* Creating character model. */
            var dynModel = new ZombiesWarCharacterDynamicModel()
            {
                id = type,
                level = level,
                current_health = characterTemplate.HP[Mathf.Clamp(level, 0, characterTemplate.HP.Length - 1)],
                fragments = 1,
                templateId = type,
                xp = 0  
            };
            // The dynamic model above starts at the template's HP for this level, with the index
            // clamped to the HP array. Level 5 with three entries reads HP[2], and a negative
            // level reads HP[0]. The gameplay model pairs that model with the template and carries
            // the faction, the final target and the id.
            var gameplayModel = new CharacterGameplayModel(characterTemplate, dynModel)
            {
                Faction = faction,
                FinalTarget = target,
                Id = id
            };
            // If no health bar is available, the character already taken from its pool is freed
            // again before returning null.
            var healthbar = GetNewHealthBar();
            if (healthbar == null)
            {
                Debug.LogError($"Health bar pool failed to provide a health bar for character {id}");
                _charactersPool.Free(characterController.gameObject);
                return null;
            }
            healthbar.Hide();

            // A local faction shows the bar through the local player's camera when PlayerFaction
            // is set. A remote faction, or a local one with no PlayerFaction, uses its own camera.
            if (faction.IsRemote == false && _battleController.PlayerFaction != null)
            {
                healthbar.RaycastCamera = _battleController.PlayerFaction.Camera;
            }
            else
            {
                healthbar.RaycastCamera = faction.Camera;
            }
            
            characterController.Initialize(characterTemplate, gameplayModel, healthbar);
            // The ContainsKey check at the top keeps this Add from throwing on a duplicate id.
            _spawnedCharacters.Add(id, characterController);
            
            ShowDeployFeedback(characterController, position, direction, target);
            
            // The callback receives the controller after Deploy has been called on it.
            if(onSpawnedAction != null)
                onSpawnedAction(characterController);
            
            return characterController;
        }

        /// <summary>
        /// Queues the character for removal and, two seconds later, disposes it and frees its
        /// health bar and object to their pools. Unknown ids and ids already queued are ignored, so
        /// a repeated call does nothing. The character stays in _spawnedCharacters, and keeps being
        /// ticked, until the next RemoveKilledCharacters.
        /// </summary>
        public void KillCharacter(int charId)
        {
            var character = FindCharacterController(charId);
            if (character == null) return;
            if (_charactersToRemove.Contains(charId)) return;

            _charactersToRemove.Add(charId);
            
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(2);
            sequence.AppendCallback(() =>
            {
                character.Dispose();
                // The view's health bar is cast to the concrete HealthBar to reach the GameObject
                // that the pool frees.
                _healthBarPool.Free(((HealthBar)character.View.HealthBar).gameObject);
                _charactersPool.Free(character.gameObject);
            });
            sequence.Play();
        }
        
        public void ShowGenericDeployParticles(Vector3 position)
        {
            Sequence sequence = DOTween.Sequence();

            // The effect is taken from the pool at once. It is only positioned and played when the
            // sequence's first callback runs, and it goes back to the pool two seconds later.
            var deployFx = _deployFxPool.Provide().GetComponent<ParticleSystem>();
            sequence.AppendCallback(() =>
            {
                deployFx.transform.position = position;
                deployFx.Play(true);
            });

            sequence.AppendInterval(2);
            
            sequence.AppendCallback(() => { _deployFxPool.Free(deployFx.gameObject); });

            sequence.Play();    
        }

        private void ShowDeployFeedback(CharacterGameplayController characterController, Vector3 position, Vector3 direction, Vector3 target)
        {
            characterController.Deploy(position, direction, target);
        }

        #endregion

        /// <summary>
        /// Returns null when the pool gives nothing or the object has no HealthBar component. Spawn
        /// treats both as failure.
        /// </summary>
        private HealthBar GetNewHealthBar()
        {
            var obj = _healthBarPool.Provide();
            if (obj == null) return null;

            var healthbar = obj.GetComponent<HealthBar>();
            return healthbar;
        }

        #region FINDS

        /// <summary>
        /// Returns null for ids never spawned or already removed by RemoveKilledCharacters. The
        /// id-based queries below all go through this lookup.
        /// </summary>
        public CharacterGameplayController FindCharacterController(int guid)
        {
            if (!_spawnedCharacters.TryGetValue(guid, out var controller)) return null;
            return controller;
        }

        public ICharacter FindCharacterView(int guid)
        {
            var controller = FindCharacterController(guid);
            
            if(controller == null)
                return null;
            
            return controller.View;
        }

        /// <summary>
        /// The as cast yields null when the static entry is not a ZombiesWarCharacterStaticModel.
        /// </summary>
        public ZombiesWarCharacterStaticModel FindDefinition(string type)
        {
            return _gameStaticModel.GetCharacter(type) as ZombiesWarCharacterStaticModel;
        }

        /// <summary>
        /// Reads the dynamic model injected with the id localplayer, not the per-spawn models built
        /// in Spawn.
        /// </summary>
        public ZombiesWarCharacterDynamicModel FindInstance(string type)
        {
            var model = _gameDynamicModel.GetCharacter(type) as ZombiesWarCharacterDynamicModel;
            return model;
        }

        /// <summary>
        /// Linear scan that compares each controller's View with the given entity by reference.
        /// Returns null when none matches.
        /// </summary>
        public IHealthBar FindHealthBar(IEntity character)
        {
            foreach (var keyValue in _spawnedCharacters)
            {
                if (keyValue.Value.View == character)
                {
                    return keyValue.Value.View.HealthBar;
                }
            }
            
            return null;
        }
        
        /// <summary>
        /// Compares the template id with type and skips null and dead controllers. A character
        /// queued by KillCharacter still counts until its model is dead.
        /// </summary>
        public bool IsCharacterOfTypeAlive(string type)
        {
            foreach (var keyValue in _spawnedCharacters)
            {
                var controller = keyValue.Value;
                
                if (controller == null) continue;
                if (controller.Model.Template.id != type) continue;
                if (controller.Model.IsDead) continue;
                
                return true;
            }

            return false;

        }
        
        /// <summary>
        /// Counts only fighters whose template type is Character, that are not friends of the given
        /// faction and that are still alive.
        /// </summary>
        public bool IsAnyEnemyAlive(IFaction faction)
        {
            foreach (var keyValue in _spawnedCharacters)
            {
                var controller = keyValue.Value;
                if (controller == null) continue;
                if (controller.Model.Template.Type != Model.ECardType.Character) continue;
                if (_factionsController.AreFriends(faction, controller.Model.Faction)) continue;
                if (controller.Model.IsDead) continue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for any character of a non-remote faction or of the battle's PlayerFaction. So
        /// every character for which IsLocalAiCharacter is true also returns true here.
        /// </summary>
        public bool IsLocalPlayerCharacter(int guid)
        {
            CharacterGameplayController character = FindCharacterController(guid);
            
            if (character == null)
            {
                return false;
            }

            return character.Model.Faction.IsRemote == false || character.Model.Faction == _battleController.PlayerFaction;
        }
        
        /// <summary>
        /// A local faction that is not the battle's PlayerFaction.
        /// </summary>
        public bool IsLocalAiCharacter(int guid)
        {
            CharacterGameplayController character = FindCharacterController(guid);
            
            if (character == null)
            {
                return false;
            }

            return character.Model.Faction.IsRemote == false && character.Model.Faction != _battleController.PlayerFaction;
        }

        /// <summary>
        /// Missing ids return false, as in the two checks above.
        /// </summary>
        public bool IsRemotePlayerCharacter(int guid)
        {
            CharacterGameplayController character = FindCharacterController(guid);
            
            if (character == null)
            {
                return false;
            }

            return character.Model.Faction.IsRemote;
        }
        
        #endregion

        /// <summary>
        /// Puts the faction in the thousands and a per-faction counter below it, then increments
        /// the counter. Faction Id 0 with EntitiesGUID 5 yields 1005 and leaves the counter at 6.
        /// Faction Id 2 starts at 3000.
        /// </summary>
        public int GenerateGUID(IFaction faction)
        {
            return ((faction.Id + 1) * 1000) + faction.EntitiesGUID++;
        }
        
        #region UNITY_ENGINE

        /// <summary>
        /// Removal runs before the loop, so characters killed since the last Tick are no longer
        /// ticked. A KillCharacter made during a character's Tick only writes the queue, never the
        /// dictionary being enumerated.
        /// </summary>
        public void Tick(double networkTime, float deltaTime)
        {
            RemoveKilledCharacters();
            
            foreach (var keyValue in _spawnedCharacters)
            {
                keyValue.Value.Tick(networkTime, deltaTime);
            }
        }

        private void RemoveKilledCharacters()
        {
            // Covers a Tick or Dispose that happens before Initialize has created the queue.
            if (_charactersToRemove == null) return;
            foreach (var charId in _charactersToRemove)
            {
                _spawnedCharacters.Remove(charId);
            }
            _charactersToRemove.Clear();
        }

        /// <summary>
        /// Queues every spawned character while enumerating, which is allowed because KillCharacter
        /// only touches the queue. It then removes them all at once, and their objects return to
        /// the pools two seconds later through the tweens.
        /// </summary>
        public void Dispose()
        {
            foreach (var keyValue in _spawnedCharacters)
            {
                KillCharacter(keyValue.Key);
            }
            RemoveKilledCharacters();
            UnSubscribe();
        }

        #endregion

        #region INTERFACE IEnumerable

        /// <summary>
        /// Enumerates the live dictionary values, so spawning or removing during enumeration
        /// invalidates the enumerator.
        /// </summary>
        public IEnumerator<CharacterGameplayController> GetEnumerator()
        {
            return _spawnedCharacters.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
