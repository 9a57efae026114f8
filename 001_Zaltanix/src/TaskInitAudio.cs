/*
 * Task that gets the options menu from the singleton menu provider, initializes it if the lookup
 * and cast succeed, and completes either way.
 */
using zaltanix.taskmanager;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;

public class TaskInitAudio : Task
{
	protected ZombiesWarMenuProvider MenuProvider
	{
		get { return ZombiesWarMenuProvider.Instance; }
	}

	protected override void DoStart()
	{
		var optionsMenu = MenuProvider.GetMenuAssociatedWithType(ZombiesWarMenuProvider.MenuType.OptionsMenu) as OptionsMenu;
		if (optionsMenu != null)
		{
			optionsMenu.Initialize();
		}

		Complete();
	}
}
