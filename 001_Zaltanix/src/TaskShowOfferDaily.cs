/*
 * Shows the daily offer popup only when tutorial progress allows it. If Arena step 6 is not done,
 * or the OpenPlayChest tutorial has passed step 2 but not step 5, the task completes at once.
 * Otherwise a coroutine takes the player's first sale and polls every 0.1 s until three things
 * hold: the sales warehouse has that sale, native in-apps are loaded and the main menu is active.
 * It then opens the popup and completes.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Ui;
using zaltanix.inapp;
using zaltanix.kernel;
using zaltanix.taskmanager;
using UnityEngine;
using Zenject;
using ZombiesWar.Systems.Tutorial;

public class TaskShowOfferDaily : TaskCacheable
{
    [Inject] private TutorialSystem tutorialSystem;
	[Inject] private IWarehouse<ISale> _salesWarehouse;
	/// <summary>
	/// The named binding selects the local player's dynamic model, whose sales keys decide which
	/// sale the popup waits for.
	/// </summary>
	[Inject(Id = "localplayer")] private ZombiesWarGameDynamicModel _gameDynamicModel;
	[Inject] private INativeInAppSystem _nativeInAppSystem;
	
    protected ZombiesWarMenuProvider MenuProvider => ZombiesWarMenuProvider.Instance;

    [SerializeField] private GameObject mainMenu;

    protected override void DoStartCache()
    {
	   if (tutorialSystem.IsStepCompleted(ETutorial.Arena, 6))
	   {
		   // While OpenPlayChest sits between step 2 and step 5, the popup is held back so it does
		   // not cover that tutorial.
		   if (tutorialSystem.IsStepCompleted(ETutorial.OpenPlayChest, 2) && !tutorialSystem.IsStepCompleted(ETutorial.OpenPlayChest, 5))
		   {
			   CompleteWithoutCache();
		   }
		   else
		   {
			   StartCoroutine(WaitMainMenuActive());   
		   }
        
	   }
	   else
	   {
		   CompleteWithoutCache();   
	   }
    }
    
    private IEnumerator WaitMainMenuActive()
    {
	    // Takes the first key of the player's sales; with no sales the id stays empty and the task
	    // completes without showing the popup.
	    string saleId = string.Empty;
	    foreach (var id in _gameDynamicModel.sales.Keys)
	    {
		    saleId = id;
		    break;
	    }

	    if (string.IsNullOrEmpty(saleId))
	    {
		    CompleteWithoutCache();
		    yield break;
	    }

	    var sale = _salesWarehouse.Find(saleId);
	    // Polling has no limit, so the task stays open until the warehouse can find the sale.
	    while (sale == null)
	    {
		    yield return new WaitForSeconds(0.1f);
		    sale = _salesWarehouse.Find(saleId);
	    }

	    while (!_nativeInAppSystem.areNativeInAppsLoaded)
	    {
		    yield return new WaitForSeconds(0.1f);
	    }
	    
	    while (!mainMenu.activeInHierarchy)
	    {
		    yield return new WaitForSeconds(0.1f);
	    }

	    MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.OfferPopup, true, false);
        Complete();
       
    }
}
