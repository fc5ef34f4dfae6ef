/*
 * Asset describing one donation product: store ID, price text, image, display labels, and the IAP
 * type used to register it.
 */
using UnityEngine;
using UnityEngine.Purchasing;

[CreateAssetMenu(fileName ="New Donation Product", menuName="DonationProduct")]
public class DonationProduct : ScriptableObject {

    public string idMarket;
    public string price;
    public Sprite productImg;
    public string lblObtain;
    public string lblDenariosCant;
    public string lblDiploma;
    public ProductType type;


}
