/*
 * Boots the game's project context, resolves its static model and its "localplayer" dynamic model,
 * and fills the dynamic model from a server-style JSON reply before Init. The checks then follow
 * the links this creates: the model's character warehouse is the one the container serves, the
 * chapter progress picks a level and its bot, and the static data gives bot advantages and the
 * squad size. Engine.Reset runs before and after each test so no project context carries over.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using zaltanix.corebase;
using zaltanix.game;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Game;
using Zaltanix.Game.Installers;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar.Gameplay;
using Zenject;
using Character = zaltanix.core.model.character.Character;

namespace Zaltanix.Tests.Data
{
    [Collection("Engine")]
    public class GameDataBootTests : IDisposable
    {
        // The player's part of a server reply, as the server calls sync it into the "localplayer" model.
        private const string PlayerData = @"{
            'main_player': { 'id': 'MAIN_PLAYER', 'templateId': 'MAIN_PLAYER', 'level': 1, 'fragments': 120 },
            'characters': {
                'SOLDIER': { 'id': 'SOLDIER', 'templateId': 'SOLDIER', 'level': 1, 'fragments': 15, 'inventories': ['inv1'] },
                'SOLDIER_ELITE': { 'id': 'SOLDIER_ELITE', 'templateId': 'SOLDIER_ELITE' },
                'ZOMBIE': { 'id': 'ZOMBIE', 'templateId': 'ZOMBIE' } },
            'inventories': { 'inv1': { 'id': 'inv1', 'templateId': 'BACKPACK' } },
            'players': { 'p1': { 'id': 'p1', 'ownedCharactersId': ['SOLDIER', 'ZOMBIE'] } },
            'progress': { 'pr1': { 'id': 'pr1', 'templateId': 'CHAPTER_001', 'currentLevel': 2 } } }";

        public GameDataBootTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        // The data installers as the game's project context holds them.
        private static DiContainer LoadDataScene()
        {
            // With null, the context's settings hold no server address.
            GameScenes.Project(null);
            return ProjectContext.Instance.Container;
        }

        [Fact]
        public void DataInstallersLoadTheShippedDataAndTheGamesModelsLinkIt()
        {
            var container = LoadDataScene();
            var staticModel = container.Resolve<ZombieWarGameStaticModel>();
            Assert.Same(staticModel, container.Resolve<IGameStaticModel>());
            var dynamicModel = container.Resolve<ZombiesWarGameDynamicModel>("localplayer");
            Assert.Same(dynamicModel, container.Resolve<IGameDynamicModel>("localplayer"));

            // PopulateObject writes the reply's fields into the resolved instance rather than
            // creating a new one, so the container's bindings still point at the filled model.
            JsonConvert.PopulateObject(PlayerData, dynamicModel);
            dynamicModel.Init();

            Assert.Same(dynamicModel.CharacterWarehouse.Find("SOLDIER"), container.Resolve<IWarehouse<Character>>().Find("SOLDIER"));

            // currentLevel 2 minus one gives index 1, the chapter's second level, CHAPTER_001_2.
            var level = staticModel.Chapters["CHAPTER_001"].GetLevel(dynamicModel.GetProgressLevel("CHAPTER_001") - 1);
            Assert.Equal("CHAPTER_001_2", level.Id);
            Assert.Equal(EGameMode.FightSurvivors, level.GameMode);
            Assert.Equal("BOT_CHAPTER", staticModel.BotList[level.Bot].id);

            // Advantage depends on direction: SOLDIER against ZOMBIE gives 0.6, ZOMBIE against
            // SOLDIER_ELITE gives -0.8.
            Assert.Equal(0.6f, staticModel.GetBotAdvantage("SOLDIER", "ZOMBIE"));
            Assert.Equal(-0.8f, staticModel.GetBotAdvantage("ZOMBIE", "SOLDIER_ELITE"));
            // GetConfiguration returns the base type, so it is cast to reach the game's
            // squad_size.
            Assert.Equal(4, ((ZombieWarConfigModel)staticModel.GetConfiguration()).squad_size);
        }
    }
}
