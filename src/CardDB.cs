/*
 * Keeps two id-keyed catalogues: items holds a ServerItem for every known id, and cards holds the
 * CardData only for ids that are cards. Awake sets Instance and registers the consumables.
 * GenerateItemDict then adds the local card assets, and StoreMultiplayerItem adds one server item
 * at a time, building its card from the item's JSON description. A later entry with the same id
 * replaces the earlier one in both dictionaries. An unknown id never throws: GetItem falls back to
 * ServerItem.noneItem and SearchByID to null.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using NorviRen.FollowDORLATRA.Networking;
using UnityEngine;

/// <summary>
/// Item and card catalogue: id to ServerItem (name, type, art, prefab) and id to CardData. The
/// consumables (ids 0 to 3) always come from local assets; the cards come from local assets
/// (GenerateItemDict) or from the server (StoreMultiplayerItem).
/// </summary>
public class CardDB : MonoBehaviour
{
    public static CardDB Instance { get; private set; }

    [SerializeField] private ScriptableObjects.ItemType[] itemTypes = null;
    [SerializeField] private ConsumableScriptable[] consumables = null;
    [SerializeField] private CardData[] localCards = null;
    /// <summary>
    /// Item prefabs named as the tipo they show (food, drink, coin...); every other item uses cardPrefab.
    /// </summary>
    [SerializeField] private GameObject[] itemPrefabs = null;
    [SerializeField] private GameObject cardPrefab = null;
    [SerializeField] private GameObject[] videoPrefabs = null;

    private readonly Dictionary<int, ServerItem> items = new Dictionary<int, ServerItem>();
    private readonly Dictionary<int, CardData> cards = new Dictionary<int, CardData>();

    void Awake()
    {
        Instance = this;
        foreach (ConsumableScriptable c in consumables)
        {
            // The consumable's ID is cast straight to ServerItem.Type, so each consumable's ID
            // must equal its type's enum value; the prefab is chosen by its tipo text instead.
            items[c.ID] = new ServerItem(c.ID, c.nombre, (ServerItem.Type)c.ID, c.descripcion, c.art, GetPrefab(c.tipo));
        }
    }

    /// <summary>
    /// Adds the local card assets.
    /// </summary>
    public void GenerateItemDict()
    {
        foreach (CardData card in localCards)
        {
            // SetIcon may read CardDB.Instance (MarianAdvocation's does), so this must run after
            // Awake has set Instance.
            card.SetIcon();
            ServerItem.Type type = GetCardType(card);
            // The prefab is looked up by the enum name of the derived type, for example
            // "OldTestament"; with no prefab of that name the card prefab is used.
            items[card.ID] = new ServerItem(card.ID, card.name, type, card.description, card.art, GetPrefab(type.ToString()));
            cards[card.ID] = card;
        }
    }

    public int GetItemsCount()
    {
        return items.Count;
    }

    /// <summary>
    /// imagePath is the item's saved image (raw bytes); without it the item has no art.
    /// </summary>
    public void StoreMultiplayerItem(ItemData item, string imagePath)
    {
        // The parsed type picks the card class below, but the prefab lookup uses the raw tipo
        // text.
        ServerItem.Type type = Enum<ServerItem.Type>.Parse(item.tipo);
        Sprite art = LoadArt(imagePath);
        items[item.itemId] = new ServerItem(item.itemId, item.nombre, type, item.descripcion, art, GetPrefab(item.tipo));

        CardData card = CreateCard(item, type, art);
        // Types without a card case, such as the consumables, get only an item entry, so
        // SearchByID returns null for them.
        if (card != null) cards[item.itemId] = card;
    }

    private CardData CreateCard(ItemData item, ServerItem.Type type, Sprite art)
    {
        switch (type)
        {
            case ServerItem.Type.biblical:
            case ServerItem.Type.NewTestament:
            case ServerItem.Type.OldTestament:
                // For biblical types the description is JSON read as BookInfo, and the raw JSON is
                // still stored as the card's description. Only OldTestament becomes an Old
                // Testament card; biblical and NewTestament both become New Testament.
                BookInfo book = JsonConvert.DeserializeObject<BookInfo>(item.descripcion);
                Biblical biblical = ScriptableObject.CreateInstance<Biblical>();
                biblical.Init(item.itemId, art, item.nombre, item.descripcion, Rarity.Common, null, book.book, book.read, book.category,
                    type == ServerItem.Type.OldTestament ? Biblical.BiblicalType.OldTestament : Biblical.BiblicalType.NewTestament, null);
                return biblical;
            case ServerItem.Type.MarianAdvocation:
            case ServerItem.Type.virginMary:
            case ServerItem.Type.Saint:
            case ServerItem.Type.Blessed:
                // All four saint-like types become a MarianAdvocation built from the SaintInfo
                // JSON in the description.
                SaintInfo saint = JsonConvert.DeserializeObject<SaintInfo>(item.descripcion);
                MarianAdvocation marian = ScriptableObject.CreateInstance<MarianAdvocation>();
                marian.Init(item.itemId, art, item.nombre, item.descripcion, Rarity.Common, null, saint.prayer, saint.country,
                    saint.commemoration, saint.birthdate, saint.phrase, saint.commemoration, saint.country);
                return marian;
            case ServerItem.Type.worksOfMercy:
            case ServerItem.Type.Corporal:
            case ServerItem.Type.Spiritual:
                // No JSON is read here. Spiritual gives a spiritual work, while worksOfMercy and
                // Corporal both give a corporal one.
                WorkOfMercy mercy = ScriptableObject.CreateInstance<WorkOfMercy>();
                mercy.Init(item.itemId, art, item.nombre, item.descripcion, Rarity.Common, null,
                    type == ServerItem.Type.Spiritual ? WorkOfMercy.WorkOfMercyType.Spiritual : WorkOfMercy.WorkOfMercyType.Corporal, null);
                mercy.SetIcon();
                return mercy;
            default:
                return null;
        }
    }

    /// <summary>
    /// Maps a local asset back to a type: a Biblical by its testament, any WorkOfMercy to
    /// worksOfMercy, and every other card to MarianAdvocation.
    /// </summary>
    private static ServerItem.Type GetCardType(CardData card)
    {
        Biblical biblical = card as Biblical;
        if (biblical != null)
            return biblical.type == Biblical.BiblicalType.OldTestament ? ServerItem.Type.OldTestament : ServerItem.Type.NewTestament;
        if (card is WorkOfMercy) return ServerItem.Type.worksOfMercy;
        return ServerItem.Type.MarianAdvocation;
    }

    private GameObject GetPrefab(string tipo)
    {
        // Names match case-insensitively and the first match wins, so tipo "Coin" finds a prefab
        // named "coin"; null entries are skipped.
        GameObject prefab = itemPrefabs.FirstOrDefault(p => p != null && string.Equals(p.name, tipo, System.StringComparison.OrdinalIgnoreCase));
        return prefab != null ? prefab : cardPrefab;
    }

    private static Sprite LoadArt(string imagePath)
    {
        if (!File.Exists(imagePath)) return null;
        // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(imagePath));
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public GameObject GetVideoPrefab(int index)
    {
        // index must lie within videoPrefabs; out of range, the array access throws.
        return videoPrefabs[index];
    }

    public ServerItem GetItem(int itemId)
    {
        ServerItem item;
        return items.TryGetValue(itemId, out item) ? item : ServerItem.noneItem;
    }

    public CardData SearchByID(int id)
    {
        CardData card;
        return cards.TryGetValue(id, out card) ? card : null;
    }

    public T SearchByID<T>(int id) where T : CardData
    {
        return SearchByID(id) as T;
    }

    /// <summary>
    /// The type's asset; an empty one (no sprite) when the scene has none for that type.
    /// </summary>
    public ScriptableObjects.ItemType GetItemTypeData(ServerItem.Type type)
    {
        ScriptableObjects.ItemType data = itemTypes.FirstOrDefault(t => t != null && t.Type == type);
        if (data != null) return data;
        Debug.LogWarning("Falta el ItemType de " + type + " en CardDB");
        // The fallback is not stored, so every later call for the same missing type logs again and
        // creates another asset.
        data = ScriptableObject.CreateInstance<ScriptableObjects.ItemType>();
        data.Type = type;
        return data;
    }
}
