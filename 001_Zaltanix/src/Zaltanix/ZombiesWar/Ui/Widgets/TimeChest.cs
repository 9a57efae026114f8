/*
 * Shows the periodic chest quest: its progress text, whether the reward is claimable or already
 * claimed, and a countdown to the quest group's refresh time. Init reads the group and its first
 * quest from the injected local player model and restarts the countdown. When the countdown ends,
 * Refresh asks QuestsSystem for fresh data and runs Init again. Clicking the chest calls Claim,
 * which on success opens the gacha menu with the converted prizes.
 */
using System;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using Zaltanix.ZombiesWar.Systems.Gacha;
using Zaltanix.ZombiesWar.Ui.Menus;
using zaltanix.coreserver.calls.quests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
  public class TimeChest : MonoBehaviour, IDisposable
  {
    [SerializeField]
    private CountDown _countDown;

    [SerializeField]
    private TextMeshProUGUI _countDownLabel;

    [SerializeField]
    private TextMeshProUGUI _goalText;

    [SerializeField]
    private GameObject toOpenWidget;

    [SerializeField]
    private GameObject goalComplete;

    [SerializeField]
    private GameObject timer;

    [SerializeField]
    private Image chestImage;

    [SerializeField]
    private Color normalColor;

    [SerializeField]
    private Color claimedColor;

    [SerializeField]
    private ParticleSystem _particleSystem;
    
    [SerializeField]
    private ParticleSystem _updatedParticles;

    [Inject(Id = "localplayer")]
    private ZombiesWarGameDynamicModel _dynamicModel;

    [Inject]
    private QuestsSystem _questsSystem;
    
    [Inject] private ZombiesWarMenuProvider _menuProvider;
    
    [Inject] private GachaSystem _gachaSystem;

    private QuestGroup _group;
    private Quest quest;
    
    /// <summary>
    /// progress holds the quest progress seen on the previous Init; it starts at 0, so any positive
    /// progress on the first Init also plays the update particles.
    /// </summary>
    private float progress;
    
    void Awake()
    {
      GetComponent<Button>().onClick.AddListener(Claim);
    }

    void OnTickCallback(TimeSpan time)
    {
      _countDownLabel.text = time.ToShortReadableTime();
    }

    public void Init()
    {
      _particleSystem.Stop();
      
      _group = _dynamicModel.QuestGroupWarehouse.Find("PERIODIC_CHEST");
      if (_group == null)
        return;
      // The countdown length is the group's refresh time minus DateTime.UtcNow.
      var ts = _group.RefreshTime.ToDateTime() - DateTime.UtcNow;
      
      if (_group.Data.quests.Length > 0)
        quest = _dynamicModel.QuestsWarehouse.Find(_group.Data.quests[0]);
      
      // A completed but unclaimed quest is highlighted with particles, which Claim stops.
      if (quest != null && !quest.IsClaimed && quest.IsCompleted)
      {
        _particleSystem.Play();
      }
      
      // A missing quest falls through to the claimed look in the else branch.
      if (quest != null && !quest.IsClaimed)
      {
        goalComplete.SetActive(false);
        toOpenWidget.SetActive(true);
        chestImage.color = normalColor;

        if (quest.GetProgress(0) > progress)
        {
          _updatedParticles.Play();
        }

        progress = quest.GetProgress(0);
        
        _goalText.text = quest.GetVisualProgress(0);
      }
      else
      {
        toOpenWidget.SetActive(false);
        goalComplete.SetActive(true);
        chestImage.color = claimedColor;
      }

      // Old callbacks are removed and the countdown stopped before it is re-initialized, so
      // repeated Init calls do not leave several tick or end handlers attached.
      _countDown.RemoveOnEndCallback(OnEndCallback);
      _countDown.RemoveOnTickListener(OnTickCallback);
      _countDown.Stop();
      _countDown.Init(ts, OnTickCallback, OnEndCallback);
      _countDown.StartCountDown();
    }

    void OnEndCallback()
    {
      Refresh();
    }

    private bool IsClaimAllowed()
    {
      return quest != null && quest.IsCompleted && !quest.IsClaimed;
    }

    public void Claim()
    {
      // Particles stop on every click, even when the claim is refused just below.
      _particleSystem.Stop();
      
      if (!IsClaimAllowed())
        return;
      
      _menuProvider.ShowLoadingMenu("UI_WAITING_SERVER");
      // The success and failure callbacks both hide the loading menu shown above.
      _questsSystem.Claim(_group, quest, call =>
      {
        _menuProvider.HideLoadingMenu();
        GachaPrizeModel[] models = _gachaSystem.ConvertFromLegacy(call.questGachaReward.gacha.ToArray());
        // If the gacha menu is not a GachaOpeningMenu, the prizes are converted but no menu is
        // shown.
        if (!(_menuProvider.GetMenuAssociatedWithType(ZombiesWarMenuProvider.MenuType.Gacha) is GachaOpeningMenu gacha))
          return;

        gacha.SetupGacha(quest.Id, models, "PLAY10_BOX", "TIME_CHEST");
        _menuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.Gacha);
      }, call => { _menuProvider.HideLoadingMenu(); });
    }
    
    public void Refresh()
    {
      _countDown.RemoveOnEndCallback(OnEndCallback);
      _countDown.Stop();
      // Init runs from the refresh callback, so it reads the group and quest after QuestsSystem
      // has refreshed them.
      _questsSystem.Refresh(x=>Init());
    }
    
    public void Dispose()
    {
      // Dispose stops only the countdown; the button listener and the cached quest stay as they
      // are.
      _countDown.Stop();
    }
  }
}
