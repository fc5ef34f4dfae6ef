/*
 * Offers to refill one player stat when the player is low and spends coins on confirmation.
 * SetPopupRecharge stores the RechargeItem and shows its sprite. It opens the panel (child 0) only
 * when thirst, hunger or spirituality is below 0.05, and it writes the current percentage of the
 * item's stat. Recharge, attached to the button in Start, either opens the donation popup when
 * coins fall short or fills the stat named by itemRecharge and deducts _rechargeCost; the panel is
 * hidden in both cases.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupRecharge : MonoBehaviour
{
    [SerializeField] private Button _btnRecharge;
    [SerializeField] private Image _imageItem;
    [SerializeField] private Text _currentPorcent;
    [SerializeField] private LocalPlayer _localPlayer;
    [SerializeField] private Text _rechargeCostTxt;
    [SerializeField] private int _rechargeCost;
    private RechargeItem _rechargeItem;
    private DonationManager _donationManager;

    void Start()
    {
        _localPlayer = FindObjectOfType<LocalPlayer>();
        _btnRecharge.onClick.AddListener(Recharge);
        _donationManager = FindObjectOfType<DonationManager>();
        _rechargeCostTxt.text = _rechargeCost.ToString();
    }

    void Recharge()
    {
        // With 3 coins and a cost of 5, the donation popup opens with 3 and nothing is filled or
        // spent.
        uint coin = _localPlayer.localPlayerData.Coins;
        if (coin < _rechargeCost)
        {
            _donationManager.OpenDenariusPopUp(true, (int) coin);
        }
        else
        {
            switch (_rechargeItem.itemRecharge)
            {
                case "hunger":
                    _localPlayer.FillHunger(_rechargeItem.rechargePorcent);
                    break;

                case "spirituality":
                    _localPlayer.FillSpirituality(_rechargeItem.rechargePorcent);
                    break;

                case "thirst":
                    _localPlayer.FillThirst(_rechargeItem.rechargePorcent);
                    break;
            }
            _localPlayer.localPlayerData.Coins -= (uint) _rechargeCost;
        }
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void SetPopupRecharge(RechargeItem rcgItem)
    {
        _rechargeItem = rcgItem;
        _imageItem.sprite = _rechargeItem.spriteItem;
        if (_localPlayer == null)
        {
            _localPlayer = FindObjectOfType<LocalPlayer>();
        }
        
        
        // The panel opens when any of the three stats is low, even if the item refills a different
        // stat. The label always shows the item's own stat.
        if (_localPlayer.localPlayerData.thirst < 0.05f || _localPlayer.localPlayerData.hunger < 0.05f || _localPlayer.localPlayerData.spirituality < 0.05f)
        {
            switch (_rechargeItem.itemRecharge)
            {
                case "hunger":
                    // Stats are fractions, so a hunger of 0.04 becomes 4 and prints as 4% with the
                    // ##0 format.
                    _currentPorcent.text = LanguageController.GetTranslatedLabel("lblYouHave") + " " + (_localPlayer.localPlayerData.hunger * 100).ToString("##0") + "%";//Tenes x%
                    break;

                case "spirituality":
                    _currentPorcent.text = LanguageController.GetTranslatedLabel("lblYouHave") + " " + (_localPlayer.localPlayerData.spirituality * 100).ToString("##0") + "%";//Tenes x%
                    break;

                case "thirst":
                    _currentPorcent.text = LanguageController.GetTranslatedLabel("lblYouHave") + " " + (_localPlayer.localPlayerData.thirst * 100).ToString("##0") + "%";//Tenes x%
                    break;
            }

            transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
