/*
 * Copies one Player's public fields into the panel's texts and flag image; the country comes from
 * the alpha2 code in extraData1.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Profile panel of another player, filled like the local one from the player's public data.
/// </summary>
public class OnlineProfileController : MonoBehaviour
{
    [SerializeField] private Text _textName = null;
    [SerializeField] private Text _firstName = null;
    [SerializeField] private Text _lastName = null;
    [SerializeField] private Image _countryFlag = null;
    [SerializeField] private Text _country = null;
    [SerializeField] private Text _about = null;
    [SerializeField] private Text _score = null;

    public void SetProfile(Player player)
    {
        // With no extraData1 the code is null, so the flag is hidden and the country text is
        // empty.
        string pais = player.extraData1?.pais;
        _textName.text = player.nickname;
        _firstName.text = player.firstName;
        _lastName.text = player.lastName;
        _countryFlag.sprite = GameManager.GetCountryFlag(pais);
        // The flag image is shown only when a sprite was found for the code.
        _countryFlag.gameObject.SetActive(_countryFlag.sprite != null);
        _country.text = GameManager.GetCountryName(pais);
        _about.text = player.extraData1?.acercaDeMi;
        _score.text = player.score.ToString();
    }
}
