/*
 * Shows a reward amount with an icon loaded by name through the Zenject-injected asset provider;
 * for example, icon "gold" loads the sprite asset named "icon_resource_gold".
 */
using Zaltanix.Core.Game.AssetsProviders;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
  public class RewardWidget : MonoBehaviour
  {
    [Inject] private IAssetProvider _assetProvider;
    
    [SerializeField] private TextMeshProUGUI rewardLabel;
    [SerializeField] private Image resourceIcon;

    public void Refresh(string icon, int value)
    {
      resourceIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_resource_" + icon);
      rewardLabel.text = value.ToString();
    }
  }
}
