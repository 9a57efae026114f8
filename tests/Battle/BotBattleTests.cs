using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using BehaviorDesigner.Runtime;
using Game.Scripts.Installers;
using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.PlayMaker.Actions;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Xunit;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using zaltanix.game;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Game;
using Zaltanix.Game.Installers;
using Zaltanix.Messaging;
using Zaltanix.ZombieWar.Settings;
using Zaltanix.ZombiesWar.Ai.Conditionals;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Gameplay.Attack;
using Zaltanix.ZombiesWar.Gameplay.Movement;
using Zaltanix.ZombiesWar.Gameplay.Sight;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Settings.Battle;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Data;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Ui.Notifications;
using ZombiesWar.Ui.Notifications;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Utils.Input;
using Zenject;
using ZombiesWar.Systems;
using Object = UnityEngine.Object;
using Plane = Zaltanix.ZombiesWar.Utils.Input.Plane;

namespace Zaltanix.Tests.Battle
{
    [Collection("Engine")]
    public class BotBattleTests : IDisposable
    {
        private static GameServerProcess _server;

        /// <summary>What the scene's context holds besides the game's own installers: buses, server calls, settings.</summary>
        public class ServicesInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Container.BindAllInterfacesAndSelf<MessageBus>().AsSingle();
                Container.Bind<CoreServerSettings>().FromInstance(new CoreServerSettings { url = _server.Url });
                Container.Bind<ServerTimeController>().AsSingle();
                Container.Bind<CallFactory>().AsSingle();
                Container.Bind<GameSettings>().FromInstance(ScriptableObject.CreateInstance<ZombieWarGameSettings>());
                Container.Bind<zaltanix.kernel.Kernel>().FromInstance(Object.FindObjectOfType<zaltanix.kernel.Kernel>());
            }
        }

        /// <summary>The menu that listens to the match (MenuMultiplayerEvents) has nothing to show here.</summary>
        public class MultiplayerEvents : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) => null;
        }

        private const string PlayerData = @"{
            'main_player': { 'id': 'MAIN_PLAYER', 'templateId': 'MAIN_PLAYER', 'level': 1 },
            'characters': {
                'SOLDIER': { 'id': 'SOLDIER', 'templateId': 'SOLDIER', 'level': 1 },
                'SOLDIER_ELITE': { 'id': 'SOLDIER_ELITE', 'templateId': 'SOLDIER_ELITE', 'level': 1 },
                'ZOMBIE': { 'id': 'ZOMBIE', 'templateId': 'ZOMBIE', 'level': 1 } } }";

        private const string Squads = "{ 'squads': [['SOLDIER', 'SOLDIER_ELITE', 'ZOMBIE', 'SOLDIER', 'ZOMBIE', 'SOLDIER']] }";

        public BotBattleTests()
        {
            Engine.Reset();
            _server = new GameServerProcess();
        }

        public void Dispose()
        {
            _server.Dispose();
            Engine.Reset();
        }

        private static void Set(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info == null) continue;
                info.SetValue(target, value);
                return;
            }
            throw new ArgumentException(field);
        }

        /// <summary>A unit prefab as the game's would be: controller, view, body, attack and, for units that think, sight and a tree.</summary>
        private static GameObject Unit(string type, bool thinks)
        {
            var go = new GameObject(type);
            go.SetActive(false);
            var body = go.AddComponent<Rigidbody>();
            var collider = go.AddComponent<SphereCollider>();
            collider.radius = 0.5f;
            var view = go.AddComponent<CharacterGameplayView>();
            Set(view, "_body", body);
            Set(view, "_collider", collider);
            go.AddComponent<Movable>();
            var attack = go.AddComponent<ContinuosAttackPerformer>();
            attack.TicksPerSecond = 4;
            attack.TimeToMaxDamage = 1;
            Set(attack, "_fireParticles", new ParticleSystem[0]);
            var controller = go.AddComponent<CharacterGameplayController>();
            controller.View = view;
            if (thinks)
            {
                var sight = go.AddComponent<FieldOfView>();
                sight.MaxTargets = 32;
                Set(sight, "_targetsMask", (LayerMask)(-1));
                var tree = go.AddComponent<BehaviorTree>();
                foreach (var operation in new[] { TargetOperation.TYPE_OPERATION.SEARCH_NEW_TARGET, TargetOperation.TYPE_OPERATION.CHASE,
                    TargetOperation.TYPE_OPERATION.CHECK_CURRENT_TARGET_ON_RANGE, TargetOperation.TYPE_OPERATION.ATTACK })
                {
                    tree.RootTasks.Add(new TargetOperation { operation = operation });
                }
                var ai = go.AddComponent<CharacterAIController>();
                Set(ai, "Tree", tree);
                Set(ai, "FieldOfView", sight);
                controller.AI = ai;
            }
            else
            {
                // A unit that does not think has no AI: a destroyed one reads as none, and no placeholder fills it.
                controller.AI = go.AddComponent<CharacterAIController>();
                Object.Destroy(controller.AI);
            }
            return go;
        }

        private static SceneSettings.PlayerSettings Side(float x)
        {
            var plane = Engine.CreateSceneObject<Plane>();
            plane.transform.position = new Vector3(x / 2, 0, 0);
            plane.Width = 4;
            var area = plane.gameObject.AddComponent<MouseOnPlane>();
            Set(area, "_plane", plane);
            var vehicle = new GameObject("Vehicle").transform;
            vehicle.position = new Vector3(x, 0, 0);
            return new SceneSettings.PlayerSettings
            {
                SpawnArea = area, Camera = Engine.CreateSceneObject<Camera>(), VehicleSpawnPoint = vehicle, VehicleFinalPoint = vehicle,
                TurretMounts = new Zaltanix.ZombiesWar.Gameplay.Turrets.TurretMount[0],
                FixedSpawnPoints = new Zaltanix.ZombiesWar.Gameplay.Spawn.SpawnPoint[0]
            };
        }

        private static void BuildScene()
        {
            Engine.RegisterScene("Battle", () =>
            {
                Engine.CreateSceneObject<zaltanix.kernel.Kernel>();
                Engine.CreateSceneObject<AudioSystem>();
                var user = Engine.CreateSceneObject<ZombiesWarUserController>();
                Set(user, "_initialView", user.gameObject.AddComponent<UserView>());
                var userInstaller = Engine.CreateSceneObject<DIZombiesWarUserControllerInstaller>();
                userInstaller.userController = user;
                var machine = Engine.CreateSceneObject<MultiplayerMachine>();
                machine.eventReceiver = DispatchProxy.Create<IMultiplayerEvents, MultiplayerEvents>();

                var scene = Engine.CreateSceneObject<SceneSettings>();
                scene.PlayerA = Side(-6);
                scene.PlayerB = Side(6);
                scene.ScenePlane = scene.PlayerA.SpawnArea;
                var battle = Engine.CreateSceneObject<BattleController>();
                var pool = Engine.CreateSceneObject<PoolByType>();
                Set(pool, "_prefabs", new[]
                {
                    new PoolByType.PrefabByType { type = "TRUCK", prefab = Unit("TRUCK", false) },
                    new PoolByType.PrefabByType { type = "SOLDIER", prefab = Unit("SOLDIER", true) },
                    new PoolByType.PrefabByType { type = "ZOMBIE", prefab = Unit("ZOMBIE", true) },
                });
                var characters = Engine.CreateSceneObject<CharactersController>();
                Set(characters, "_charactersPool", pool);
                var bar = new GameObject("HealthBar");
                bar.SetActive(false);
                bar.AddComponent<HealthBar>();
                var bars = Engine.CreateSceneObject<ObjectPool>();
                Set(bars, "_prefab", bar);
                Set(characters, "_healthBarPool", bars);
                var factions = Engine.CreateSceneObject<FactionsController>();
                factions.PlayerFactionSettings.HealthBar = Engine.CreateSceneObject<HealthBar>();
                factions.EnemyFactionSettings.HealthBar = Engine.CreateSceneObject<HealthBar>();
                var resources = Engine.CreateSceneObject<BattleResourcesController>();
                resources.Water = new BattleResourcesController.Resource
                {
                    AmountLabel = Engine.CreateSceneObject<TextMeshProUGUI>(), PreciseAmountSlider = Engine.CreateSceneObject<Slider>(),
                    RoundedAmountSlider = Engine.CreateSceneObject<Slider>(), HighlightSlider = Engine.CreateSceneObject<Slider>()
                };
                var deck = Engine.CreateSceneObject<DeckController>();
                var card = Engine.CreateSceneObject<CardWidget>();
                card.gameObject.SetActive(false);
                var cards = Engine.CreateSceneObject<ObjectPool>();
                Set(cards, "_prefab", card.gameObject);
                Set(deck, "_cardWidgetsPool", cards);
                var hand = new DeckController.CardContainer[4];
                for (int i = 0; i < hand.Length; i++) hand[i] = new DeckController.CardContainer { Parent = Engine.CreateSceneObject<RectTransform>() };
                Set(deck, "_cardsInHandContainers", hand);
                Set(deck, "_nextCardContainer", new DeckController.CardContainer { Parent = Engine.CreateSceneObject<RectTransform>() });
                // The phase notifications are UI: they sit on RectTransforms.
                Engine.CreateSceneObject<RectTransform>().gameObject.AddComponent<TimeRunningOutNotification>();
                Engine.CreateSceneObject<RectTransform>().gameObject.AddComponent<zaltanix.ui.Notifications.DoubleResourcesPhaseNotification>();
                Engine.CreateSceneObject<RectTransform>().gameObject.AddComponent<OvertimePhaseNotification>();
                var battleInstaller = Engine.CreateSceneObject<DIBattleInstaller>();
                Set(battleInstaller, "_battleController", battle);

                var context = Engine.CreateSceneObject<SceneContext>();
                context.Installers = new MonoInstaller[]
                {
                    Engine.CreateSceneObject<ServicesInstaller>(),
                    Engine.CreateSceneObject<DIGameDataInstaller>(),
                    Engine.CreateSceneObject<DIWarehousesInstaller>(),
                    Engine.CreateSceneObject<DIItemInstaller>(),
                    Engine.CreateSceneObject<DIPlayerInstaller>(),
                    Engine.CreateSceneObject<DISalesInstaller>(),
                    Engine.CreateSceneObject<DIQuestsSystemInstaller>(),
                    Engine.CreateSceneObject<DIStatisticsInstaller>(),
                    Engine.CreateSceneObject<DIAnalyticsInstaller>(),
                    Engine.CreateSceneObject<DIPlatformInstaller>(),
                    userInstaller,
                    Engine.CreateSceneObject<DISystemsInstaller>(),
                    battleInstaller
                };
            });
        }

        /// <summary>Sends the call and runs frames until its reply comes back on the frame loop.</summary>
        private static bool Send(CallBase call)
        {
            bool? ok = null;
            call.Call(reply => ok = true, reply => ok = false);
            Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return ok.HasValue; }));
            return ok.Value;
        }

        [Fact]
        public void ABotArenaBattleIsPlayedToItsResultAndReportedToTheServer()
        {
            BuildScene();
            SceneManager.LoadScene("Battle");
            var container = Object.FindObjectOfType<SceneContext>().Container;
            // The player's cards and squad, as the server's reply would sync them.
            var dynamicModel = container.Resolve<ZombiesWarGameDynamicModel>("localplayer");
            JsonConvert.PopulateObject(PlayerData, dynamicModel);
            dynamicModel.Init();
            var player = container.Resolve<ZombiesWarUserModel>("localplayer");
            JsonConvert.PopulateObject(Squads, player);

            var battleSystem = container.Resolve<BattleSystem>();
            battleSystem.BattleArenaBotMatch("ARENA_1", "BattleZone1");
            var data = container.Resolve<BattleData>();
            Assert.True(data.IsBot);
            // The matchmaking FSM's part: it starts the machine, prepares the bot match and sends ready.
            var machine = MultiplayerMachine.instance;
            machine.SetMachineStarted();
            machine.StartBot();
            machine.SendReady();
            // The shipped data has too few cards for a hand of four; this bot plays zombies.
            data.Bot.Deck = new[] { "ZOMBIE", "ZOMBIE", "ZOMBIE", "ZOMBIE" };

            // The player signs in, and the bot match's start call gets its battle token, as the menus do.
            var callFactory = container.Resolve<CallFactory>();
            Assert.True(Send(callFactory.Create<CallUserRegister>()));
            var start = callFactory.Create<CallBattleStartSolo>();
            start.Elo = data.Bot.Elo;
            start.arena = data.arenaId;
            Assert.True(Send(start));
            data.LastBattleToken = start.lastBattleToken;
            JsonConvert.PopulateObject(Squads, player);

            // The level FSM's part: vehicles, factions, the opening hand, then the battle starts.
            data.PlayerVehicleType = data.EnemyVehicleType = "TRUCK";
            var battle = BattleController.instance;
            // The level FSM as TaskStartBattle hands it over: FINISH_BATTLE leads to its FinishBattle action.
            var finish = new FinishBattle();
            container.Inject(finish);
            var level = new GameObject("LocalGameActions").AddComponent<PlayMakerFSM>();
            level.Fsm.States = new[] { new FsmState { Name = "Battle" }, new FsmState { Name = "Finish", Actions = new FsmStateAction[] { finish } } };
            level.Fsm.GlobalTransitions = new[] { new FsmTransition { FsmEvent = new FsmEvent("ZOMBIEWAR / FINISH_BATTLE"), ToState = "Finish" } };
            battle.PlayMakerFsm = level;
            Assert.True(battle.IsInitialized);
            battle.CreateFactions();
            battle.CreateInitialHand();
            battle.StartGame();
            Engine.Run(10);

            // The player plays a soldier card as CardWidget does: a spawn RPC toward the enemy vehicle.
            float water = battle.Resources.Water.CurrentAmount;
            var target = battle.EnemyFaction.MainVehicle.transform.position;
            battle.Network.photonView.RPC("RPCSpawnCharacter", PhotonTargets.All, battle.Characters.GenerateGUID(battle.PlayerFaction),
                battle.PlayerFaction.Id, "SOLDIER", 1, new Vector3(-2, 0, 0), Vector3.right, target, battle.Network.NextSafeTime, true, true);
            Assert.True(Engine.RunUntil(() => battle.Characters.Any(c => c.Model.TemplateId == "SOLDIER")));
            Assert.InRange(battle.Resources.Water.CurrentAmount, water - 2.1f, water - 1.9f);
            var soldier = battle.Characters.First(c => c.Model.TemplateId == "SOLDIER");
            float startX = soldier.transform.position.x;

            Assert.True(Engine.RunUntil(() => battle.Characters.Any(c => c.Model.Faction == battle.EnemyFaction && c.Model.Template.Type == ECardType.Character), 600));
            Assert.True(Engine.RunUntil(() => soldier.transform.position.x > startX + 1, 600));
            // Units fight until a vehicle falls; the battle then finishes with a result and reports it to the server.
            int elo = player.elo.Value, gold = player.resources["gold"].Value;
            Assert.True(Engine.RunUntil(() => data.BattleFinished, 30 * 90));
            Assert.True(battle.IsEnemyDead || battle.IsPlayerDead);
            Assert.Equal(battle.IsEnemyDead ? (battle.IsPlayerDead ? BattleData.ResultType.Draw : BattleData.ResultType.Win) : BattleData.ResultType.Lose, data.Result);
            Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return player.elo.Value != elo || player.resources["gold"].Value != gold; }));
        }
    }
}
