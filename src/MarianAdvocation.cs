/*
 * Card data for a Marian advocation. Init fills the base fields, stores the text fields, looks up
 * the country flag by alpha2 code and sets the shared type icon.
 */
using UnityEngine;

/// <summary>
/// Card of a Marian advocation; saints and blessed are stored as this type too. For those,
/// description holds the JSON that SaintAndBlessedSetterUI reads.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "MarianAdvocation", menuName = "Interactables/MarianAdvocation")]
public class MarianAdvocation : CardData {
	public Sprite countryFlag;
	public string prayer;
	public string country;
	public string festivalDate;
	public string century;
	public string phrase;
	public string commemoration;

	public void Init(int iD, Sprite art, string name, string description
		, Rarity rarity, string onPickUpPlay, string prayer, string country, string festivalDate
		, string century, string phrase, string commemoration, string alpha2code) {
		// alpha2code goes to the base Init as well as to the flag lookup below.
		Init(iD, art, name, description, rarity, onPickUpPlay, alpha2code);

		this.prayer        = prayer;
		this.country       = country;
		this.festivalDate  = festivalDate;
		this.century       = century;
		this.phrase        = phrase;
		this.commemoration = commemoration;
		// An empty or unknown code leaves countryFlag null.
		countryFlag = GameManager.GetCountryFlag(alpha2code);
		SetIcon();
	}

	public override string GetInitials() {
		return "MA";
	}

	public override System.Type GetCardClassType() {
		return typeof(MarianAdvocation);
	}

	public override string GetCardSubType() {
		return "Advocación Mariana";
	}

	public override string GetOneLinerInfo() {
		return country;
	}

	public override void SetIcon() {
		// Every card of this class, saints and blessed included, gets the MarianAdvocation type
		// sprite; CardDB.Instance must already be set.
		icon = CardDB.Instance.GetItemTypeData(ServerItem.Type.MarianAdvocation).ItemSprite;
	}
}
