using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Game.Scripts.Installers;
using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.PlayMaker.Actions;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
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
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.User;
using Zenject;
using ZombiesWar.Systems;
using Object = UnityEngine.Object;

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

        private static void BuildScene()
        {
            Engine.RegisterScene("Battle", () =>
            {
                Engine.CreateSceneObject<zaltanix.kernel.Kernel>();
                Engine.CreateSceneObject<AudioSystem>();
                var user = Engine.CreateSceneObject<ZombiesWarUserController>();
                GameScenes.Set(user, "_initialView", user.gameObject.AddComponent<UserView>());
                var userInstaller = Engine.CreateSceneObject<DIZombiesWarUserControllerInstaller>();
                userInstaller.userController = user;
                var machine = Engine.CreateSceneObject<MultiplayerMachine>();
                machine.eventReceiver = DispatchProxy.Create<IMultiplayerEvents, MultiplayerEvents>();

                GameScenes.BattleField();
                var battle = Engine.CreateSceneObject<BattleController>();
                var battleInstaller = Engine.CreateSceneObject<DIBattleInstaller>();
                GameScenes.Set(battleInstaller, "_battleController", battle);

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
            // One seed for the bot's and the deck's draws, so the battle plays the same way each run.
            UnityEngine.Random.InitState(1);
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
            // This bot plays zombies only, so its units are soon on the field.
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
            // Units fight until a vehicle falls or the time runs out; the battle then finishes with a result and reports it to the server.
            int elo = player.elo.Value, gold = player.resources["gold"].Value;
            Assert.True(Engine.RunUntil(() => data.BattleFinished, 30 * 250));
            Assert.True(battle.IsEnemyDead || battle.IsPlayerDead);
            Assert.Equal(battle.IsEnemyDead ? (battle.IsPlayerDead ? BattleData.ResultType.Draw : BattleData.ResultType.Win) : BattleData.ResultType.Lose, data.Result);
            Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return player.elo.Value != elo || player.resources["gold"].Value != gold; }));
        }
    }
}
