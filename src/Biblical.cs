/*
 * Card data for a biblical character. It adds book, reading, category and testament to the base
 * CardData, and derives its initials and icon from the testament type. The icon sprite is looked
 * up in CardDB by the matching ServerItem.Type.
 */
using UnityEngine;

#pragma warning disable 649 //never assigned

[System.Serializable]
[CreateAssetMenu(fileName = "Biblical", menuName = "Interactables/Biblical")]
public class Biblical : CardData {
	public string book;
	public string read;
	public string category;
	public BiblicalType type;

	public enum BiblicalType {OldTestament, NewTestament}

	public void Init(int iD, Sprite art, string name, string description
		, Rarity rarity, string onPickUpPlay, string book, string read, string category, BiblicalType type, string alpha2code) {
		// The base Init runs first, and SetIcon runs last because the icon depends on the type
		// assigned just before it.
		Init(iD, art, name, description, rarity, onPickUpPlay, alpha2code);

		this.book     = book;
		this.read     = read;
		this.category = category;
		this.type     = type;
		SetIcon();
	}

	public override string GetInitials() {
		if(type.Equals(BiblicalType.NewTestament))
			return "NT";
		if(type.Equals(BiblicalType.OldTestament))
			return "OT";
		// Reached only for an enum value outside the two declared members.
		return "";
	}

	public override System.Type GetCardClassType() {
		return typeof(Biblical);
	}

	public override string GetCardSubType() {
		return "Personaje Bíblico";
	}

	public override string GetOneLinerInfo() {
		return book;
	}

	public override void SetIcon() {
		// Any type other than NewTestament, including out-of-range values, gets the Old Testament
		// sprite.
		if(type == BiblicalType.NewTestament) {
			icon = CardDB.Instance.GetItemTypeData(ServerItem.Type.NewTestament).ItemSprite;
		} else {
			icon = CardDB.Instance.GetItemTypeData(ServerItem.Type.OldTestament).ItemSprite;
		}
	}
}
