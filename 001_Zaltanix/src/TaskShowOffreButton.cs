using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Ui;
using UnityEngine;
using UnityEngine.UI;
using zaltanix.kernel;
using zaltanix.taskmanager;
using Zenject;
using ZombiesWar.Systems.Tutorial;

public class TaskShowOffreButton : zaltanix.taskmanager.Task
{
	[SerializeField] private OfferButton _offerButton;
	[SerializeField] private GameObject mainMenu;
	
	[Inject] private TutorialSystem tutorialSystem;
	
    protected ZombiesWarMenuProvider MenuProvider => ZombiesWarMenuProvider.Instance;

    protected override void DoStart()
    {
	    StartCoroutine(WaitMainMenuActive());
    }
    
    
    private IEnumerator WaitMainMenuActive()
    {
	    // An inactive parent keeps the button's activeInHierarchy false, so both checks are needed
	    // before it is touched.
	    while (!mainMenu.activeInHierarchy || !_offerButton.gameObject.activeInHierarchy )
	    {
		    yield return new WaitForSeconds(0.1f);
	    }

	    if (tutorialSystem.IsStepCompleted(ETutorial.Arena, 6))
	    {
		    _offerButton.DoShow();
	    }
	    else
	    {
		    _offerButton.DoHide();
	    }
	    

        Complete();
    }
}
