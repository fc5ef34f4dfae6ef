/*
 * On pickup, unless IsDirty is set, fills the local player's spirituality by Value and plays a
 * one-shot sound.
 */
using UnityEngine;

public class Spirituality : Resource
{
    protected override void Start()
    {
        base.Start();
        onPickedUp += OnSpiritualityPickedUp;
    }

    protected void OnSpiritualityPickedUp()
    {
        if(IsDirty)
            return;

        localPlayer.FillSpirituality(Value);
        SoundManager.Instance.PlayOneShot("otrositem-ej");
    }
}
