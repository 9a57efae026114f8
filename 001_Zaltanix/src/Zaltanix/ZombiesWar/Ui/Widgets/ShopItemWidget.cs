/*
 * Fills one shop entry's visuals: localized name, amount, a price in either the gem or the regular
 * price container, a sprite, a popularity badge and, for boxes, a per-rarity drop breakdown.
 * SetEntry stores an entry string and a callback, and OnPurchaseClick later invokes that callback
 * with the string. Before SetEntry is called, a purchase click does nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Model;

using Zaltanix.ZombiesWar.Utils.Localization;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
  public class ShopItemWidget : MonoBehaviour
  {
    [SerializeField]
    private LocalizedLabel nameLabel;
    
    [SerializeField]
    private TextMeshProUGUI amountLabel;
    [SerializeField]
    private TextMeshProUGUI priceGemsLabel;

    [SerializeField]
    private TextMeshProUGUI priceLabel;

    [SerializeField]
    private TextMeshProUGUI legendaryCardsLabel;

    [SerializeField]
    private Image image;

    [SerializeField]
    private GameObject mostPopular;

    [SerializeField]
    private GameObject bestOffer;

    [SerializeField]
    private GameObject boxDropInfo;

    [SerializeField]
    private List<TextMeshProUGUI> rarityAmountLabels = new List<TextMeshProUGUI>();

    private string entry = null;

    private Action<string> purchaseCallback;
    
    public void SetEntry(string entry, Action<string> purchaseCallback)
    {
      this.entry = entry;
      this.purchaseCallback = purchaseCallback;
    }

    public void SetName(string nameKey)
    {
      nameLabel.key = nameKey;
      nameLabel.Localize();
    }

    public void SetAmount(int amount)
    {
      string amountStr = string.Empty;
      // Zero or negative amounts leave the label empty instead of showing a number.
      if (amount > 0)
        amountStr = amount.ToString();

      amountLabel.text = amountStr;
    }

    public void SetAmount(string amount)
    {
      amountLabel.text = amount;
    }

    public void SetPrice(string price, bool gems = false)
    {
      // Only one price container stays visible, each shown or hidden through its label's parent
      // object; the null checks skip hiding a label that is not assigned.
      if (gems)
      {
        priceGemsLabel.text = price;
        priceGemsLabel.transform.parent.gameObject.SetActive(true);
        if (priceLabel != null)
          priceLabel.transform.parent.gameObject.SetActive(false);
      }
      else
      {
        priceLabel.text = price;
        priceLabel.transform.parent.gameObject.SetActive(true);
        if (priceGemsLabel != null)
          priceGemsLabel.transform.parent.gameObject.SetActive(false);
      }

    }

    public void SetSprite(Sprite sprite)
    {
      image.sprite = sprite;
    }

    public void SetNormal()
    {
      mostPopular.SetActive(false);
      bestOffer.SetActive(false);
    }

    public void SetPopular()
    {
      mostPopular.SetActive(true);
      bestOffer.SetActive(false);
    }

    public void SetBestOffer()
    {
      mostPopular.SetActive(false);
      bestOffer.SetActive(true);
    }

    public void SetBox(bool isBoss = false, String info = "")
    {
      if (!isBoss)
      {
        boxDropInfo.SetActive(false);
        return;
      }

      boxDropInfo.SetActive(true);
      // Every rarity row is hidden first, so rows left over from an earlier, longer info string do
      // not stay visible.
      for (int i = 0; i < rarityAmountLabels.Count; i++)
      {
        rarityAmountLabels[i].transform.parent.gameObject.SetActive(false);
      }
      // info holds one part per rarity, separated by '_', and the number of parts must not exceed
      // rarityAmountLabels.Count; for example, "3_2_1_L-2" shows "3", "2", "1" and, on the fourth
      // row, "x2".
      var array = info.Split('_');
      for (int i = 0; i < array.Length; i++)
      {
        // The fourth part must contain a '-', and the text after it is the amount. A count of
        // exactly 1 picks the singular legendary label; any other count, including unparsable text
        // that TryParse turns into 0, picks the plural.
        if (i == 3)
        {
          var legendaryAmount = array[i].Split('-')[1];
          int legendaryCount;
          Int32.TryParse(legendaryAmount, out legendaryCount);
          if (legendaryCount == 1)
            legendaryCardsLabel.text = string.Format(Language.Get("UI_LEGENDARY_CARD"), string.Empty);
          else
            legendaryCardsLabel.text = string.Format(Language.Get("UI_LEGENDARY_CARDS"), string.Empty);
          rarityAmountLabels[i].text = "x" + legendaryAmount;
        }
        else
          rarityAmountLabels[i].text = array[i];
        rarityAmountLabels[i].transform.parent.gameObject.SetActive(true);
      }
    }

    public void OnPurchaseClick()
    {
      if (purchaseCallback != null)
        purchaseCallback(entry);
    }
  }
}
