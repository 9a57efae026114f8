/*
 * Switches a shop tab between a taller selected look and a shorter normal look by changing label
 * color, background color and height. While the object is active in the hierarchy, colors tween
 * over 0.3 seconds and height changes in a coroutine. While it is inactive, where a coroutine
 * cannot be started, the final values are set at once. The file also holds SmallOfferWidget, a
 * localized label paired with a particle burst.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
  public class ShopTabButtonWidget : MonoBehaviour
  {
    /// <summary>
    /// maxHeight is the selected height in UI units, and minHeight is the deselected height.
    /// </summary>
    private int maxHeight = 80;
    private int minHeight = 57;
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private TextMeshProUGUI label;
    [SerializeField] private Image background;
    [SerializeField] private Color normalColor;
    [SerializeField] private Color selectedColor;
    [SerializeField] private Color normalLabelColor;
    [SerializeField] private Color selectedLabelColor;

    private TAB_STATE currentState;

    private enum TAB_STATE
    {
      NORMAL,
      SELECTED
    }

    public void SetSelected()
    {
      if (gameObject.activeInHierarchy)
      {
        label.DOColor(selectedLabelColor, 0.3f);
        background.DOColor(selectedColor, 0.3f);
        StartCoroutine(ChangeSize(maxHeight));
      }
      else
      {
        label.color = selectedLabelColor;
        background.color = selectedColor;
        rectTransform.sizeDelta = new Vector2(rectTransform.rect.width, maxHeight);
      }
    }

    public void SetDeselected()
    {
      if (gameObject.activeInHierarchy)
      {
        label.DOColor(normalLabelColor, 0.3f);
        background.DOColor(normalColor, 0.3f);
        StartCoroutine(ChangeSize(minHeight));
      }
      else
      {
        label.color = normalLabelColor;
        background.color = normalColor;
        rectTransform.sizeDelta = new Vector2(rectTransform.rect.width, minHeight);
      }
    }


    IEnumerator ChangeSize(int height)
    {
      // Waiting for the end of the frame before reading the rect means layout changes made in the
      // same frame are already in the starting height.
      yield return new WaitForEndOfFrame();

      var currentTime = 0f;
      Vector2 initial = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
      Vector2 final = new Vector2(rectTransform.rect.width, height);

      while (currentTime < 1)
      {
        rectTransform.sizeDelta = Vector2.Lerp(initial, final, currentTime);
        // The lerp factor advances about 6.666 per second, so the resize takes roughly 0.15
        // seconds, about nine frames at 60 fps.
        currentTime += Time.deltaTime * 6.666f;
        yield return new WaitForEndOfFrame();
      }

      // The last write inside the loop uses a factor below 1, so the size is snapped to the exact
      // target here.
      rectTransform.sizeDelta = final;
    }
  }
}
/// <summary>
/// Shows a localized offer text with a particle effect that plays only when PlayParticles is
/// called; the particles are stopped on Init and whenever the object is disabled.
/// </summary>
public class SmallOfferWidget : MonoBehaviour
{
  [SerializeField] private Zaltanix.ZombiesWar.Utils.Localization.FormattedLocalizedLabel label;
  [SerializeField] private ParticleSystem explosionPaticles;

  public void Init(string text)
  {
    label.Localize(text + "\n");
    this.explosionPaticles.Stop();
  }

  public void PlayParticles()
  {
    this.explosionPaticles.Play();
  }
  private void OnDisable()
  {
    this.explosionPaticles.Stop();
  }
}
