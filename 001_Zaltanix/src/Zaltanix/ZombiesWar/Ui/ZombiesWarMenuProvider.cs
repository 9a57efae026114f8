/*
 * Switches and layers the game's menus: each screen is found by name through GetMenuNow and handed
 * to the inherited _menuController. TransitionTo maps a MenuType to its menu and shows it,
 * optionally clearing open menus first. ShowPopup and ShowLoadingMenu show a menu and register it
 * with the controller, and their hide counterparts reverse both steps. The loading, confirmation
 * and main-bar helpers reuse one named instance each, reconfiguring it on every call, and other
 * code reaches the provider through the static Instance lookup.
 */
using zaltanix.ui;
using UnityEngine;
using System;
using System.Collections;
using zaltanix.taskmanager;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zaltanix.ZombiesWar.Model;

namespace Zaltanix.ZombiesWar.Ui
{
	public class ZombiesWarMenuProvider : MenuProvider
	{
		private static ZombiesWarMenuProvider _instance;
		public static ZombiesWarMenuProvider Instance
		{
			get
			{
				// Unity compares a missing or destroyed object equal to null, so the getter
				// searches the scene again on each access until a provider is found and cached.
				if (_instance == null)
				{
					_instance = FindObjectOfType<ZombiesWarMenuProvider>();
				}

				return _instance;
			}
			
		}

		/// <summary>
		/// The menu scene opens on the main menu it holds active, once the scene's tasks have booted the player;
		/// a menu the boot opened over it (the daily offer) stays on top of it.
		/// </summary>
		private IEnumerator Start()
		{
			var tasks = FindObjectOfType<TaskManager>();
			// With no TaskManager in the scene the loop is skipped and the menus open at once;
			// otherwise one frame is yielded per check until bootCompleted is set.
			while (tasks != null && !tasks.bootCompleted)
			{
				yield return null;
			}

			if (FindObjectOfType<MainMenu>() != null)
			{
				// Captured before TransitionTo because cleaning the stack closes it; the stack is
				// only cleaned when a menu is already open, so the main menu becomes the base.
				BasicMenu opened = _menuController.CurrentMenu;
				TransitionTo(MenuType.Main, true, opened != null);
				if (opened != null)
				{
					// Shown again and added to the stack so it lands above the main menu.
					_menuController.ShowMainMenu(opened, true);
				}
			}
		}

		public enum MenuType
		{
			Main,
			Gacha,
			EndBattleMenu,
			OptionsMenu,
			SquadMenu,
			CharacterInfoMenu,
			LevelUpPopup,
			ShopMenu,
			OfferPopup,
			ArenaMenu,
			RankingPopup,
			NewBoxPopup,
			NickMenu,
			ChapterSelectionMenu,
			LevelSelectionMenu,
			UserLevelUpMenu,
			NewMatchCompletedPopup,
			InfoChestPopup
		}

		/// <summary>
		/// Cleaning runs before the lookup and show, so the target is not closed by its own
		/// transition; the returned menu is whatever GetMenuAssociatedWithType yields, null
		/// included.
		/// </summary>
		public BasicMenu TransitionTo(MenuType targetMenu, bool shouldAddToStack = true, bool shouldCleanStack = false)
		{
			if (shouldCleanStack)
			{
				_menuController.CloseAllNow();
			}

			BasicMenu menu = GetMenuAssociatedWithType(targetMenu);
			_menuController.ShowMainMenu(menu, shouldAddToStack);
			return menu;
		}

		/// <summary>
		/// Does nothing when the bar can't be found; the name is refreshed before Show so the bar
		/// appears with its new title.
		/// </summary>
		public void ShowMainBar(string menuName)
		{
			MainBar mainBar = GetMenuNow<MainBar>("MainBar");
			if (mainBar == null)
			{
				return;
			}

			mainBar.RefreshName(menuName);
			mainBar.Show();
		}

		public void HideMainBar()
		{
			MainBar mainBar = GetMenuNow<MainBar>("MainBar");
			if (mainBar == null)
			{
				return;
			}

			mainBar.Hide();
		}

		public BasicMenu GetMenuAssociatedWithType(MenuType menuType)
		{
			// Each case pairs a menu type with the name GetMenuNow resolves; a value without a
			// case logs an error and returns null.
			switch (menuType)
			{
				case MenuType.Main:
					return GetMenuNow<MainMenu>("MainMenu");
				case MenuType.Gacha:
					return GetMenuNow<GachaOpeningMenu>("GachaOpeningMenu");
				case MenuType.EndBattleMenu:
					return GetMenuNow<EndBattleMenu>("EndBattleMenu");
				case MenuType.OptionsMenu:
					return GetMenuNow<OptionsMenu>("OptionsMenu");
				case MenuType.SquadMenu:
					return GetMenuNow<SquadMenu>("SquadMenu");
				case MenuType.CharacterInfoMenu:
					return GetMenuNow<CharacterInfoMenu>("CharacterInfoMenu");
				case MenuType.LevelUpPopup:
					return GetMenuNow<LevelUpPopup>("LevelUpPopup");
				case MenuType.ShopMenu:
					return GetMenuNow<ShopMenu>("ShopMenu");
				case MenuType.OfferPopup:
					return GetMenuNow<OfferPopup>("OfferPopup");
				case MenuType.ArenaMenu:
					return GetMenuNow<ArenaMenu>("ArenaMenu");
				case MenuType.NickMenu:
					return GetMenuNow<NickMenu>("NickMenu");
				case MenuType.ChapterSelectionMenu:
					return GetMenuNow<ChapterSelectionMenu>("ChapterSelectionMenu");
				case MenuType.LevelSelectionMenu:
					return GetMenuNow<LevelSelectionMenu>("LevelSelectionMenu");
                case MenuType.UserLevelUpMenu:
                    return GetMenuNow<UserLevelUpPopup>("UserLevelUpMenu");
				case MenuType.NewMatchCompletedPopup:
					return GetMenuNow<NewMatchCompletedPopup>("NewMatchCompletedPopup");
				case MenuType.InfoChestPopup:
					return GetMenuNow<InfoChestPopup>("InfoChestPopup");
				default:
					Debug.LogError("Menu type " + menuType.ToString() + " is not associated with any basic menu");
					return null;
			}
		}

