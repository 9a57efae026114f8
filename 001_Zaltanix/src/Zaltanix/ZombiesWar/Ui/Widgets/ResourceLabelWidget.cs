/*
 * Shows a resource amount with an icon picked from inspector settings by resource type and by
 * whether the amount is a cost or a reward. The label shows the absolute value, so a cost of -200
 * and a reward of 200 display the same number.
 */
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Ui.Menus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
  public class ResourceLabelWidget : MonoBehaviour
  {
    public enum EMode
    {
      Cost,
      Reward,
    }

    [SerializeField] private Image _icon;

    [SerializeField] private TextMeshProUGUI _amountLabel;

    [SerializeField] private ResourceSetting[] _settings;

    public void Set(int amount, EResource resource, EMode mode)
    {
      var setting = FindSettings(resource, amount, mode);
      _icon.sprite = setting.Icon;
      _amountLabel.text = Mathf.Abs(amount).ToDotSeparated();
    }

    private ResourceSetting FindSettings(EResource resource, int amount, EMode mode)
    {
      // The first entry matching both resource and mode wins; with no match, the default struct is
      // returned and the icon sprite becomes null.
      foreach (var setting in _settings)
      {
        if (setting.Resource != resource)
          continue;
        if (setting.Mode != mode)
          continue;
        return setting;
      }

      return new ResourceSetting();
    }

    [System.Serializable]
    private struct ResourceSetting
    {
      public EResource Resource;
      public Sprite Icon;
      public Color Color;
      public EMode Mode;
    }
  }
}
