/*
 * A collectible card in the world. When the local player touches it, a trivia question starts, and
 * a correct answer adds the card to the player and reports the pickup to the server. The server
 * reply carries a score, which is added to the player and shown as floating text three seconds
 * later. Clicks send the card's data out through a static event.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Card : Item ,IComparable<CardData>
{
    [SerializeField]
    public CardData data;
    private uint Score = 100;
    public static Action<CardData> OnCardClicked;
    private GraphicRaycaster graphicRaycaster;
    protected override void Start()
    {
        base.Start();

        onPickedUp += OnCardPickedUp;
        onClicked += ()=> OnCardClicked.Invoke(data);
        onPickUpSuccess += OnPickUpSuccess;
    }

    protected void OnCardPickedUp()
    {
        // While IsDirty is set, a pickup does nothing and no trivia is shown.
        if (IsDirty)
        {
        }
        else
            TriviaController.Instance.MostrarTrivia(this);
    }
    public void OnTriviaSucceeded()
    {
        
        localPlayer.AddCard(data);
        SendPickUpToServer();

    }

    private void OnPickUpSuccess(JSONObject res)
    {
        // The score comes from the first element of the server reply, and uint.Parse throws unless
        // that text is a non-negative integer.
        var score = res[0]["score"].ToString();
        localPlayer.AddScore(uint.Parse(score));

        StartCoroutine(ShowFloatingTextDelay(3, score));
    }

    private IEnumerator ShowFloatingTextDelay(int delay, string score)
    {
        yield return new WaitForSeconds(delay);
        localPlayer.ShowFloatingTextAt(score, transform.position);
    }

    public void DestroyCard()
    {
        _animator.SetBool("itemPicked", true);
        Recycle(4);
    }

    /// <summary>
    /// Lower rarity sorts first, and equal rarity falls back to comparing names.
    /// </summary>
    public int CompareTo(CardData obj)
    {
        var c1 = data.rarity;
        var c2 = obj.rarity;
        if (c1 == c2) 
            return data.name.CompareTo(obj.name);
        else if(c1 < c2) 
            return -1;
        else
            return 1;
        
    }

    public override void OnCollidedWith(Interactable interactable)
    {

        if (localPlayer == interactable as LocalPlayer)
        {
            Debug.Log("<color=blue> Card collision with player </color>");
            onPickedUp?.Invoke();
        }
    }



}
