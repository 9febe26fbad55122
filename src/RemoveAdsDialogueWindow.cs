using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The "disable ads" offer (prefab "Remove Ads Dialog Window"). Its IAPButton sells the product;
/// only a completed purchase turns ads off, saves at once and closes the window.
/// </summary>
public class RemoveAdsDialogueWindow : BaseDialogueWindow
{
    [SerializeField] private IAPButton _iapButton;

    private void Start()
    {
        if (_iapButton)
        {
            _iapButton.onPurchaseComplete.AddListener(OnPurchaseComplete);
        }
    }

    public void OnPurchaseComplete(Product product)
    {
        Scores.Instance.DisableAds = true;
        // SaveScore skips saves less than 5 s apart; a purchase must be saved now.
        Scores.Instance.LastSaveDate = DateTime.MinValue;
        Scores.Instance.SaveScore();
        if (UpPanelManager.Instance)
        {
            UpPanelManager.Instance.DisableAds();
        }
        Destroy(gameObject);
    }
}
