using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The cards the local player has collected. Copies are kept, so a card can be counted by ID.
/// </summary>
public class CardAlbum : MonoBehaviour
{
    private readonly List<CardData> cards = new List<CardData>();

    public void AddCard(CardData card)
    {
        cards.Add(card);
    }

    public T[] GetAlbumCards<T>() where T : CardData
    {
        return cards.OfType<T>().ToArray();
    }
}
