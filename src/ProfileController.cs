/*
 * Each time the panel is enabled, fills it from GameManager's current user: names, email, address,
 * flag, about text, score, coin count and three status sliders.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ProfileController : MonoBehaviour
{
    [Header("Fields")]
    [SerializeField]
    private Image _profilePhoto;
    [SerializeField]
    private Text _textName;
    [SerializeField]
    private Text _email;
    [SerializeField]
    private Text _firstName;
    [SerializeField]
    private Text _lastName;
    [SerializeField]
    private Text _address;
    [SerializeField]
    private Image _countryFlag;
    [SerializeField]
    private Text _about;
    [SerializeField]
    private Text _score;
    [SerializeField]
    private Text _coins;

    [Header("Sliders")]
    [SerializeField]
    private Slider _healthSlider;
    [SerializeField]
    private Slider _waterSlider;
    [SerializeField]
    private Slider _foodSlider;

    private void OnEnable()
    {
        SetLocalPlayerProfile(GameManager.Instance.User);
    }

    public void SetLocalPlayerProfile(Player player)
    {

        _textName.text = player.nickname;
        _firstName.text = player.firstName;
        _lastName.text = player.lastName;
        _email.text = player.email;
        Address(player.extraData1);
        _countryFlag.sprite = GameManager.GetCountryFlag(player.extraData1?.pais);
        // Hides the flag image when no sprite was found for the country.
        _countryFlag.gameObject.SetActive(_countryFlag.sprite ? true : false);
        _about.text = player.extraData1?.acercaDeMi;
        _score.text = player.score.ToString();
        // The coin total is the number of inventory entries whose itemId equals the coin type.
        var coins = player.inventory.Count(x => x.itemId.Equals((int)ServerItem.Type.coin));
        _coins.text = coins.ToString();
        _healthSlider.value = player.salud;
        _waterSlider.value = player.hidratacion;
        _foodSlider.value = player.energia;

    }

    /// <summary>
    /// Builds "country region (city)" and leaves out region or city when it is empty, e.g. country
    /// A, region R and city C give "A R (C)". If extraData1 is null, only the name GetCountryName
    /// returns for null remains.
    /// </summary>
    private void Address(ExtraData1 extraData1)
    {
        string cityValue = "", regionValue = "";

        string country = GameManager.GetCountryName(extraData1?.pais);

        if (extraData1 != null && extraData1.ciudad != "") cityValue = " (" + extraData1?.ciudad + ")";
        if (extraData1 != null && extraData1.region != "") regionValue = " " + extraData1?.region;

        _address.text = country + regionValue + cityValue;

        // Hides the whole address row when the text is empty.
        _address.transform.parent.gameObject.SetActive(_address.text == "" ? false : true);
    }
}
