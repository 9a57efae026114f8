using System;
using Zaltanix.Assets.Zaltanix.ZombiesWar.Calls.Sales;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zaltanix.ZombiesWar.User;
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Kernel;
using DG.Tweening;
using UnityEngine;
using Zenject;
using CallUserConvertResourceWithoutLimit = Zaltanix.Assets.Zaltanix.ZombiesWar.Calls.Sales.CallUserConvertResourceWithoutLimit;

namespace Zaltanix.ZombiesWar.Controllers.User
{
  public class UserResourcesController : MonoBehaviour
  {
    [Inject] private ZombiesWarUserController _userController;
    [Inject(Id = "localplayer")] private UserModel _userModel;
    [Inject] private IGameStaticModel _gameStaticModel;
    [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
    [Inject] private IAssetProvider _assetProvider;
    [Inject] private IAnalyticsProvider _analyticsProvider;
    [Inject] private BuildingsController _buildingsController;
    [Inject] private CallUserConvertResourceWithoutLimit.Factory _callConvertFactory;
    [Inject] protected IMessageBusGlobalSubscriber dispatcher;

    #region Resources

    public int Get(string resourceId)
    {
      // "freeTrucks" is read from a separate counter, not from the stored resources.
      if (resourceId == "freeTrucks")
      {
        return _userController.GetFreeTrucks();
      }

      return _userController.GetResourceAmount(resourceId);
    }

    public int Spend(string resourceId, int amount)
    {
      return _userController.SpendResource(resourceId, amount);
    }

    /// <summary>
    /// State of the one purchase in progress; a second CheckResource before the first closes
    /// overwrites it.
    /// </summary>
    private string _resourceToPurchase;
    private int _amountToPurchase;
    private string _premiumResourceId;
    private int _premiumCost;
    private Action _successCallback;
    private Action _errorCallback;

    /// <summary>
    /// Checks that the player has at least the specified quantity of the resource. If he doesn't have it, lets him purchase amount-current amount of the resource. Both methods cannot be successCallback null
    /// </summary>
    /// <param name="id">The resource id</param>
    /// <param name="quantity">The minimum quantity that the player should have</param>
    /// <param name="successCallback">The method that will be called when the player has the resource or has successfully purchased the resource.</param>
    /// <param name="errorCallback">The method that will be called when player has not the resource or has not purchased the resource.</param>
    /// <param name="minQuantityToPurchase">The minimum quantity that the player should have for not show the convert resources popup.</param>
    public void CheckResource(string id, int quantity, Action successCallback, Action errorCallback = null,
      int minQuantityToPurchase = 1)
    {
      int userAmount = _userController.GetResourceAmount(id);
      //If the user has more amount than requested, notify the 
      if (userAmount >= quantity)
      {
        //do action
        if (successCallback != null)
        {
          successCallback();
        }
      }
      //If the user has fewer amount than requested:
      //  1 - Notify the user that the requested resource is needed
      //  2 - When the user clicks purchase
      //    3 - If the user has enough premium resources
      //      4 - Convert resources from premium to the requested one and then execute action
      //    5 - If the user does not have enough premium resources
      //      6 - Buy premium resources and convert to requested one. Then execute action
      else
      {
        _resourceToPurchase = id;
        // At least minQuantityToPurchase is offered. For example, needing 10 with 7 owned and a
        // minimum of 5 offers 5.
        _amountToPurchase = Mathf.Max(quantity - userAmount, minQuantityToPurchase);
        _successCallback = successCallback;
        _errorCallback = errorCallback;

        // When the missing resource is the premium one itself, it can only be bought, so the
        // premium popup asks for the full missing amount.
        if (_resourceToPurchase == _buildingsController.resources.GetPremiumId())
        {
          _premiumResourceId = _resourceToPurchase;
          _premiumCost = _amountToPurchase;
          ShowBuyPremiumPopup();
        }
        else
        {
          // The cost is priced on the minimum convertible amount, which can differ from the amount
          // shown in the popup.
          int minToConvert = CalculateMinConversionAmount(_resourceToPurchase, _amountToPurchase);
          _premiumResourceId = _buildingsController.resources.GetPremiumId();
          _premiumCost = _buildingsController.resources.CalculateConversionToPremium(_resourceToPurchase, minToConvert);

          ShowBuyResourcesPopup();
        }
      }
    }

    public int CalculateMinConversionAmount(string resource, int amount)
    {
      return _buildingsController.resources.CalculateMinConversionToPremiumAmount(resource, amount);
    }

    private void ClearCallbacks()
    {
      _successCallback = null;
      _errorCallback = null;
    }

    private void ShowBuyPremiumPopup()
    {
      BuyPremiumPopup popup = ZombiesWarMenuProvider.Instance.GetMenuNow<BuyPremiumPopup>("UI_BuyPremiumPopup");
      popup.SetResources(_premiumResourceId, _premiumCost);
      popup.SetCancelCallback(OnError);

      ZombiesWarMenuProvider.Instance.ShowPopup(popup);
    }

    private void ShowBuyResourcesPopup()
    {
      BuyResourcesPopup popup = ZombiesWarMenuProvider.Instance.GetMenuNow<BuyResourcesPopup>("UI_BuyResourcesPopup");
      popup.SetResources(_resourceToPurchase, _amountToPurchase);
      popup.SetPrice(_premiumResourceId, _premiumCost);
      popup.SetBuyCallback(OnBuyResourcesSuccess);
      popup.SetCancelCallback(OnError);

      ZombiesWarMenuProvider.Instance.ShowPopup(popup);
    }

    public void OnBuyResourcesSuccess()
    {
      var amount = _userController.GetResourceAmount(_premiumResourceId);
      // The premium balance is checked again when buy is pressed, because it may have changed
      // since the popup opened.
      if (amount >= _premiumCost)
      {
        string converting = LocalizationSystem.Localize("UI_CONVERTING_RESOURCES", LocalizationSystem.ECategory.UI);
        ZombiesWarMenuProvider.Instance.ShowLoadingMenu(converting);

        // The analytics events below are sent right away, without waiting for the server call to
        // finish.
        ConvertResourcesFromPremium(_premiumResourceId, _resourceToPurchase, _amountToPurchase, () =>
        {
          ZombiesWarMenuProvider.Instance.HideLoadingMenu();
          if (_successCallback != null)
          {
            _successCallback();
          }

          ClearCallbacks();
        });

        // Send Analytics
        string resourcesAnalyticsSource = $"{_premiumResourceId}_TO_{_resourceToPurchase}";
        var premiumEvent = new ResourceEvent(
          ResourceEvent.EType.Sink,
          "Conversion",
          resourcesAnalyticsSource,
          _premiumCost,
          _premiumResourceId);
        _analyticsProvider.SendEvent(premiumEvent);

        var resourceEvent = new ResourceEvent(
          ResourceEvent.EType.Source,
          "Conversion",
          resourcesAnalyticsSource,
          _amountToPurchase,
          _resourceToPurchase);
        _analyticsProvider.SendEvent(resourceEvent);
      }
      else
      {
        // Only the premium shortfall is offered. For example, a cost of 50 with 30 owned asks for
        // 20.
        _premiumCost -= _userController.GetResourceAmount(_premiumResourceId);
        ShowBuyPremiumPopup();
      }
    }

    private void OnError()
    {
      // The callback is copied before clearing so it can start a new check without its own
      // callbacks being wiped.
      Action callback = _errorCallback;
      ClearCallbacks();
      if (callback != null)
      {
        callback();
      }
    }

    /// <summary>
    /// The parameter _successCallback hides the field of the same name, so this method only uses
    /// the callback passed in.
    /// </summary>
    public bool ConvertResourcesFromPremium(string premiumResource, string resourceName, int amount,
      Action _successCallback = null)
    {
      CallUserConvertResourceWithoutLimit call = _callConvertFactory.Create();
      // The cost here is recalculated from the given amount, not read from _premiumCost.
      var premiumCost = _buildingsController.resources.CalculateConversionToPremium(resourceName, amount);

      if (_userModel.resources[premiumResource].Value >= premiumCost)
      {
        call.amount = amount;
        call.resource = resourceName;

        call.Call(callObject =>
          {
            if (_successCallback != null)
            {
              _successCallback();
            }
          },
          callObject =>
          {
            //notify sync error
            dispatcher.Notify(new SyncErrorEvent());
          });

        // Local balances change as soon as the call is sent; a failed call only sends a
        // SyncErrorEvent and the local change stays.
        _userModel.resources[premiumResource].Value -= premiumCost;
        _userModel.resources[resourceName].Value += amount;

        return true;
      }

      return false;
    }

    #endregion

    public void ShowCollectFX(string resourceName, Vector3 startLocation)
    {
      string explosionFxName, flyingFxName;
      switch (resourceName)
      {
        case "materials":
          explosionFxName = "FX_ExplosionMaterialsUI";
          flyingFxName = "FX_FlyingMaterials";
          break;
        case "supplies":
          explosionFxName = "FX_ExplosionSuppliesUI";
          flyingFxName = "FX_FlyingSupplies";
          break;
        case "characters_currency":
          explosionFxName = "FX_ExplosionChickenUI";
          flyingFxName = "FX_FlyingChicken";
          break;
        case "gems":
          explosionFxName = "FX_ExplosionPremiumUI";
          flyingFxName = "FX_FlyingPremium";
          break;
        // Unknown resources show no effect.
        default:
          // The resource isn't valid
          return;
      }

      ParticleSystem explosion =
        _assetProvider.ProvideResourceByName<ParticleSystem>(explosionFxName, false, CleanType.None);
      if (explosion != null)
      {
        explosion.transform.position = startLocation;
        explosion.Play();
      }

      Vector3 finalPosition = Vector3.zero;
      bool inMainBar = false;

      MainBar mainBar = ZombiesWarMenuProvider.Instance.GetMenuNow<MainBar>("MainBar");
      if (mainBar != null && mainBar.isVisible)
      {
        finalPosition = mainBar.GetResourceWidgetLocation(resourceName);
        inMainBar = true;
      }

      // The flying effect plays only when the main bar is shown, since its widget position is the
      // destination; the effect moves there over one second.
      if (inMainBar)
      {
        ParticleSystem flyingFX =
          _assetProvider.ProvideResourceByName<ParticleSystem>(flyingFxName, false, CleanType.None);

        flyingFX.transform.position = startLocation;
        flyingFX.transform.DOMove(finalPosition, 1f);
        flyingFX.Play();
      }
    }
  }
}
