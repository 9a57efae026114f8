/*
 * Places a popup of contextual buttons for a squad item under a given parent at a given position,
 * and records which template id it is showing for. Initialize wires the click callbacks, clearing
 * earlier listeners so that repeated calls do not stack. Show picks which buttons appear and
 * shifts the button row sideways by the side it sits on. Hide clears the template id and hides the
 * popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
  public class SquadContextualButtonsWidget : MonoBehaviour
  {
    [SerializeField]
    private GameObject _gameObject;

    [SerializeField]
    private Button _contextualEquipButton;
    
    [SerializeField]
    private Button _contextualInfoButton;

    [SerializeField]
    private Button _contextualImproveButton;

    [SerializeField]
    private RectTransform _contextualButtonsContent;

    public string TemplateID { get; private set; }

    public enum RelativePosition
    {
      Right,
      Center,
      Left
    }

    public void Initialize(Action onEquipButtonClick, Action onInfoButtonClick)
    {
      _contextualEquipButton.onClick.RemoveAllListeners();
      _contextualEquipButton.onClick.AddListener(() =>
      {
        onEquipButtonClick();
      });

      _contextualInfoButton.onClick.RemoveAllListeners();
      _contextualInfoButton.onClick.AddListener(() =>
      {
        onInfoButtonClick();
      });

      _contextualImproveButton.onClick.RemoveAllListeners();
      _contextualImproveButton.onClick.AddListener(() =>
      {
        onInfoButtonClick();
      });
    }

    public void Show(Transform parent, Vector3 position, RelativePosition relativePosition, bool showOnlyInfo, string templateID, bool readyToImprove)
    {
      TemplateID = templateID;
      _gameObject.SetActive(true);
      transform.SetParent(parent);
      // Moving to the last sibling draws the popup above the other children of its new parent.
      transform.SetAsLastSibling();
      transform.position = position;

      _contextualEquipButton.gameObject.SetActive(!showOnlyInfo);

      // The info and improve buttons share one slot: exactly one of the two is active after Show.
      if (readyToImprove)
      {
        _contextualInfoButton.gameObject.SetActive(false);
        _contextualImproveButton.gameObject.SetActive(true);
      }
      else
      {
        _contextualInfoButton.gameObject.SetActive(true);
        _contextualImproveButton.gameObject.SetActive(false);
      }

      // The row shifts inward: Left moves it +60 when only info shows, or +130 with the equip
      // button too; Right moves it -60 or -130; Center keeps 0.
      var displacement = 0f;
      if (relativePosition == RelativePosition.Left)
      {
        displacement = showOnlyInfo ? 60 : 130;
      }
      else if (relativePosition == RelativePosition.Right)
      {
        displacement = showOnlyInfo ? -60 : -130;
      }
      
      _contextualButtonsContent.anchoredPosition = new Vector2(displacement, 0f);
    }

    public void Hide()
    {
      // After Hide, TemplateID is empty, so a hidden popup matches no template id.
      TemplateID = string.Empty;
      _gameObject.SetActive(false);
    }

  }
}
