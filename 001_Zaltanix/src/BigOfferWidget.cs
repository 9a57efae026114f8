/*
 * Shows one offer: Init sets the icon sprite and writes the title and free amount into a single
 * label as "title + amount", and Play fires the particles only while their object is active in the
 * hierarchy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.ZombiesWar.Utils.Localization;

public class BigOfferWidget : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private FormattedLocalizedLabel bigLabel;
    [SerializeField]
    private TextMeshProUGUI freeQtty;
    [SerializeField]
    private ParticleSystem particles;

    public void Init(string title, string freeQtty, Sprite icon)
    {
        this.icon.sprite = icon;
        this.freeQtty.text = title + " + " + freeQtty;
    }
    public void SetIconNativeSize()
    {
        icon.SetNativeSize();
    }
    public void Play()
    {
        if (particles.gameObject.activeInHierarchy)
        {
            particles.Play();
        }
    }
}
