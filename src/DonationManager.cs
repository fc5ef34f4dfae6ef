using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store products: one DonationUI row per product, the denarius popup, and the server's answer
/// to a donation. Lives on the same GameObject as Purchaser and DonationService.
/// </summary>
public class DonationManager : MonoBehaviour
{
    public DonationProduct[] donationProducts;

    [SerializeField] private DonationUI donationRowPrefab = null;
    [SerializeField] private Transform donationRowsParent = null;
    [SerializeField] private AlertDonationsPopUp alertDonationsPopUp = null;

    void Start()
    {
        foreach (DonationProduct product in donationProducts)
        {
            Instantiate(donationRowPrefab, donationRowsParent).SetProductUI(product);
        }
    }

    public void OpenDenariusPopUp(bool fromAlert, int denariusCant)
    {
        alertDonationsPopUp.SetDenariusPopUp(fromAlert, denariusCant);
    }

    /// <summary>
    /// Credits the donated coins to the local player and confirms the pending purchase. A failed
    /// donation stays pending, so the store delivers it again.
    /// </summary>
    public void StoreDontationCallback(JSONObject res)
    {
        RootDonation donation = JsonConvert.DeserializeObject<RootDonation>(res[0].ToString());
        if (!donation.success)
        {
            Debug.LogWarning("error server -> donacion no registrada " + res);
            return;
        }

        LocalPlayer localPlayer = FindObjectOfType<LocalPlayer>();
        if (localPlayer != null && donation.items != null)
        {
            foreach (Donation item in donation.items.Where(i => i.itemId == (int)ServerItem.Type.coin))
            {
                localPlayer.AddCoins(item.cantidad);
            }
        }

        Product product = Purchaser.m_StoreController?.products.WithID(donation.marketId);
        if (product != null) Purchaser.m_StoreController.ConfirmPendingPurchase(product);
    }
}
