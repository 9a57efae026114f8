/*
 * A "Data" scene binds static data read from the shipped GameStaticModel resource, along with the
 * warehouse and player installers; the tests then check how warehouses link objects by id. A
 * character gets its evolution target only once that target is registered and pending references
 * are resolved, and a player's owned ids resolve to registered characters. The character factory
 * attaches only inventories it finds in the warehouse and takes the fragments needed to evolve
 * from the next level. Engine.Reset before and after each test discards the scene.
 */
using System;
using System.Collections.Generic;
using Game.Scripts.Installers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using zaltanix.core.model.character;
using zaltanix.corebase;
using zaltanix.game;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.ZombiesWar.Characters;
using Zenject;
using GameStaticModel = Zaltanix.Game.GameStaticModel;

namespace Zaltanix.Tests.Data
{
    [Collection("Engine")]
    public class WarehouseTests : IDisposable
    {
        /// <summary>
        /// Read once for the class and shared by the installer and by the template parsed in the
        /// second test.
        /// </summary>
        private static readonly string StaticData = Resources.Load<TextAsset>("GameStaticModel").text;

        public WarehouseTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        /// <summary>
        /// Deserializes a fresh GameStaticModel each time the scene installs and binds it as
        /// IGameStaticModel.
        /// </summary>
        public class StaticDataInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Container.Bind<IGameStaticModel>().FromInstance(JsonConvert.DeserializeObject<GameStaticModel>(StaticData));
            }
        }

        private static DiContainer LoadDataScene()
        {
            // The scene callback assigns context while LoadScene builds the scene, before the
            // container is returned.
            SceneContext context = null;
            Engine.RegisterScene("Data", () =>
            {
                context = Engine.CreateSceneObject<SceneContext>();
                context.Installers = new MonoInstaller[]
                {
                    Engine.CreateSceneObject<StaticDataInstaller>(),
                    Engine.CreateSceneObject<DIWarehousesInstaller>(),
                    Engine.CreateSceneObject<DIPlayerInstaller>()
                };
            });
            SceneManager.LoadScene("Data");
            return context.Container;
        }

        /// <summary>
        /// Builds a character from the shipped template, a dynamic model with the given level and
        /// fragments, the shipped leveling table and no inventories; it is not registered anywhere.
        /// </summary>
        private static Character Owned(IGameStaticModel data, string id, int level = 0, int fragments = 0)
        {
            var owned = new CharacterDynamicModel { id = id, templateId = id, level = level, fragments = fragments };
            return new Character(data.GetCharacter(id), owned, data.GetLeveling(), new Dictionary<string, Inventory>());
        }

        [Fact]
        public void ShippedCharacterLinksItsEvolutionTargetOnceRegisteredAndPlayerLinksItsOwnedCharacters()
        {
            var container = LoadDataScene();
            var data = container.Resolve<IGameStaticModel>();
            var characters = container.Resolve<CharacterWarehouse>();
            Assert.Same(characters, container.Resolve<IWarehouse<Character>>());

            var soldier = Owned(data, "SOLDIER");
            characters.Register("SOLDIER", soldier);
            // SOLDIER_ELITE is not registered yet, so resolving leaves the soldier's evolution
            // target null.
            characters.ResolvePending();
            Assert.Null(soldier.EvolutionTarget);

            var elite = Owned(data, "SOLDIER_ELITE");
            characters.Register("SOLDIER_ELITE", elite);
            characters.ResolvePending();
            // Resolving again once the target is registered fills in the link on the character
            // registered earlier.
            Assert.Same(elite, soldier.EvolutionTarget);
            Assert.Null(elite.EvolutionTarget);

            var player = container.Resolve<Player>();
            // The player is given only ids here; they become characters only when its warehouse
            // resolves references.
            player.Init(new PlayerDynamicModel { id = "p1", ownedCharactersId = new[] { "SOLDIER", "SOLDIER_ELITE" } });
            var players = container.Resolve<IWarehouse<Player>>();
            players.Register("p1", player);
            players.ResolveAllReferences();
            Assert.Equal(new[] { soldier, elite }, player.OwnedCharacters);
        }

        [Fact]
        public void FactoryJoinsTheContainersInventoriesAndEvolutionNeedsTheNextLevelsFragments()
        {
            var container = LoadDataScene();
            var data = (GameStaticModel)container.Resolve<IGameStaticModel>();
            var backpack = new Inventory();
            backpack.Init(data.GetInventory("BACKPACK"), new InventoryDynamicModel { id = "inv1", templateId = "BACKPACK" },
                container.Resolve<ItemWarehouse>(), null);
            container.Resolve<IWarehouse<Inventory>>().Register("inv1", backpack);

            var template = JObject.Parse(StaticData)["characters"]["SOLDIER"].ToObject<ZombiesWarCharacterStaticModel>();
            var factory = container.Instantiate<ZombiesWarCharacterFactory>();
            // No inventory is registered under "lost", so only BACKPACK ends up in the character's
            // inventory map.
            var owned = new ZombiesWarCharacterDynamicModel { id = "SOLDIER", templateId = "SOLDIER", level = 1, fragments = 15, inventories = new[] { "inv1", "lost" } };
            var soldier = factory.CreateZombieWarCharacter(template, owned);

            Assert.Same(backpack, soldier.Inventories["BACKPACK"]);
            Assert.Single(soldier.Inventories);
            // The soldier is level 1 and needs 20 fragments, the next level's requirement; its 15
            // fall short.
            Assert.Equal(20, soldier.RequiredFragmentsToEvolve);
            Assert.False(soldier.ReadyToEvolve);
            // ReadyToEvolve reflects the owned model's fragments when read, so raising them to 20
            // makes it true without rebuilding the character.
            owned.fragments = 20;
            Assert.True(soldier.ReadyToEvolve);
            Assert.Equal(145, soldier.FullTemplate.SpellHealAmount[2]);
        }
    }
}
