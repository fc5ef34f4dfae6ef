/*
 * Base for map items that the player picks up. A pickup happens when the local player collides
 * with the item, or taps it within GrabDist. It runs the subclass's onPickedUp, sets the pick
 * animation and calls Recycle. SendPickUpToServer reports the pickup, and the reply goes to
 * onPickUpSuccess or onPickUpError. The reply also sets IsDirty, which blocks further reports
 * until OnEnable clears it. Every item shares one static reference to the local player.
 */
using System;
using UnityEngine;
using NorviRen.FollowDORLATRA.Networking;
using NorviRen.FollowDORLATRA;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public abstract class Item : Interactable
{
    public enum ItemType { Espiritualidad = 0, Comida = 1, Agua = 2 }
    protected Sprite icon = null;
    public Sprite Icon { get => icon; }
    public float Multiplier { get; set; } = 1f;

    protected static LocalPlayer localPlayer;
    protected string id;
    public string ID
    {
        get
        {
            return id;
        }
    }

    [Range(0, 1)]
    [SerializeField] private float value = 1f;
    public float Value
    {
        get
        {
            // The inspector value is scaled by Multiplier; for example, 0.5 with a Multiplier of 2
            // gives 1.
            return value * Multiplier;
        }
    }

    private int fingerID = -1;

    public MapItem temporalData;
    public bool IsDirty;

    protected Action onPickedUp, onClicked = null;
    public Action<JSONObject> onPickUpSuccess, onPickUpError = null;

    protected virtual void Start()
    {
        IsDirty = false;

        if (null == localPlayer) localPlayer = FindObjectOfType<LocalPlayer>();

        Animator anim = GetComponentInChildren<Animator>();
        if (null != anim)
        {
            _animator = anim;
            _animator.enabled = true;
        }
    }

    public override void OnCollidedWith(Interactable interactable)
    {
        if (localPlayer == interactable as LocalPlayer)
        {
            onPickedUp?.Invoke();
            _animator.SetBool("itemPicked",true);
            Recycle();
        }
    }

    protected Animator _animator;
    private void OnEnable()
    {
        IsDirty = false;
        if(_animator != null)
        {
            _animator.SetBool("itemPicked",false);
            // When an item with an Animator is enabled again, this resets the pick flag and
            // reactivates the first child's first child, so that hierarchy must exist.
            transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        }
    }

    protected void SendPickUpToServer()
    {
        if(IsDirty)
            return;

        NetworkItemsManager.SendPickedItem(GameManager.Instance.User.id,temporalData.id,OnPickedResponse);
    }

    private void OnPickedResponse(JSONObject res)
    {
        // Expects the reply's first element to hold a success field; bool.Parse throws if that
        // field is not a boolean string.
        if(bool.Parse(res[0]["success"].ToString()))
        {
            Debug.Log("res picked item->"+res);
            onPickUpSuccess?.Invoke(res);
        }
        else 
        {
            Debug.Log("error res picked item->"+res);
            onPickUpError?.Invoke(res);
        }

        IsDirty = true;
    }

    void OnMouseUpAsButton()
    {
        fingerID = 0;
        if (!EventSystem.current.IsPointerOverGameObject(fingerID))
        {
            float dist = Vector3.Distance(transform.position, localPlayer.transform.position);
            // Beyond GrabDist a tap only raises onClicked; within it the tap counts as a collision
            // with the player.
            if (dist > localPlayer.GrabDist) onClicked?.Invoke();
            else OnCollidedWith(localPlayer);
        }
    }
}
