/*
 * Editor-creatable asset pairing a ServerItem.Type with its sprite, display name and description.
 */
using UnityEngine;

namespace ScriptableObjects {
	[System.Serializable]
	[CreateAssetMenu(fileName = "ItemTypes", menuName = "Item/Type", order = 1)]
	public class ItemType : ScriptableObject {
		public Sprite ItemSprite;
		public ServerItem.Type Type;
		public string Name;
		public string Description;
 	}
}
