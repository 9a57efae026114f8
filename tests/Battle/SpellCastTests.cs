using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using zaltanix.taskmanager;
using Zenject;

[Collection("Engine")]
public class SpellCastTests : IDisposable
{
    private readonly List<string> _log = new List<string>();
    private GameBoot _game;

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        _game.Dispose();
    }

    private void OnLog(string text, string stack, LogType type) => _log.Add(text);

    [Fact]
    public void ThePlayersFireballDraggedOntoTheEnemyTruckTakesItsDamageOffTheTrucksHpAndTheWonBattlesResultEventSaysSo()
    {
        // One seed for the draws: FIREBALL is dealt into the hand.
        UnityEngine.Random.InitState(2);
        _game = new GameBoot();
        Application.logMessageReceived += OnLog;
        Engine.Run(10);
        Program.Run("press MainMenu GoFightNetwork".Split(' '));
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return BattleController.instance != null && BattleController.instance.IsReady; }, 600));

        // The hand is dealt, its slots open once the last card is in, and the water covers the spell's cost.
        var battle = BattleController.instance;
        var fireball = battle.Spells.FindDefinition("FIREBALL");
        Assert.True(Engine.RunUntil(() => battle.Deck.CardsInHand.Count(card => card != null) == 3, 150));
        Engine.Run(60);
        Assert.True(battle.Resources.Water.CurrentAmount >= fireball.WaterCost);
        int slot = battle.Deck.CardsInHand.ToList().IndexOf(fireball);
        var truck = battle.EnemyFaction.MainVehicle;
        float hp = truck.Model.Hp;

        // Screen x 940, y 960 is the enemy truck under the camera; the spell flies there for its casting time.
        Program.Run($"drag Card{slot}/_draggableWidget 940 960".Split(' '));
        Engine.Run(10);
        Assert.Equal(hp, truck.Model.Hp);
        Assert.True(Engine.RunUntil(() => truck.Model.Hp < hp, 60));
        Assert.Equal(hp - fireball.Damage[battle.Characters.FindInstance("FIREBALL").level], truck.Model.Hp);

        // The damage fells the truck: the battle is won, and the analytics' result event says so.
        var data = ProjectContext.Instance.Container.Resolve<BattleData>();
        GameBoot.Until(() => data.BattleFinished, 120);
        Assert.Equal(BattleData.ResultType.Win, data.Result);
        Assert.Single(_log, "#GameAnalytics# Design PVP:RESULT_BOT:0:Win");
    }
}
