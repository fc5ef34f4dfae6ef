/*
 * Fills one donation row from a DonationProduct, translating its labels through
 * LanguageController, and wires the row's button to buy the product whose id is shown in the id
 * Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DonationUI : MonoBehaviour
{
    [SerializeField] private Text id = null;
    [SerializeField] private Text denariosCant = null;
    [SerializeField] private Text lblObtain = null;
    [SerializeField] private Text lblDiploma = null;
    [SerializeField] private Text price = null;
    [SerializeField] private Image denarioImg = null;
    [SerializeField] private Button btnDonate = null;

    private void Start()
    {
        // The id is read from the Text at click time, so the button buys whatever id SetProductUI
        // wrote last.
        btnDonate.onClick.AddListener(() => { Purchaser.BuyConsumable(id.text);});       
    }

    public void SetProductUI(DonationProduct donationProduct)
    {
        id.text = donationProduct.idMarket;
        denarioImg.sprite = donationProduct.productImg;
        denariosCant.text = LanguageController.GetTranslatedLabel(donationProduct.lblDenariosCant);
        lblObtain.text = LanguageController.GetTranslatedLabel(donationProduct.lblObtain);
        lblDiploma.text = LanguageController.GetTranslatedLabel(donationProduct.lblDiploma);
        price.text = donationProduct.price.ToString();
    }
}
