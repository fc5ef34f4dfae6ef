/*
 * Picking up a coin plays a sound and adds the item's value, cast to uint, to the local player's
 * coins. A click on the coin is passed to the static onCoinClicked listeners.
 */
using System;
using UnityEngine;

public class Coin : Consumable
{
    public static Action<Coin> onCoinClicked;
    private uint Coins => (uint) Value;
    
    protected override void Start()
    {
        base.Start();
        onPickedUp += OnCoinsPickedUp;
        onClicked += () => onCoinClicked.Invoke(this);
    }
    
    protected void OnCoinsPickedUp()
    {   
        if (IsDirty)
        {
            return;
        }
        
        SoundManager.Instance.PlayOneShot("moneda");
        
        Item.localPlayer.AddCoins(Coins);
    }
}
