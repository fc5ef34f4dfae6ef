/*
 * Describes an item known to the server: id, name, type, description, sprite and prefab, plus an
 * abbreviation derived from the type. The private constructor exists only for the shared noneItem
 * sentinel, whose id is -1.
 */
using UnityEngine;

public class ServerItem {
	private const int ItemNoEncontrado = -1;
	/// <summary>
	/// This shared instance represents "no item"; its id is ItemNoEncontrado and every other field
	/// is left at its default.
	/// </summary>
	public static ServerItem noneItem = new ServerItem();

	public enum Type {
		unknown = 0,
		food = 1, // Hambre
		drink = 2, // Sed
		coin = 3, // Coin
		biblical = 4, // Personajes Biblicos
		MarianAdvocation = 5,
		worksOfMercy = 6,
		NewTestament = 7,
		OldTestament = 8,
		Blessed = 9,
		Saint = 10,
		Corporal = 11,
		virginMary = 12,
		Spiritual = 176,
	}

	int itemId;
	string description;
	Type itemType;
	bool removeInfection;
	bool cureZombieState;
	protected int maxAmmo;

	string abreviation;
	Sprite sprite;

	public GameObject ItemPrefab { get; set; }

	public string ItemName { get; set; }
	public string Description {
		get {
			return description;
		}
		set {
			description = value;
		}
	}
	public Type ItemType {
		 get {
			return itemType;
		}
		set {
			itemType = value;
		}
	}
	public Sprite Sprite {
		get {
			return sprite;
		}
		set {
			sprite = value;
		}
	}

	public int ItemId {
		get {
			return itemId;
		}
		set {
			itemId = value;
		}
	}

	private ServerItem() {
		itemId = ItemNoEncontrado;
	}

	public ServerItem(int _itemId, string _itemName, Type _itemType, string _description, Sprite _sprite, GameObject _itemPrefab) {
		itemId = _itemId;
		ItemName = _itemName;
		itemType = _itemType;
		sprite = _sprite;
		description = _description;
		ItemPrefab = _itemPrefab;

		// Only the four card-like types get an abbreviation (NT, AT, ST, BL); every other type
		// gets an empty string.
		switch(_itemType) {
		case Type.NewTestament:
			abreviation = "NT";
			break;
		case Type.OldTestament:
			abreviation = "AT";
			break;
		case Type.Saint:
			abreviation = "ST";
			break;
		case Type.Blessed:
			abreviation = "BL";
			break;
		default:
			abreviation = "";
			break;
		}
	}
}
