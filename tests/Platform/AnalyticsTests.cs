using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zaltanix.Assets.Tests.Analytics;
using Zaltanix.Game.Installers;
using Zaltanix.Tests.Analytics;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zenject;

namespace Zaltanix.Tests.Platform
{
    [Collection("Engine")]
    public class AnalyticsTests : IDisposable
    {
        private readonly List<string> _log = new List<string>();
        private GameBoot _game;

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            _game?.Dispose();
        }

        private void OnLog(string text, string stack, LogType type) => _log.Add(text);

        [Fact]
        public void TheAnalyticsTestSceneReportsPassForResourceNamesEventsAndAppsFlyer()
        {
            Engine.Reset();
            IntegrationTest.Results.Clear();
            Engine.RegisterScene("TestAnalyticsController", () =>
            {
                var context = Engine.CreateSceneObject<SceneContext>();
                context.Installers = new MonoInstaller[] { Engine.CreateSceneObject<DIAnalyticsInstaller>() };
                Engine.CreateSceneObject<TestGameAnalyticsResourceNames>();
                Engine.CreateSceneObject<TestGameAnalytics>();
                Engine.CreateSceneObject<TestAppsFlyer>();
            });
            SceneManager.LoadScene("TestAnalyticsController");

            Engine.Run(2);

            Assert.Equal(
                new[] { "TestAppsFlyer:True", "TestGameAnalytics:True", "TestGameAnalyticsResourceNames:True" },
                IntegrationTest.Results.Select(r => r.Test + ":" + r.Passed + r.Message).OrderBy(s => s));
        }

        [Fact]
        public void AWonBotBattleSendsItsResultEventAsAWin()
        {
            // One seed for the draws: FIREBALL, which takes more HP than the enemy truck has, is dealt into the hand.
            UnityEngine.Random.InitState(1);
            _game = new GameBoot();
            Application.logMessageReceived += OnLog;
            Program.Run("press MainMenu GoFightNetwork".Split(' '));
            GameBoot.Until(() => BattleController.instance != null && BattleController.instance.IsReady, 600);
            var battle = BattleController.instance;
            GameBoot.Until(() => battle.Deck.CardsInHand.Count(card => card != null) == 3, 150);
            Engine.Run(60);

            // The fireball dragged onto the enemy truck fells it: the battle is won and its result event says so.
            int slot = battle.Deck.CardsInHand.ToList().IndexOf(battle.Spells.FindDefinition("FIREBALL"));
            Program.Run($"drag Card{slot}/_draggableWidget 940 960".Split(' '));
            var data = ProjectContext.Instance.Container.Resolve<BattleData>();
            GameBoot.Until(() => data.BattleFinished, 120);
            Assert.Equal(BattleData.ResultType.Win, data.Result);
            Assert.Single(_log, "#GameAnalytics# Design PVP:RESULT_BOT:0:Win");
        }
    }
}
