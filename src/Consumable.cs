/*
 * Base for pickup items that carry a name, description and item type, set in the inspector or
 * through InitConsumable. Start runs Item's setup first and then adds SendPickUpToServer to the
 * onPickedUp event.
 */
using UnityEngine;

public abstract class Consumable : Item
{
    [SerializeField] private string consumableName;
    
    [SerializeField] private string description;

    [SerializeField] private ScriptableObjects.ItemType itemType;

    #region Properties

    public string ConsumableName
    {
        get => consumableName;
    }
    public string Desription
    {
        get => description;
    }
    public ScriptableObjects.ItemType ItemType
    {
        get => itemType;
    }

    #endregion
    
    protected override void Start()
    {
        base.Start();
        onPickedUp += SendPickUpToServer;
    }

    protected void InitConsumable(string name, string description)
    {
        this.consumableName = name;
        this.description = description;
    }
}
