using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Game.Scripts.Installers;
using Newtonsoft.Json;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using zaltanix.buildings;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using zaltanix.ui;
using Zaltanix.Assets.Zaltanix.ZombiesWar.Calls.Sales;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Game;
using zaltanix.game;
using Zaltanix.Kernel;
using Zaltanix.Game.Installers;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Audio;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Chests;
using Zaltanix.ZombiesWar.Controllers.User;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using Zaltanix.ZombiesWar.Systems.Gacha;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zenject;
using MenuType = Zaltanix.ZombiesWar.Ui.ZombiesWarMenuProvider.MenuType;

namespace Zaltanix.Tests.Menus
{
    /// <summary>
    /// Binds what the menu scene's own objects and the project context would: the scene's provider
    /// and resource controller, the bus and the systems the menus inject.
    /// </summary>
    public class MenuSceneTestInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IMessageBus>().To<MessageBus>().AsSingle();
            Container.Bind<CallFactory>().AsSingle();
            Container.Bind<ZombiesWarChestSystem>().AsSingle();
            Container.BindFactory<GachaPrizesModel, GachaPrizeModel, GachaPrizeModel.Factory>().FromFactory<GachaPrizeFactory>();
            Container.BindFactory<GachaPrizeModel, GachaPrizeModel, GachaPrizeModel.CopyFactory>().FromFactory<GachaPrizeFactory>();
            Container.BindFactory<GachaPrizeModel, int, GachaPrizeModel, GachaPrizeModel.OverrideFactory>().FromFactory<GachaPrizeFactory>();
            Container.Bind<GachaSystem>().AsSingle();
            Container.Bind<BuildingsController>().AsSingle();
            Container.BindFactory<CallUserConvertResourceWithoutLimit, CallUserConvertResourceWithoutLimit.Factory>();
            Container.Bind<ZombiesWarMenuProvider>().FromInstance(FindObjectOfType<ZombiesWarMenuProvider>());
            Container.Bind<UserResourcesController>().FromInstance(FindObjectOfType<UserResourcesController>());
        }
    }

    [Collection("Engine")]
    public class MenuNavigationTests : IDisposable
    {
        private const string PlayerData = @"{ 'main_player': { 'id': 'MAIN_PLAYER', 'templateId': 'MAIN_PLAYER', 'level': 1, 'fragments': 120 } }";

        public MenuNavigationTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        private static void SetField(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(field);
        }

        private static T Child<T>(Component owner, string field) where T : Component
        {
            return owner.transform.Find(field).GetComponent<T>();
        }

        private static DiContainer LoadMenuScene(string serverUrl = null)
        {
            var project = ProjectContext.Instance.Container;
            project.Bind<CoreServerSettings>().FromInstance(new CoreServerSettings { url = serverUrl }).AsSingle();
            project.Bind<ServerTimeController>().AsSingle();
            project.Bind<IMessageBusGlobalSubscriber>().FromInstance(new MessageBus()).AsSingle();

            SceneContext context = null;
            Engine.RegisterScene("Menu", () =>
            {
                context = Engine.CreateSceneObject<SceneContext>();
                Engine.CreateSceneObject<ZombiesWarAudioSystem>("Audio");
                Engine.CreateSceneObject<ZombiesWarUserController>("UserController");
                Engine.CreateSceneObject<UserResourcesController>("UserResources");
                Engine.CreateSceneObject<MenuController>("MenuController");
                Engine.CreateSceneObject<ZombiesWarMenuProvider>("MenuProvider");
                Engine.CreateSceneObject<MainBar>("MainBar");
                var main = Engine.CreateSceneObject<MainMenu>("MainMenu");
                var shop = Engine.CreateSceneObject<ShopMenu>("ShopMenu");
                Engine.CreateSceneObject<LoadingPopup>("UI_LoadingPopup").gameObject.SetActive(false);
                Engine.CreateSceneObject<BuyResourcesPopup>("UI_BuyResourcesPopup").gameObject.SetActive(false);
                Engine.CreateSceneObject<BuyPremiumPopup>("UI_BuyPremiumPopup").gameObject.SetActive(false);
                // As the inspector sets them: both menus show the bar with their title, the shop
                // has its four tabs.
                SetField(main, "_needToShowMainBar", true);
                SetField(main, "_mainBarLabelKey", "main");
                SetField(shop, "_needToShowMainBar", true);
                SetField(shop, "_mainBarLabelKey", "shop");
                var tabs = new List<ShopTabButtonWidget>();
                for (int i = 0; i < 4; i++)
                {
                    var tab = new GameObject("Tab" + i).AddComponent<ShopTabButtonWidget>();
                    tab.transform.SetParent(shop.transform);
                    tabs.Add(tab);
                }
                SetField(shop, "tabWidgets", tabs);
                foreach (var menu in new BasicMenu[] { main, shop })
                {
                    menu.gameObject.SetActive(false);
                }
                context.Installers = new MonoInstaller[]
                {
                    Engine.CreateSceneObject<DIAnalyticsInstaller>(),
                    Engine.CreateSceneObject<DIGameDataInstaller>(),
                    Engine.CreateSceneObject<DIWarehousesInstaller>(),
                    Engine.CreateSceneObject<DIItemInstaller>(),
                    Engine.CreateSceneObject<DIPlayerInstaller>(),
                    Engine.CreateSceneObject<DISalesInstaller>(),
                    Engine.CreateSceneObject<DIQuestsSystemInstaller>(),
                    Engine.CreateSceneObject<DIStatisticsInstaller>(),
                    Engine.CreateSceneObject<DIPlatformInstaller>(),
                    Engine.CreateSceneObject<DIZombiesWarUserControllerInstaller>(),
                    Engine.CreateSceneObject<MenuSceneTestInstaller>()
                };
            });
            SceneManager.LoadScene("Menu");
            Engine.Step();
            return context.Container;
        }

        [Fact]
        public void MainMenuToTheShopAndBackKeepsTheStackAndTheBarShowsThePlayersResources()
        {
            var container = LoadMenuScene();
            var dynamicModel = container.Resolve<ZombiesWarGameDynamicModel>("localplayer");
            JsonConvert.PopulateObject(PlayerData, dynamicModel);
            var player = (ZombiesWarUserModel)container.Resolve<UserModel>("localplayer");
            player.nick.Value = "Survivor";
            player.arena_rank = "ARENA_1";
            player.resources["gold"] = new ReactiveProperty<int>(1234);
            player.resources["gems"] = new ReactiveProperty<int>(56);
            player.resources["trucks"] = new ReactiveProperty<int>(3);
            player.resources["lives"] = new ReactiveProperty<int>(4);

            var provider = ZombiesWarMenuProvider.Instance;
            var main = (MainMenu)provider.TransitionTo(MenuType.Main);
            var bar = provider.GetMenuNow<MainBar>("MainBar");
            var shop = provider.GetMenuNow<ShopMenu>("ShopMenu");
            Engine.Run(2);

            Assert.True(main.isVisible && bar.isVisible);
            Assert.Equal(1234.ToDotSeparated(), Child<TextMeshProUGUI>(bar, "_goldLabel").text);
            Assert.Equal(56.ToDotSeparated(), Child<TextMeshProUGUI>(bar, "_gemsLabel").text);
            Assert.Equal("3/3", Child<TextMeshProUGUI>(bar, "_trucksLabel").text);
            Assert.Equal("4/5", Child<TextMeshProUGUI>(bar, "_livesLabel").text);
            Assert.Equal(LocalizationSystem.Localize("MAIN", LocalizationSystem.ECategory.UI), Child<TextMeshProUGUI>(bar, "_currentMenuLabel").text);

            Child<Button>(bar, "_shopButton").onClick.Invoke();
            Engine.Run(2);

            Assert.True(shop.isVisible && bar.isVisible);
            Assert.False(main.isVisible || main.gameObject.activeSelf);
            Assert.Equal(LocalizationSystem.Localize("SHOP", LocalizationSystem.ECategory.UI), Child<TextMeshProUGUI>(bar, "_currentMenuLabel").text);

            Child<Button>(shop, "_closeButton").onClick.Invoke();
            Engine.Run(2);

            Assert.True(main.isVisible && bar.isVisible);
            Assert.False(shop.isVisible || shop.gameObject.activeSelf);
            Assert.Equal(LocalizationSystem.Localize("MAIN", LocalizationSystem.ECategory.UI), Child<TextMeshProUGUI>(bar, "_currentMenuLabel").text);

            // The main menu is the bottom of the stack: going back from it stays there.
            main.GoToLastMainMenu();
            Assert.True(main.isVisible);
            Assert.False(shop.isVisible);

            player.resources["gold"].Value = 1000;
            player.resources["lives"].Value = 2;
            Assert.Equal(1000.ToDotSeparated(), Child<TextMeshProUGUI>(bar, "_goldLabel").text);
            Assert.Equal("2/5", Child<TextMeshProUGUI>(bar, "_livesLabel").text);
        }

        [Fact]
        public void ShortOfLivesTheBuyResourcesPopupSellsTheMissingOnesForGemsAndThePlayGoesOn()
        {
            using (var server = new GameServerProcess())
            {
                var container = LoadMenuScene(server.Url);
                var player = (ZombiesWarUserModel)container.Resolve<UserModel>("localplayer");
                bool registered = false;
                container.Resolve<CallFactory>().Create<CallUserRegister>().Call(r => registered = true, r => registered = true);
                Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return registered; }));
                int gems = player.resources["gems"].Value, lives = player.resources["lives"].Value;

                bool played = false;
                container.Resolve<UserResourcesController>().CheckResource("lives", lives + 2, () => played = true);
                var popup = ZombiesWarMenuProvider.Instance.GetMenuNow<BuyResourcesPopup>("UI_BuyResourcesPopup");

                // The server stand-in's settings and the shipped static data both price a life at 5 gems.
                Assert.True(popup.isVisible);
                Assert.Equal("2", Child<TextMeshProUGUI>(popup, "_amountLabel").text);
                Assert.Equal("10", Child<TextMeshProUGUI>(popup, "_priceLabel").text);

                Child<Button>(popup, "_buyButton").onClick.Invoke();
                Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return played; }));

                Assert.False(popup.isVisible);
                Assert.False(ZombiesWarMenuProvider.Instance.GetMenuNow<LoadingPopup>("UI_LoadingPopup").isVisible);
                Assert.Equal(lives + 2, player.resources["lives"].Value);
                Assert.Equal(gems - 10, player.resources["gems"].Value);
            }
        }

        [Fact]
        public void HidingAllPopupsLeavesTheLoadingPopupUpUntilItsOwnHide()
        {
            LoadMenuScene();
            var provider = ZombiesWarMenuProvider.Instance;
            var loading = provider.GetMenuNow<LoadingPopup>("UI_LoadingPopup");
            var premium = provider.GetMenuNow<BuyPremiumPopup>("UI_BuyPremiumPopup");

            provider.ShowLoadingMenu();
            provider.ShowPopup(premium);
            provider.HideAllPopups();

            Assert.False(premium.isVisible);
            Assert.True(loading.isVisible);
            Assert.Equal(LocalizationSystem.Localize("UI_WAITING_SERVER", LocalizationSystem.ECategory.UI), Child<TextMeshProUGUI>(loading, "_descriptionLabel").text);

            provider.HideLoadingMenu();
            provider.HideAllPopups();

            Assert.False(loading.isVisible || loading.gameObject.activeSelf);
        }
    }
}
