/*
 * Card data for a work of mercy, either corporal or spiritual. It supplies the initials, subtitle
 * and one-line info that card views read from CardData.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "WorkOfMercy", menuName = "Interactables/WorkOfMercy")]
public class WorkOfMercy : CardData {
	#region MemberVariables
	public WorkOfMercyType type = WorkOfMercyType.Corporal;
	#endregion

	public enum WorkOfMercyType {Corporal, Spiritual}

	public void Init(int iD, Sprite art, string name, string description
		, Rarity rarity, string onPickUpPlay,
		WorkOfMercyType type, string alpha2code) {

		Init(iD, art, name, description, rarity, onPickUpPlay, alpha2code);
		this.type = type;
	}

	public override string GetInitials() {
		switch(type) {
		case WorkOfMercyType.Corporal:
			return "C";
		case WorkOfMercyType.Spiritual:
			return "S";
		}

		// A single space is returned only for enum values outside Corporal and Spiritual.
		return " ";
	}

	public override System.Type GetCardClassType() {
		return typeof(WorkOfMercy);
	}

	public override string GetCardSubType() {
		return "Obra de la Misericordia";
	}

	public override string GetOneLinerInfo() {
		// The one-liner is the card's full description.
		return description;
	}

	public override void SetIcon() {
		// Both kinds share one icon, the worksOfMercy sprite from CardDB.
		icon = CardDB.Instance.GetItemTypeData(ServerItem.Type.worksOfMercy).ItemSprite;
	}
}
