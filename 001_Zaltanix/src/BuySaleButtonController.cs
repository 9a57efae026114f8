/*
 * Shows a sale's price on its purchase button and lets callers attach or detach click handlers.
 * Init prefers the native in-app price when it is loaded for the sale's sku, otherwise it shows
 * the sale's own price. Awake caches the Button, so listener calls need it to have run.
 */
using Zaltanix.Core.Game.Base.Model.Sales;
using TMPro;
using UnityEngine;
using Zenject;

public class BuySaleButtonController : MonoBehaviour
{
    #region Private Serializable fields

    [SerializeField]
    private TextMeshProUGUI priceText;
    [SerializeField]
    private ParticleSystem particles;

    #endregion

    #region Private fields

    [Inject]
    private zaltanix.inapp.INativeInAppSystem _nativeInAppSystem;
    private UnityEngine.UI.Button button;

    #endregion

    #region MonoBehaviour CallBacks

    void Awake()
    {
        // The Button must sit on this GameObject; otherwise the listener methods would hit a null
        // reference.
        button = GetComponent<UnityEngine.UI.Button>();
    }

    #endregion

    #region Public methods

    public void Init(ISale sale)
    {
        if (particles != null)
        {
            particles.Play();
        }
        if (_nativeInAppSystem.areNativeInAppsLoaded && _nativeInAppSystem.nativeInApps.ContainsKey(sale.InApp.sku))
        {
            var nativeInApp = _nativeInAppSystem.nativeInApps[sale.InApp.sku];
            // With no symbol, the preformatted price string is shown as is; symbol "€" and
            // priceValue 4.99 give "€ 4.99".
            if (string.IsNullOrEmpty(nativeInApp.currencySymbol))
            {
                priceText.text = nativeInApp.price;
            }
            else
            {
                priceText.text = nativeInApp.currencySymbol + " " + nativeInApp.priceValue.ToString();
            }
        }
        else
        {
            // Sale Price 2.99 gives "$ 2.99".
            priceText.text = "$ " + sale.Price;
        }
    }

    public void AddListener(UnityEngine.Events.UnityAction onClickAction)
    {
        button.onClick.AddListener(onClickAction);
    }

    public void RemoveListener(UnityEngine.Events.UnityAction onClickAction)
    {
        button.onClick.RemoveListener(onClickAction);
    }
    #endregion
}
