/*
 * Runs one battle scene: Zenject injects the user, settings, battle data and server-call helpers,
 * then Initialize prepares the sub-controllers and picks the scene settings for each side.
 * CreateFactions builds both factions with their vehicles, turrets and starting characters, and
 * StartGame wires the scene and starts the phases, after which Update drives every sub-controller
 * each frame. The internal methods take character and spell ids, look up the live controllers and
 * forward spawns, moves, damage, heals, attacks and deaths to them. Deaths raise message-bus
 * events and PlayMaker FSM events, and FinishGame settles the result, reports it to analytics and
 * the server, and opens the end menu from the server's reply. Initialize must run before
 * CreateFactions, which reads the side settings it chose, and both must come before StartGame,
 * which needs the factions.
 */
using System;
using System.IO;
using UnityEngine;
using ZombiesWar.Systems;
using ZombiesWar.Controllers.Characters;
using DG.Tweening;
using Zenject;
using Zaltanix.Core.Analytics;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Explosions;
using Zaltanix.ZombiesWar.Gameplay.Turrets;
using Zaltanix.ZombiesWar.Gameplay.Spawn;
using Zaltanix.ZombiesWar.Ai.Bot;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Battle.Events;
using Zaltanix.ZombiesWar.Settings.Battle;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Ui.Spells;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombieWar.Settings;
using Zaltanix.ZombieWar.Gameplay;
using Zaltanix.ZombieWar.Model.Characters;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.kernel;
using ITickable = Zaltanix.ZombiesWar.Utils.Behaviours.ITickable;
namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    /// <summary>
    /// Implements both the project's IInitializable and Zenject's, but Initialize returns at once
    /// once IsInitialized is set, so only the first call does the setup until Dispose clears the
    /// flag.
    /// </summary>
    public class BattleController : MonoBehaviour, IEventListener, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, IDisposable, IEventNotifier, Zenject.IInitializable
    {
        private void Awake()
        {
            // Publishes this component through the static field; with several battle controllers
            // alive, the last one to wake is the one stored.
            BattleController.instance = this;
        }

        private void OnDestroy()
        {
            // Clears the static reference so code reading BattleController.instance sees null once
            // the battle object is destroyed.
            BattleController.instance = null;
        }

        /// <summary>
        /// Null until CreateFactions runs, which is what IsReady checks.
        /// </summary>
        public IFaction PlayerFaction { get; private set; }

        public IFaction EnemyFaction { get; private set; }

        public SceneSettings SceneSettings { get; private set; }

        public BattleMenu BattleMenu
        {
            get
            {
                return this._battleMenu;
            }
        }

        public bool IsReady
        {
            get
            {
                return this.PlayerFaction != null && this.EnemyFaction != null;
            }
        }

        /// <summary>
        /// Kept in BattleData rather than on this component, so anything holding the same
        /// BattleData sees the battle clock; StartGame resets it to zero and Update adds to it only
        /// while playing and not paused.
        /// </summary>
        public float ElapsedTime
        {
            get
            {
                return this._battleData.BattleElapsedTime;
            }
            private set
            {
                this._battleData.BattleElapsedTime = value;
            }
        }

        /// <summary>
        /// Comes from the phases controller, not from ElapsedTime, so it follows whatever phase
        /// list is active.
        /// </summary>
        public float RemainingTime
        {
            get
            {
                return this.Phases.RemainingTime;
            }
        }

        /// <summary>
        /// True from the end of StartGame until the end of FinishGame; Update ticks nothing while
        /// it is false, and FinishGame uses it to do its main work only once.
        /// </summary>
        public bool IsPlaying { get; private set; }

        public bool IsPaused { get; private set; }

        /// <summary>
        /// Zenject method injection; the user model is bound under the id "localplayer", so it is
        /// the local player's model rather than the rival's.
        /// </summary>
        [Inject]
        public void InjectDependencies([Inject(Id = "localplayer")] ZombiesWarUserModel player, GameSettings gameSettings, zaltanix.kernel.Kernel kernel, BattleData battleData, CallFactory callFactory, ChaptersSystem chaptersSystem)
        {
            this._player = player;
            this._gameSettings = gameSettings;
            // Casting through object means the bound GameSettings must really be a
            // ZombieWarGameSettings, otherwise an InvalidCastException is thrown during injection.
            this._zombieWarGameSettings = (ZombieWarGameSettings)(object)gameSettings;
            this._kernel = kernel;
            this._battleData = battleData;
            this._callFactory = callFactory;
            this._chaptersSystem = chaptersSystem;
        }

        public void Initialize()
        {
            if (this.IsInitialized)
            {
                return;
            }
            // Takes the first active SceneSettings in the scene; every later step that reads
            // SceneSettings depends on one being present.
            this.SceneSettings = UnityEngine.Object.FindObjectOfType<SceneSettings>();
            this.IsPlaying = false;
            // Sub-controllers are set up before Replay is created and before side settings are
            // chosen; Replay needs MessageBus, so the IMessageBus injection must already have
            // happened.
            this.Characters.Initialize();
            this.Factions.Initialize();
            this.Resources.Initialize();
            this.Spells.Initialize();
            this.Deck.Initialize();
            this.Phases.Initialize();
            this.Explosions.Initialize();
            this.SpawnAreas.Initialize();
            this.Replay = new ReplayController(this, this.MessageBus);
            int mySide = this._battleData.MySide;
            int enemySide = this._battleData.EnemySide;
            // The side number picks the scene layout: side 0 uses PlayerA, side 1 uses PlayerB, so
            // with MySide 1 and EnemySide 0 the local player gets PlayerB's spawn points, camera
            // and lighting.
            this._playerSettings = global::Zaltanix.ZombiesWar.Controllers.Battle.BattleController.SelectSettings(this.SceneSettings, mySide);
            this._enemySettings = global::Zaltanix.ZombiesWar.Controllers.Battle.BattleController.SelectSettings(this.SceneSettings, enemySide);
            MultiplayerMachine.instance.ResumeProcessingNetwork();
            this._battleMenu.Initialize();
            // In bot battles the bot is reset with the deck controller's current deck, so the bot
            // starts from the deck state at initialization time.
            if (this._battleData.IsBot)
            {
                this.Bot.Initialize();
                this.Bot.ResetBotData(this.Deck.Deck);
            }
            this.IsInitialized = true;
        }

        public void CreateFactions()
        {
            Debug.Log(string.Concat(new object[]
            {
                "Creating factions. My side is ",
                this._battleData.MySide,
                ". Enemy side is : ",
                this._battleData.EnemySide
            }));
            int mySide = this._battleData.MySide;
            int enemySide = this._battleData.EnemySide;
            MultiplayerPlayerData localData = MultiplayerMachine.instance.GetLocalData<MultiplayerPlayerData>();
            MultiplayerPlayerData rivalData = MultiplayerMachine.instance.GetRivalData<MultiplayerPlayerData>();
            // A missing multiplayer record yields level 0 for that side instead of failing.
            int localLevel = (localData != null) ? localData.Level : 0;
            int rivalLevel = (rivalData != null) ? rivalData.Level : 0;
            // The local faction is always created as non-remote; only the enemy can be flagged
            // remote, from BattleData.
            this.PlayerFaction = this.Factions.CreateFaction(this._playerSettings, mySide, this._battleData.PlayerVehicleType, localLevel, false);
            this.EnemyFaction = this.Factions.CreateFaction(this._enemySettings, enemySide, this._battleData.EnemyVehicleType, rivalLevel, this._battleData.IsEnemyRemotePlayer);
            this.Factions.Make(this.PlayerFaction, this.EnemyFaction, EFactionRelationship.Enemy);
            // Each vehicle is placed at its spawn point but faces along the final point's forward
            // axis.
            this.Factions.SpawnFactionVehicle(this.PlayerFaction, this._battleData.PlayerVehicleType, localLevel, this._playerSettings.VehicleSpawnPoint.position, this._playerSettings.VehicleFinalPoint.forward);
            this.Factions.SpawnFactionVehicle(this.EnemyFaction, this._battleData.EnemyVehicleType, rivalLevel, this._enemySettings.VehicleSpawnPoint.position, this._enemySettings.VehicleFinalPoint.forward);
            // Shared aiming direction from the player's vehicle body to the enemy's; for example,
            // with the player at (0,0,0) and the enemy at (0,0,10) this is (0,0,1), and enemy
            // turrets are given (0,0,-1).
            Vector3 direction = (this.EnemyFaction.MainVehicle.View.Body.position - this.PlayerFaction.MainVehicle.View.Body.position).normalized;
            this.SpawnVehicleTurret(this.PlayerFaction, direction, this._battleData.PlayerVehicleTurretType);
            this.SpawnTurrets(this.PlayerFaction, this._playerSettings, this._battleData.PlayerTurretsType, direction);
            this.SpawnInitialCharacters(this.PlayerFaction, this._playerSettings);
            // For a remote enemy, its vehicle turret, fixed turrets and starting characters are
            // not created here; only its faction and vehicle are.
            if (!this.EnemyFaction.IsRemote)
            {
                this.SpawnVehicleTurret(this.EnemyFaction, direction * -1f, this._battleData.EnemyVehicleTurretType);
                // Boss and horde battles give the enemy no fixed turrets, only the vehicle turret
                // and starting characters.
                if (this._battleData.GameMode != EGameMode.KillBoss && this._battleData.GameMode != EGameMode.SurviveHorde)
                {
                    // Fixed turrets belong to the enemy faction, whatever its side.
                    this.SpawnTurrets(this.EnemyFaction, this._enemySettings, this._battleData.EnemyTurretsType, direction * -1f);
                }
                this.SpawnInitialCharacters(this.EnemyFaction, this._enemySettings);
            }
            this.Factions.PlayerFactionSettings.Id = mySide;
            this.Factions.EnemyFactionSettings.Id = enemySide;
            // Areas can only be set up once both factions exist, since it takes their spawn areas.
            this.Areas.Initialize(this.PlayerFaction.SpawnArea, this.EnemyFaction.SpawnArea, this.SceneSettings.ScenePlane);
        }

        /// <summary>
        /// Mounts one turret type on every TurretMount found under the faction's main vehicle, all
        /// owned by the "MAIN_PLAYER" instance whichever faction is passed. A null mount, an
        /// unknown turret type or a missing owner returns from the method, so no later mount is
        /// handled either.
        /// </summary>
        private void SpawnVehicleTurret(IFaction faction, Vector3 direction, string turretType)
        {
            CharacterGameplayController mainVehicle = faction.MainVehicle;
            TurretMount[] componentsInChildren = mainVehicle.GetComponentsInChildren<TurretMount>();
            foreach (TurretMount turretMount in componentsInChildren)
            {
                if (turretMount == null)
                {
                    return;
                }
                ZombiesWarCharacterStaticModel zombiesWarCharacterStaticModel = this.Characters.FindDefinition(turretType);
                ZombiesWarCharacterDynamicModel turretOwner = this.Characters.FindInstance("MAIN_PLAYER");
                if (zombiesWarCharacterStaticModel == null)
                {
                    return;
                }
                if (turretOwner == null)
                {
                    return;
                }
                turretMount.Faction = faction;
                turretMount.Mount(zombiesWarCharacterStaticModel, turretOwner, direction);
            }
        }

        /// <summary>
        /// Mounts the given turret type on each fixed turret mount in the side settings. Null
        /// mounts are skipped, but an unknown turret type or missing "MAIN_PLAYER" owner stops the
        /// loop, leaving the remaining mounts empty.
        /// </summary>
        private void SpawnTurrets(IFaction faction, SceneSettings.PlayerSettings playerSettings, string turretType, Vector3 direction)
        {
            if (playerSettings.TurretMounts == null)
            {
                return;
            }
            foreach (TurretMount turretMount in playerSettings.TurretMounts)
            {
                if (!(turretMount == null))
                {
                    ZombiesWarCharacterStaticModel zombiesWarCharacterStaticModel = this.Characters.FindDefinition(turretType);
                    ZombiesWarCharacterDynamicModel turretOwner = this.Characters.FindInstance("MAIN_PLAYER");
                    if (zombiesWarCharacterStaticModel == null)
                    {
                        break;
                    }
                    if (turretOwner == null)
                    {
                        break;
                    }
                    // Each mount receives this controller before mounting so it can reach the
                    // battle's sub-controllers.
                    turretMount.InjectDependencies(this);
                    turretMount.Faction = faction;
                    turretMount.Mount(zombiesWarCharacterStaticModel, turretOwner, direction);
                }
            }
        }

        /// <summary>
        /// Spawns the side's pre-placed characters for the faction, one spawn per fixed spawn
        /// point; with no point array nothing is spawned.
        /// </summary>
        private void SpawnInitialCharacters(IFaction faction, SceneSettings.PlayerSettings playerSettings)
        {
            if (playerSettings.FixedSpawnPoints == null)
            {
                return;
            }
            foreach (SpawnPoint spawnPoint in playerSettings.FixedSpawnPoints)
            {
                spawnPoint.InjectDependencies(this);
                spawnPoint.Spawn(faction);
            }
        }

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Only resets the initialized flag so Initialize can run again; sub-controllers and the
        /// static instance are left as they are.
        /// </summary>
        public void Dispose()
        {
            this.IsInitialized = false;
        }

        /// <summary>
        /// Builds the deck either from BattleData's forced deck, shuffled with its forced initial
        /// shuffle, or from the local player's current squad with a normal shuffle. Returns the
        /// DOTween Sequence of the deck controller's initial hand, which callers can wait on before
        /// starting play.
        /// </summary>
        public Sequence CreateInitialHand()
        {
            DeckModel deck;
            if (this._battleData.IsDeckForced)
            {
                deck = new DeckModel(this._battleData.ForcedDeck);
                this.Deck.Shuffle(deck, this._battleData.ForcedDeckInitialShuffle);
            }
            else
            {
                deck = new DeckModel(this._player.CurrentSquad);
                this.Deck.Shuffle(deck);
            }
            return this.Deck.CreateInitialHand();
        }

        public void StartGame()
        {
            // Card-played events are listened to only between StartGame and FinishGame.
            this.Subscribe();
            this.SetupLighting();
            // Spawn areas and the scene plane are pointed at the player's camera here, so factions
            // must already exist.
            this.SetupSpawnAreas();
            this.SetupGlobalArea();
            this.Resources.StartProduction();
            this.ElapsedTime = 0f;
            this._battleMenu.SetFactions(this.PlayerFaction, this.EnemyFaction);
            // Horde and boss modes replace the phase list with the one from their mode data; any
            // other mode keeps the phases the controller already has.
            switch (this._battleData.GameMode)
            {
                case EGameMode.SurviveHorde:
                    this.Phases.Phases = this._battleData.HordeGameMode.Phases;
                    break;
                case EGameMode.KillBoss:
                    this.Phases.Phases = this._battleData.BossGameMode.Phases;
                    break;
            }
            // Phases start, then Resume unpauses characters and phases, and only then is IsPlaying
            // set, so Update begins ticking once everything is in place.
            this.Phases.Play();
            this.Resume();
            this.IsPlaying = true;
        }

        /// <summary>
        /// Pausing stops characters and phases directly; Update then skips the other sub-controller
        /// ticks and the clock while IsPaused is set.
        /// </summary>
        public void Pause()
        {
            this.IsPaused = true;
            foreach (CharacterGameplayController characterGameplayController in this.Characters)
            {
                characterGameplayController.Pause();
            }
            this.Phases.Pause();
        }

        public void Resume()
        {
            this.IsPaused = false;
            foreach (CharacterGameplayController characterGameplayController in this.Characters)
            {
                characterGameplayController.Resume();
            }
            this.Phases.Resume();
        }

        public void ShowHealthBars()
        {
            this._overlayUi.SetActive(true);
        }

        public void HideHealthBars()
        {
            this._overlayUi.SetActive(false);
        }

        /// <summary>
        /// Unsubscribing and stopping the bot happen before the IsPlaying check, so they run on
        /// every call; scoring, analytics, cleanup and the end call run only while playing, and
        /// IsPlaying is cleared at the end so a second call skips them.
        /// </summary>
        public void FinishGame()
        {
            this.UnSubscribe();
            if (this._battleData.IsBot)
            {
                this.Bot.StopBot();
            }
            if (!this.IsPlaying)
            {
                return;
            }
            // A forced result from BattleData wins over the mode's own scoring.
            if (this._battleData.IsResultForced)
            {
                this._battleData.Result = this._battleData.ForcedResult;
            }
            else
            {
                this._battleData.Result = this.CalculateResult(this._battleData.GameMode);
            }
            this.SendAnalyticResultEvent(this._battleData.Result);
            // Characters are disposed and production stopped after the result is computed, since
            // the result reads live characters and turrets.
            this.Characters.Dispose();
            MultiplayerMachine.instance.FinishBattle();
            this.Resources.StopProduction();
            this.SendEndCall();
            this.IsPlaying = false;
        }

        /// <summary>
        /// Leaves the battle with no score and no server end call: fades the battle menu out over
        /// 0.15 seconds, triggers the end menu's exit button directly and turns fog off.
        /// </summary>
        public void FinishWithoutResult()
        {
            this._battleMenu.GetComponent<CanvasGroup>().DOFade(0f, 0.15f);
            EndBattleMenu menuNow = ZombiesWarMenuProvider.Instance.GetMenuNow<EndBattleMenu>("EndBattleMenu");
            menuNow.OnExitButtonClick();
            RenderSettings.fog = false;
        }

        public IMessageBus MessageBus { get; private set; }

        /// <summary>
        /// Second Zenject injection point; it supplies the message bus that Initialize and every
        /// event in this class depend on.
        /// </summary>
        [Inject]
        public void InjectDependencies(IMessageBus messageBus)
        {
            this.MessageBus = messageBus;
        }

        public bool IsSubscribed { get; private set; }

        public void Subscribe()
        {
            this.MessageBus.Subscribe<CardWidget.CardPlayedEvent>(new Action<IMessageBusEvent>(this.OnCardPlayed));
        }

        public void UnSubscribe()
        {
            // Uses a new delegate for the same method, so removal works only if the bus matches
            // handlers by delegate equality.
            this.MessageBus.UnSubscribe<CardWidget.CardPlayedEvent>(new Action<IMessageBusEvent>(this.OnCardPlayed));
        }

        /// <summary>
        /// Marks the battle finished, then sends the mode's end call. Normal mode goes to the arena
        /// or arena-bot end call depending on IsOnline; survivor, horde and boss modes go to the
        /// map-event end call or to the chapter system with a win flag. Each handled mode passes
        /// ShowEndBattleMenu as the callback, so the end menu opens only when the server responds.
        /// </summary>
        private void SendEndCall()
        {
            this._battleData.BattleFinished = true;
            string text = this.Replay.SerializeHistory();
            switch (this._battleData.GameMode)
            {
                case EGameMode.Normal:
                    if (this._battleData.IsOnline)
                    {
                        this.SendArenaEndCall(this._battleData);
                    }
                    else
                    {
                        this.SendArenaBotEndCall(this._battleData);
                    }
                    break;
                case EGameMode.FightSurvivors:
                case EGameMode.SurviveHorde:
                case EGameMode.KillBoss:
                    if (this._battleData.IsMapEvent)
                    {
                        this.SendMapEventEndCall(this._battleData);
                    }
                    else
                    {
                        bool hasWin = this._battleData.Result == BattleData.ResultType.Win;
                        this._chaptersSystem.Finish(this._battleData.ChapterId, this._battleData.ChapterLevel, hasWin, new Action<CallBattleEnd>(this.ShowEndBattleMenu));
                    }
                    break;
            }
        }

        private void SendArenaEndCall(BattleData battleData)
        {
            // The arena end call is keyed by the rival's id from multiplayer data.
            string id = MultiplayerMachine.instance.GetRivalData<MultiplayerPlayerData>().Id;
            this._battleSystem.FinishArenaBattle(id, new Action<CallBattleEnd>(this.ShowEndBattleMenu));
        }

        private void SendArenaBotEndCall(BattleData battleData)
        {
            this._battleSystem.FinishArenaBotBattle(new Action<CallBattleEnd>(this.ShowEndBattleMenu));
        }

        private void SendMapEventEndCall(BattleData battleData)
        {
            this._battleSystem.FinishMapEvent(new Action<CallBattleEnd>(this.ShowEndBattleMenu));
        }

        /// <summary>
        /// With the Conditional attribute, calls to this method are compiled only when UNITY_EDITOR
        /// is defined; each call overwrites log.json under the persistent data folder.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        private void SaveHistoryToFile(string serializedHistory)
        {
            string text = Application.persistentDataPath + "/Battle/";
            string path = text + "/log.json";
            Debug.Log("Saving battle log to " + path);
            Directory.CreateDirectory(text);
            File.WriteAllText(path, serializedHistory);
        }

        /// <summary>
        /// Server callback for every end call: fades the battle menu, gives the end menu the server
        /// reply before switching to it, and turns fog off.
        /// </summary>
        private void ShowEndBattleMenu(CallBattleEnd call)
        {
            this._battleMenu.GetComponent<CanvasGroup>().DOFade(0f, 0.15f);
            EndBattleMenu menuNow = ZombiesWarMenuProvider.Instance.GetMenuNow<EndBattleMenu>("EndBattleMenu");
            menuNow.SetCallBattleEnd(call);
            ZombiesWarMenuProvider.Instance.TransitionTo(ZombiesWarMenuProvider.MenuType.EndBattleMenu, false, true);
            RenderSettings.fog = false;
        }

        /// <summary>
        /// Maps a side number to its scene layout: 0 gives PlayerA, 1 gives PlayerB, and any other
        /// number gives the default value of PlayerSettings.
        /// </summary>
        private static SceneSettings.PlayerSettings SelectSettings(SceneSettings sceneSettings, int factionId)
        {
            SceneSettings.PlayerSettings result;
            if (factionId != 0)
            {
                if (factionId != 1)
                {
                    result = default(SceneSettings.PlayerSettings);
                }
                else
                {
                    result = sceneSettings.PlayerB;
                }
            }
            else
            {
                result = sceneSettings.PlayerA;
            }
            return result;
        }

        /// <summary>
        /// Spawns a character for a faction from its template. A failed spawn logs an error and
        /// returns before any cost or card change. For the player's faction, water cost is spent
        /// and reward added (cost 5, reward 1 leaves the player 4 water down), the card is swapped
        /// for the next one, and the bot takes a turn. Enemy spawns only get their health bar
        /// raycast from the player's camera.
        /// </summary>
        internal void SpawnCharacter(int characterId, int factionId, string templateId, int level, Vector3 position, Vector3 direction, Vector3 to, bool drawCard = true, bool consumeResources = true)
        {
            IFaction faction = this.Factions.FindFaction(factionId);
            this.Factions.FindEnemyFactionOf(factionId);
            ZombiesWarCharacterStaticModel originCard = this.Characters.FindDefinition(templateId);
            bool hasConsumedResources = consumeResources;
            CharacterGameplayController character = this.Characters.Spawn(characterId, templateId, level, position, direction, to, faction, null);
            if (character == null)
            {
                Debug.LogError("Failed to spawn character " + characterId + " of type " + templateId);
                return;
            }
            CharacterGameplayView view = character.View;
            if (faction == this.PlayerFaction)
            {
                ZombiesWarCharacterStaticModel definition = this.Characters.FindDefinition(templateId);
                if (consumeResources)
                {
                    this.Resources.SpendWater(definition.WaterCost);
                    this.Resources.AddWater(definition.WaterReward);
                }
                if (drawCard)
                {
                    this.Deck.RemoveCardFromHand(originCard);
                    this.Deck.DrawNextCard();
                }
                if (this._battleData.IsBot)
                {
                    this.Bot.Turn();
                }
            }
            else
            {
                // Reported to listeners as not consuming resources, since the local player's water
                // is never touched for enemy spawns.
                hasConsumedResources = false;
                IHealthBar healthBar = this.Characters.FindHealthBar(view);
                if (healthBar != null)
                {
                    healthBar.RaycastCamera = this.PlayerFaction.Camera;
                }
            }
            this.MessageBus.Notify(new CharacterDeployedEvent(character, hasConsumedResources));
        }

        /// <summary>
        /// Makes a character walk from position toward target starting at startTime; for example
        /// position (0,0,0) and target (3,0,4) give direction (0.6,0,0.8). An unknown id is
        /// ignored.
        /// </summary>
        internal void RedirectCharacter(int characterId, Vector3 position, Vector3 target, double startTime)
        {
            CharacterGameplayController ch = this.Characters.FindCharacterController(characterId);
            if (ch != null)
            {
                ch.Walk(startTime, position, Vector3.Normalize(target - position), target);
            }
        }

        /// <summary>
        /// Damage with no known source; an unknown target id is ignored.
        /// </summary>
        internal void ApplyDamage(int targetId, float amount, EDamageType type, float finalHealthPoints)
        {
            CharacterGameplayController ch = this.Characters.FindCharacterController(targetId);
            if (ch == null)
            {
                return;
            }
            ch.ApplyDamage(null, amount, type);
        }

        /// <summary>
        /// The source id is looked up first among characters and then among spells, and the damage
        /// is credited to whichever view is found, or to no source if neither matches.
        /// </summary>
        internal void ApplyDamage(int targetId, int sourceId, float amount, EDamageType type, float finalHealthPoints)
        {
            CharacterGameplayController ch = this.Characters.FindCharacterController(targetId);
            if (ch == null)
            {
                return;
            }
            IEntity entity = null;
            CharacterGameplayController characterGameplayController = this.Characters.FindCharacterController(sourceId);
            if (characterGameplayController != null)
            {
                entity = characterGameplayController.View;
            }
            else
            {
                SpellGameplayController spellGameplayController = this.Spells.FindController(sourceId);
                if (spellGameplayController != null)
                {
                    entity = spellGameplayController.View;
                }
            }
            ch.ApplyDamage(entity, amount, type);
        }

        internal void ApplyHeal(int targetId, float amount, float finalHealthPoints)
        {
            CharacterGameplayController ch = this.Characters.FindCharacterController(targetId);
            if (ch == null)
            {
                return;
            }
            ch.ApplyHeal(null, amount);
        }

        /// <summary>
        /// Same source lookup as the sourced ApplyDamage: characters first, then spells, otherwise
        /// no source.
        /// </summary>
        internal void ApplyHeal(int targetId, int sourceId, float amount, float finalHealthPoints)
        {
            CharacterGameplayController ch = this.Characters.FindCharacterController(targetId);
            if (ch == null)
            {
                return;
            }
            IEntity entity = null;
            CharacterGameplayController characterGameplayController = this.Characters.FindCharacterController(sourceId);
            if (characterGameplayController != null)
            {
                entity = characterGameplayController.View;
            }
            else
            {
                SpellGameplayController spellGameplayController = this.Spells.FindController(sourceId);
                if (spellGameplayController != null)
                {
                    entity = spellGameplayController.View;
                }
            }
            ch.ApplyHeal(entity, amount);
        }

        /// <summary>
        /// Nothing is applied in this method; the stun is broadcast by Photon RPC to all clients,
        /// the sender included, stamped with Network.NextSafeTime, and takes effect where
        /// RPCStunCharacter is handled.
        /// </summary>
        public void StunCharacter(IEntity source, IEntity target, float duration)
        {
            this.Network.photonView.RPC("RPCStunCharacter", PhotonTargets.All, new object[]
            {
                this.Network.NextSafeTime,
                source.GUID,
                target.GUID,
                duration
            });
        }

        /// <summary>
        /// Broadcast like the stun, and also carries the source's current body position so each
        /// client pushes from the same origin.
        /// </summary>
        public void PushCharacter(IEntity source, IEntity target, Vector3 direction, float distance, float speed)
        {
            this.Network.photonView.RPC("RPCPushCharacter", PhotonTargets.All, new object[]
            {
                this.Network.NextSafeTime,
                source.GUID,
                target.GUID,
                source.Body.position,
                direction,
                distance,
                speed
            });
        }

        /// <summary>
        /// Both ids must resolve; the attack uses the attacker's model Damage value.
        /// </summary>
        internal void AttackCharacter(int sourceId, int targetId)
        {
            CharacterGameplayController characterGameplayController = this.Characters.FindCharacterController(sourceId);
            CharacterGameplayController ch = this.Characters.FindCharacterController(targetId);
            if (characterGameplayController == null)
            {
                return;
            }
            if (ch == null)
            {
                return;
            }
            characterGameplayController.Attack(ch, characterGameplayController.Model.Damage);
        }

        internal void StopCharacterAttack(int sourceId)
        {
            CharacterGameplayController characterGameplayController = this.Characters.FindCharacterController(sourceId);
            if (characterGameplayController == null)
            {
                return;
            }
            characterGameplayController.StopAttack();
        }

        /// <summary>
        /// Kills a character: it plays its death, the phases are told, it is optionally removed
        /// from the character registry, and then death events are raised. The controller reference
        /// is kept, so OnEntityDies can still read its model after removal.
        /// </summary>
        internal void KillCharacter(int characterId, int attackedId, bool remove = true)
        {
            CharacterGameplayController characterGameplayController = this.Characters.FindCharacterController(characterId);
            if (characterGameplayController == null)
            {
                return;
            }
            characterGameplayController.Die();
            this.Phases.OnCharacterDeath(characterGameplayController);
            if (remove)
            {
                this.Characters.KillCharacter(characterId);
            }
            this.OnEntityDies(characterGameplayController);
        }

        internal void MakeCharacterAppearFromUnderground(int characterId)
        {
            // Only controllers implementing IUndergroundHidable can appear or hide; other ids are
            // ignored.
            if (!(this.Characters.FindCharacterController(characterId) is IUndergroundHidable undergroundHidable))
            {
                return;
            }
            undergroundHidable.AppearFromUnderground();
        }

        internal void MakeCharacterHideUnderground(int characterId)
        {
            if (!(this.Characters.FindCharacterController(characterId) is IUndergroundHidable undergroundHidable))
            {
                return;
            }
            undergroundHidable.HideUnderground();
        }

        /// <summary>
        /// Raises the general death event first, then the handling for the template's card type. A
        /// death whose template is unknown raises nothing, and types other than character, vehicle
        /// and turret get only the general event.
        /// </summary>
        private void OnEntityDies(CharacterGameplayController entity)
        {
            if (entity == null)
            {
                return;
            }
            ZombiesWarCharacterStaticModel zombiesWarCharacterStaticModel = this.Characters.FindDefinition(entity.Model.TemplateId);
            if (zombiesWarCharacterStaticModel == null)
            {
                return;
            }
            this.MessageBus.Notify(new BattleController.EntityDiesEvent(entity.Model));
            switch (zombiesWarCharacterStaticModel.Type)
            {
                case ECardType.Character:
                    this.OnCharacterDies(entity);
                    break;
                case ECardType.Vehicle:
                    this.OnVehicleDies(entity);
                    break;
                case ECardType.Turret:
                    this.OnTurretDies(entity);
                    break;
            }
        }

        private void OnCharacterDies(CharacterGameplayController character)
        {
            this.MessageBus.Notify(new BattleController.CharacterDiesEvent(character.Model));
            // The FSM is told when the last living enemy character dies; this is checked on every
            // character death, whichever faction it belonged to.
            if (this.AreAllEnemiesDeath())
            {
                this.PlayMakerFsm.SendEvent("ZOMBIEWAR / LAST_ENEMY_CHARACTER_DIED");
            }
            // The boss event depends on both the game mode and the exact template id
            // "HORDE_MODE_BOSS".
            if (this._battleData.GameMode == EGameMode.KillBoss && character.Model.Template.id == "HORDE_MODE_BOSS")
            {
                this.PlayMakerFsm.SendEvent("ZOMBIEWAR / BOSS_DIED");
            }
        }

        /// <summary>
        /// Returns false if any non-null, non-friendly, character-type unit is still alive;
        /// vehicles and turrets do not count. With no enemy characters at all it returns true.
        /// </summary>
        private bool AreAllEnemiesDeath()
        {
            bool result = true;
            foreach (CharacterGameplayController characterGameplayController in this.Characters)
            {
                if (!(characterGameplayController == null) && !this.Factions.AreFriends(this.PlayerFaction, characterGameplayController.Model.Faction) && characterGameplayController.Model.Template.Type == ECardType.Character && !characterGameplayController.Model.IsDead)
                {
                    result = false;
                }
            }
            return result;
        }

        private void OnTurretDies(CharacterGameplayController turret)
        {
            this._battleMenu.OnTurretDies(turret);
            this.MessageBus.Notify(new BattleController.TurretDiesEvent(turret.Model));
        }

        /// <summary>
        /// Vehicle death picks the losing side by comparing the vehicle's faction id with the
        /// player's. If both vehicles die, both flags end up set and normal-mode scoring gives a
        /// draw. Each vehicle death starts the finish flow.
        /// </summary>
        private void OnVehicleDies(CharacterGameplayController vehicle)
        {
            this.MessageBus.Notify(new BattleController.VehicleDiesEvent(vehicle.Model));
            if (vehicle.Model.Faction.Id == this.PlayerFaction.Id)
            {
                this.IsPlayerDead = true;
                this.PlayMakerFsm.SendEvent("ZOMBIEWAR / PLAYER_VEHICLE_DIED");
            }
            else
            {
                this.IsEnemyDead = true;
                this.PlayMakerFsm.SendEvent("ZOMBIEWAR / ENEMY_VEHICLE_DIED");
            }
            this.FinishByDestruction();
        }

        /// <summary>
        /// Both the character and the source must resolve, though only the character is
        /// resurrected.
        /// </summary>
        internal void ResurrectCharacter(int characterId, int sourceId)
        {
            CharacterGameplayController characterGameplayController = this.Characters.FindCharacterController(characterId);
            CharacterGameplayController characterGameplayController2 = this.Characters.FindCharacterController(sourceId);
            if (characterGameplayController == null)
            {
                return;
            }
            if (characterGameplayController2 == null)
            {
                return;
            }
            characterGameplayController.Resurrect();
        }

        /// <summary>
        /// Checks the event type, since the bus hands over the base event interface.
        /// </summary>
        private void OnCardPlayed(IMessageBusEvent eventData)
        {
            if (!(eventData is CardWidget.CardPlayedEvent))
            {
                return;
            }
            this.PlayMakerFsm.SendEvent("ZOMBIEWAR / CARD_PLAYED");
        }

        private void FinishByDestruction()
        {
            this.FinishBattleFlow();
        }

        /// <summary>
        /// The timeout event reaches the FSM before the finish flow starts.
        /// </summary>
        public void FinishByTimeout()
        {
            this.PlayMakerFsm.SendEvent("ZOMBIEWAR / BATTLE_TIMEOUT");
            this.FinishBattleFlow();
        }

        /// <summary>
        /// InFinishFlow and Result are set before the finish flow starts.
        /// </summary>
        public void ForceResult(bool win)
        {
            this._battleData.InFinishFlow = true;
            if (win)
            {
                this._battleData.Result = BattleData.ResultType.Win;
            }
            else
            {
                this._battleData.Result = BattleData.ResultType.Lose;
            }
            this.FinishBattleFlow();
        }

        /// <summary>
        /// Without an FSM, FinishGame is called directly instead.
        /// </summary>
        private void FinishBattleFlow()
        {
            if (this.PlayMakerFsm != null)
            {
                // With an FSM present, this method does not call FinishGame; the next step depends
                // on the FSM's handling of FINISH_BATTLE.
                this.PlayMakerFsm.SendEvent("ZOMBIEWAR / FINISH_BATTLE");
                return;
            }
            Debug.LogError("No PlayMaker FSM set in Battle Controller. Finishing the game manually.");
            this.FinishGame();
        }

        /// <summary>
        /// Builds the analytics event name from the arena variant and result name, for example
        /// "PVP:RESULT:&lt;variant&gt;:Win" for a human rival or
        /// "PVP:RESULT_BOT:&lt;variant&gt;:Lose" for a bot battle.
        /// </summary>
        protected void SendAnalyticResultEvent(BattleData.ResultType result)
        {
            if (!this._battleData.IsBot)
            {
                this._analytics.SendEvent(new DesignEvent("PVP:RESULT:" + this._userController.GetCurrentArenaVariant().ToString() + ":" + result.ToString(), null, null, null));
                return;
            }
            this._analytics.SendEvent(new DesignEvent("PVP:RESULT_BOT:" + this._userController.GetCurrentArenaVariant().ToString() + ":" + result.ToString(), null, null, null));
        }

        /// <summary>
        /// Applies the normal-mode rules straight into BattleData and then starts the finish flow;
        /// it does nothing unless the battle is playing. A forced result wins first, then vehicle
        /// deaths, and with both vehicles alive the side with more remaining turrets wins, so 2
        /// against 1 is a win and equal counts are a draw.
        /// </summary>
        private void DecideNormalModeResult()
        {
            if (!this.IsPlaying)
            {
                return;
            }
            this._battleData.InFinishFlow = true;
            if (this._battleData.IsResultForced)
            {
                this._battleData.Result = this._battleData.ForcedResult;
            }
            else if (this.IsPlayerDead && this.IsEnemyDead)
            {
                this._battleData.Result = BattleData.ResultType.Draw;
            }
            else if (this.IsPlayerDead)
            {
                this._battleData.Result = BattleData.ResultType.Lose;
            }
            else if (this.IsEnemyDead)
            {
                this._battleData.Result = BattleData.ResultType.Win;
            }
            else if (!this.IsPlayerDead && !this.IsEnemyDead)
            {
                int playerTurrets = this.Factions.CalculateRemainingTurrets(this.PlayerFaction);
                int enemyTurrets = this.Factions.CalculateRemainingTurrets(this.EnemyFaction);
                if (playerTurrets == enemyTurrets)
                {
                    this._battleData.Result = BattleData.ResultType.Draw;
                }
                else if (playerTurrets > enemyTurrets)
                {
                    this._battleData.Result = BattleData.ResultType.Win;
                }
                else if (playerTurrets < enemyTurrets)
                {
                    this._battleData.Result = BattleData.ResultType.Lose;
                }
            }
            this.FinishBattleFlow();
        }

        /// <summary>
        /// Normal and survivor battles share the vehicle-and-turret rules; any mode not listed
        /// scores as a loss.
        /// </summary>
        private BattleData.ResultType CalculateResult(EGameMode gameMode)
        {
            switch (gameMode)
            {
                case EGameMode.Normal:
                case EGameMode.FightSurvivors:
                    return this.CalculateNormalModeResult();
                case EGameMode.SurviveHorde:
                    return this.CalculateSurviveHordeModeResult();
                case EGameMode.KillBoss:
                    return this.CalculateKillBossModeResult();
                default:
                    return BattleData.ResultType.Lose;
            }
        }

        /// <summary>
        /// Vehicle deaths decide first; with both vehicles standing, remaining turrets decide, so 3
        /// against 3 is a draw, 3 against 1 a win and 1 against 2 falls through to a loss.
        /// </summary>
        private BattleData.ResultType CalculateNormalModeResult()
        {
            if (this.IsPlayerDead && this.IsEnemyDead)
            {
                return BattleData.ResultType.Draw;
            }
            if (this.IsPlayerDead)
            {
                return BattleData.ResultType.Lose;
            }
            if (this.IsEnemyDead)
            {
                return BattleData.ResultType.Win;
            }
            if (!this.IsPlayerDead && !this.IsEnemyDead)
            {
                int playerTurrets = this.Factions.CalculateRemainingTurrets(this.PlayerFaction);
                int enemyTurrets = this.Factions.CalculateRemainingTurrets(this.EnemyFaction);
                if (playerTurrets == enemyTurrets)
                {
                    return BattleData.ResultType.Draw;
                }
                if (playerTurrets > enemyTurrets)
                {
                    return BattleData.ResultType.Win;
                }
            }
            return BattleData.ResultType.Lose;
        }

        /// <summary>
        /// The player wins only when the boss template and every other enemy are gone; any survivor
        /// means a loss, including when time ran out.
        /// </summary>
        private BattleData.ResultType CalculateKillBossModeResult()
        {
            if (this.Characters.IsCharacterOfTypeAlive("HORDE_MODE_BOSS"))
            {
                return BattleData.ResultType.Lose;
            }
            if (this.Characters.IsAnyEnemyAlive(this.PlayerFaction))
            {
                return BattleData.ResultType.Lose;
            }
            return BattleData.ResultType.Win;
        }

        /// <summary>
        /// Winning needs every enemy dead when the battle ends; one survivor makes it a loss.
        /// </summary>
        private BattleData.ResultType CalculateSurviveHordeModeResult()
        {
            if (this.Characters.IsAnyEnemyAlive(this.PlayerFaction))
            {
                return BattleData.ResultType.Lose;
            }
            return BattleData.ResultType.Win;
        }

        internal void CharacterStop(int characterId)
        {
            CharacterGameplayController characterGameplayController = this.Characters.FindCharacterController(characterId);
            if (characterGameplayController == null)
            {
                return;
            }
            characterGameplayController.Stop();
        }

        internal void LookAt(int characterId, Vector3 target)
        {
            CharacterGameplayController characterGameplayController = this.Characters.FindCharacterController(characterId);
            if (characterGameplayController == null)
            {
                return;
            }
            characterGameplayController.LookAt(target);
        }

        /// <summary>
        /// Casts a spell for a faction; an unknown faction logs an error and casts nothing. The
        /// spell starts at the current network time. For the player's faction, water cost and
        /// reward are read from the character definition under the same spell type, and the card is
        /// swapped for the next one. Enemy casts change nothing local and are reported as not
        /// consuming resources.
        /// </summary>
        internal void CastSpell(int guid, string spellType, int level, Vector3 initialPosition, Vector3 targetPosition, int factionId, bool drawCard = true, bool consumeResources = true)
        {
            IFaction faction = this.Factions.FindFaction(factionId);
            ZombiesWarCharacterStaticModel spellDefinition = this.Spells.FindDefinition(spellType);
            bool hasConsumedResources = consumeResources;
            if (faction == null)
            {
                Debug.LogError("Spell " + spellType + " could not be casted because there is no faction with id " + factionId);
                return;
            }
            SpellGameplayController pSpellController = this.Spells.Cast(guid, this.Network.Time, spellType, level, initialPosition, targetPosition, faction);
            if (faction == this.PlayerFaction)
            {
                ZombiesWarCharacterStaticModel characterDefinition = this.Characters.FindDefinition(spellType);
                if (consumeResources)
                {
                    this.Resources.SpendWater(characterDefinition.WaterCost);
                    this.Resources.AddWater(characterDefinition.WaterReward);
                }
                if (drawCard)
                {
                    this.Deck.RemoveCardFromHand(spellDefinition);
                    this.Deck.DrawNextCard();
                }
            }
            else
            {
                hasConsumedResources = false;
            }
            this.MessageBus.Notify(new SpellCastedEvent(pSpellController, hasConsumedResources));
        }

        private void SetupSpawnAreas()
        {
            // Only the player's spawn area takes input, raycasting through the player's camera;
            // the enemy's area is disabled.
            this.PlayerFaction.SpawnArea.RaycastCamera = this.PlayerFaction.Camera;
            this.PlayerFaction.SpawnArea.Enable();
            this.EnemyFaction.SpawnArea.Disable();
        }

        private void SetupLighting()
        {
            // Lighting is rotated from the local player's side settings, so each client lights the
            // scene for its own side.
            this.SceneSettings.LightContainer.rotation = Quaternion.Euler(this._playerSettings.LightRotation);
        }

        private void SetupGlobalArea()
        {
            this.SceneSettings.ScenePlane.RaycastCamera = this.PlayerFaction.Camera;
        }

        /// <summary>
        /// Keeps the main camera's object before turning it off, since Camera.main cannot find a
        /// deactivated camera later; it needs an active main camera when called.
        /// </summary>
        public void SwapToPlayerCamera()
        {
            this._mainCamera = Camera.main.gameObject;
            Camera.main.gameObject.SetActive(false);
            this._playerSettings.Camera.gameObject.SetActive(true);
            this._enemySettings.Camera.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores the stored main camera if there is one, else whatever Camera.main finds, and
        /// turns off both side cameras.
        /// </summary>
        public void SwapToGeneralCamera()
        {
            if (this._mainCamera != null)
            {
                this._mainCamera.SetActive(true);
            }
            else if (Camera.main != null)
            {
                Camera.main.gameObject.SetActive(true);
            }
            this._playerSettings.Camera.gameObject.SetActive(false);
            this._enemySettings.Camera.gameObject.SetActive(false);
        }

        /// <summary>
        /// Ticks run only while IsPlaying. Spawn areas and the scene plane keep ticking during a
        /// pause so input areas stay responsive, while deck, characters, domination areas, resources, spells, phases,
        /// explosions, spawn areas and the bot freeze and ElapsedTime stops growing.
        /// </summary>
        private void Update()
        {
            // Network time and frame delta are read once so every tick in the frame gets the same
            // values.
            double networkTime = this.Network.Time;
            float deltaTime = Time.deltaTime;
            if (this.IsPlaying)
            {
                ((ITickable)this.PlayerFaction.SpawnArea).Tick(networkTime, deltaTime);
                ((ITickable)this.EnemyFaction.SpawnArea).Tick(networkTime, deltaTime);
                this.SceneSettings.ScenePlane.Tick(networkTime, deltaTime);
                if (!this.IsPaused)
                {
                    // The clock advances by the frame delta, so 60 frames of about 0.0167 seconds
                    // add about one second.
                    this.ElapsedTime += deltaTime;
                    this.Deck.Tick(networkTime, deltaTime);
                    this.Characters.Tick(networkTime, deltaTime);
                    this.Areas.Tick(networkTime, deltaTime);
                    this.Resources.Tick(networkTime, deltaTime);
                    this.Spells.Tick(networkTime, deltaTime);
                    this.Phases.Tick(networkTime, deltaTime);
                    this.Explosions.Tick(networkTime, deltaTime);
                    this.SpawnAreas.Tick(networkTime, deltaTime);
                    if (this._battleData.IsBot)
                    {
                        this.Bot.Tick(networkTime, deltaTime);
                    }
                }
            }
        }

        /// <summary>
        /// Set in Awake and cleared in OnDestroy.
        /// </summary>
        public static BattleController instance;

        /// <summary>
        /// Assigned in the inspector; Replay is replaced with a new instance in Initialize.
        /// </summary>
        [Header("Controllers")]
        public FactionsController Factions;
        public NetworkController Network;
        public CharactersController Characters;
        public SpellsController Spells;
        public BattleResourcesController Resources;
        public DeckController Deck;
        public AreasController Areas;
        public PhasesController Phases;
        public VisualEffectsController VisualEffects;
        public ExplosionsController Explosions;
        public BotController Bot;
        public SpawnAreasController SpawnAreas;
        public ReplayController Replay;

        [Inject]
        private IAnalyticsProvider _analytics;

        [Inject]
        private ZombiesWarUserController _userController;

        [Inject]
        private BattleSystem _battleSystem;

        /// <summary>
        /// Hidden in the inspector, so it must be set from code; while it is null, FinishBattleFlow
        /// calls FinishGame directly.
        /// </summary>
        [HideInInspector]
        public PlayMakerFSM PlayMakerFsm;

        [Header("UI")]
        [SerializeField]
        private BattleMenu _battleMenu;

        [SerializeField]
        private GameObject _overlayUi;

        public MissionObjectivePopup _missionObjectivePopup;

        /// <summary>
        /// Set only by OnVehicleDies and read by the normal-mode result rules.
        /// </summary>
        [HideInInspector]
        public bool IsPlayerDead;

        [HideInInspector]
        public bool IsEnemyDead;

        private BattleData _battleData;

        private GameSettings _gameSettings;

        private zaltanix.kernel.Kernel _kernel;

        /// <summary>
        /// Chosen in Initialize from the side numbers; spawning, cameras and lighting read them.
        /// </summary>
        private SceneSettings.PlayerSettings _playerSettings;

        private SceneSettings.PlayerSettings _enemySettings;

        /// <summary>
        /// Stores the main camera's object while the player camera is active so it can be switched
        /// back on.
        /// </summary>
        private GameObject _mainCamera;

        private CallFactory _callFactory;

        private ZombieWarGameSettings _zombieWarGameSettings;

        private ZombiesWarUserModel _player;

        private ChaptersSystem _chaptersSystem;

        private int _entitiesCount = 1;

        /// <summary>
        /// Each death with a known template raises this event with the dead unit's model;
        /// characters, turrets and vehicles then also raise their own subclass carrying the same
        /// model.
        /// </summary>
        public class EntityDiesEvent : IMessageBusEvent
        {
            public EntityDiesEvent(CharacterGameplayModel entity)
            {
                this.Entity = entity;
            }

            public CharacterGameplayModel Entity { get; private set; }
        }

        public class CharacterDiesEvent : global::Zaltanix.ZombiesWar.Controllers.Battle.BattleController.EntityDiesEvent
        {
            public CharacterDiesEvent(CharacterGameplayModel character) : base(character)
            {
            }
        }

        public class TurretDiesEvent : global::Zaltanix.ZombiesWar.Controllers.Battle.BattleController.EntityDiesEvent
        {
            public TurretDiesEvent(CharacterGameplayModel turret) : base(turret)
            {
            }
        }

        public class VehicleDiesEvent : global::Zaltanix.ZombiesWar.Controllers.Battle.BattleController.EntityDiesEvent
        {
            public VehicleDiesEvent(CharacterGameplayModel vehicle) : base(vehicle)
            {
            }
        }
    }
}