		/// <summary>
		/// Mostra o pop-up de carregamento com o texto localizado da key dada.
		/// </summary>
		/// <param name="keyToShow">Key do texto a mostrar no pop-up.</param>
		public void ShowLoadingMenu(string keyToShow = "UI_WAITING_SERVER")
		{
			LoadingPopup loadingMenu = GetMenuNow<LoadingPopup>("UI_LoadingPopup");
			loadingMenu.SetLocalPosition(Vector3.zero);
			
			// A null or empty key falls back to UI_WAITING_SERVER, so ShowLoadingMenu("") shows
			// that key's localized UI text.
			loadingMenu.SetDescription(LocalizationSystem.Localize(string.IsNullOrEmpty(keyToShow) ? "UI_WAITING_SERVER" : keyToShow, LocalizationSystem.ECategory.UI));
			loadingMenu.Initialize();
			loadingMenu.Show();
			// Registration pairs with the RemovePopup call in HideLoadingMenu.
			_menuController.AddPopup(loadingMenu);
		}

		public void HideLoadingMenu()
		{
			LoadingPopup loadingMenu = GetMenuNow<LoadingPopup>("UI_LoadingPopup");
			loadingMenu.Hide();
			_menuController.RemovePopup(loadingMenu);
		}

		public void ShowPopup(PopupMenu popup)
		{
			// Initialize runs before Show so the popup is set up when it appears; HidePopup undoes
			// the controller registration.
			popup.Initialize();
			popup.Show();
			_menuController.AddPopup(popup);
		}

		public void HidePopup(PopupMenu popup)
		{
			popup.Hide();
			_menuController.RemovePopup(popup);
		}

		public void HideAllPopups()
		{
			// Looked up first so the loading popup itself can be passed to CloseAllPopups.
			LoadingPopup loadingMenu = GetMenuNow<LoadingPopup>("UI_LoadingPopup");
			_menuController.CloseAllPopups(loadingMenu);
		}

		/// <summary>
		/// Reuses the single UI_ConfirmationPopup, so each call overwrites the callbacks and texts
		/// of an earlier dialog; unlike ShowPopup it is not added to the controller. Keys resolve
		/// in the UI category, so the defaults give the localized ACCEPT and CANCEL labels.
		/// </summary>
		public void ShowDialogPopup(string titleKey, Action onAccept, Action onCancel, string acceptKey="ACCEPT", string cancelKey="CANCEL")
		{
			ConfirmationPopup confirmationMenu = GetMenuNow<ConfirmationPopup>("UI_ConfirmationPopup");
			if (confirmationMenu == null)
			{
				return;
			}
			
			confirmationMenu.Initialize();
			confirmationMenu.SetLocalPosition(Vector3.zero);
			confirmationMenu.SetAcceptCallback(onAccept);
			confirmationMenu.SetCancelCallback(onCancel);
			confirmationMenu.SetDescription(Language.Get(titleKey, "UI"));
			confirmationMenu.SetAcceptText(Language.Get(acceptKey, "UI"));
			confirmationMenu.SetCancelText(Language.Get(cancelKey, "UI"));
			confirmationMenu.EnableCancelButton();
			confirmationMenu.Show();
		}

		/// <summary>
		/// Same steps as the overload above, plus SetResourcesData with the given resource and
		/// amount before the texts are set.
		/// </summary>
		public void ShowDialogPopup(string titleKey, Action onAccept, Action onCancel, EResource resource, int amount, string acceptKey="ACCEPT", string cancelKey="CANCEL")
		{
			ConfirmationPopup confirmationMenu = GetMenuNow<ConfirmationPopup>("UI_ConfirmationPopup");
			if (confirmationMenu == null)
			{
				return;
			}
			
			confirmationMenu.Initialize();
			confirmationMenu.SetLocalPosition(Vector3.zero);
			confirmationMenu.SetAcceptCallback(onAccept);
			confirmationMenu.SetCancelCallback(onCancel);
			confirmationMenu.SetResourcesData(resource, amount);
			confirmationMenu.SetDescription(Language.Get(titleKey, "UI"));
			confirmationMenu.SetAcceptText(Language.Get(acceptKey, "UI"));
			confirmationMenu.SetCancelText(Language.Get(cancelKey, "UI"));
			confirmationMenu.EnableCancelButton();
			confirmationMenu.Show();
		}

		public void ShowConfirmationPopup(string titleKey, Action onAccept, string acceptKey="ACCEPT")
		{
			ConfirmationPopup confirmationMenu = GetMenuNow<ConfirmationPopup>("UI_ConfirmationPopup");
			if (confirmationMenu == null)
			{
				return;
			}

			confirmationMenu.Initialize();
			confirmationMenu.SetLocalPosition(Vector3.zero);
			confirmationMenu.SetAcceptCallback(onAccept);
			// Null replaces any cancel action left on the shared popup by an earlier dialog, and
			// the cancel button is then disabled so only accept remains.
			confirmationMenu.SetCancelCallback(null);
			confirmationMenu.SetDescription(Language.Get(titleKey, "UI"));
			confirmationMenu.SetAcceptText(Language.Get(acceptKey, "UI"));
			confirmationMenu.DisableCancelButton();
			confirmationMenu.Show();
		}
	}
}
