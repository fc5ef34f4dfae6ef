/*
 * Abstract ScriptableObject base for card assets. It holds the shared identity, art, rarity and
 * country-code fields, and leaves type-specific text and icon logic to subclasses. Subclasses fill
 * the fields through the protected Init.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class CardData : ScriptableObject
{
    public int ID;
    public Sprite art;
    public Sprite icon;
    /// <summary>
    /// The new modifier hides the inherited Object.name, so this field is separate from the asset's
    /// own name.
    /// </summary>
    public new string name;
    public string description;
    public Rarity rarity;
    public string alpha2code;

    public abstract string GetInitials();
    public abstract Type GetCardClassType();
    public abstract String GetCardSubType();
    public abstract String GetOneLinerInfo();
    public abstract void SetIcon();

    protected void Init(int iD, Sprite art, string name, string description, Rarity rarity, string onPickUpPlay, string alpha2code)
    {
        ID = iD;
        this.art = art;
        this.name = name;
        this.description = description;
        this.rarity = rarity;
        // The code is stored in lowercase, and a null argument stays null because of the ?.
        // operator.
        this.alpha2code = alpha2code?.ToLower();
    }
}
