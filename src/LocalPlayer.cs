/*
 * Holds the local player's resources, coins, score and cards. A coroutine started in Start drains
 * hunger, thirst and spirituality every frame while updateResources is set, keeping each within 0
 * to 1. The Fill methods raise a value over gradualIncrementDuration along an animation curve and
 * notify the UI.
 */
using System;
using System.Collections;
using UnityEngine;
using NorviRen.FollowDORLATRA.Networking;
using NorviRen.FollowDORLATRA.UI;
using NorviRen.FollowDORLATRA.Enums;
using Object = UnityEngine.Object;

[RequireComponent(typeof(CardAlbum))]
public class LocalPlayer : HumanPlayer
{
    public static Transform PlayerTransform { get; private set; }

    #region Player Resources

    public bool updateResources = true;

    [SerializeField] private LocalPlayerUI playerUI = null;

    [SerializeField, Range(0,1)]
    private float resourcesDecreaseMultiplier = 0.5f;

    /// <summary>
    /// These are per-second drain rates before resourcesDecreaseMultiplier. With the default of
    /// 0.5, hunger loses 2.5e-5 per second, so a full bar empties in about 40000 seconds.
    /// </summary>
    private readonly float hungerDecreaseSpeed = 5e-5f;
    private readonly float thirstDecreaseSpeed = 1e-4f;
    private readonly float spiritualityDecreaseSpeed = 1e-5f;

    [SerializeField] private AnimationCurve gradualIncrementMotion = null;
    [SerializeField] private float grabDist = 80f;
    public float GrabDist => grabDist;
    [SerializeField] private float gradualIncrementDuration = 2f;

    public Action<CardData> OnCardAdded = delegate (CardData a) { };
    public Action<Vector3> OnPositionChanged = delegate (Vector3 vector3) {  };
    public LocalPlayerData localPlayerData;


    #endregion

    private IEnumerator UpdateResources()
    {
        while (true)
        {
            if(updateResources)
            {
                float dt = Time.deltaTime;
                localPlayerData.hunger = Mathf.Clamp01(localPlayerData.hunger - resourcesDecreaseMultiplier * hungerDecreaseSpeed * dt);
                localPlayerData.thirst = Mathf.Clamp01(localPlayerData.thirst - resourcesDecreaseMultiplier * thirstDecreaseSpeed * dt);
                localPlayerData.spirituality = Mathf.Clamp01(localPlayerData.spirituality - resourcesDecreaseMultiplier * spiritualityDecreaseSpeed * dt);
            }
            yield return null;
        }
    }

    public void FillHunger(float food)
    {
        StartCoroutine(GradualIncrement((i) => { localPlayerData.hunger = i; }, localPlayerData.hunger, food));
        playerUI.OnFillHunger();
    }

    public void FillThirst(float beverage)
    {
        StartCoroutine(GradualIncrement((i) => { localPlayerData.thirst = i; }, localPlayerData.thirst, beverage));
        playerUI.OnFillThirst();
    }

    public void FillSpirituality(float spirituality)
    {
        StartCoroutine(GradualIncrement((i) => { localPlayerData.spirituality = i; }, localPlayerData.spirituality, spirituality));
        playerUI.OnFillSpirituality();
    }

    /// <summary>
    /// Each frame writes Lerp(start, start + increment, curve(elapsed / duration)); for example, a
    /// start of 0.4 and an increment of 0.3 end at 0.7. Nothing is clamped here, and
    /// UpdateResources clamps the value on its next pass while updateResources is set.
    /// </summary>
    private IEnumerator GradualIncrement(Action<float> numberSet, float startValue, float increment)
    {
        float timeEllapsed = 0f;
        float finalValue = startValue + increment;
        while (timeEllapsed < gradualIncrementDuration)
        {
            yield return null;
            // Time advances after the yield, so the first write comes a frame later. The last step
            // can evaluate the curve past 1, and Mathf.Lerp clamps the result to the endpoints.
            timeEllapsed += Time.deltaTime;
            numberSet(Mathf.Lerp(startValue, finalValue, gradualIncrementMotion.Evaluate(timeEllapsed / gradualIncrementDuration)));
        }
        startValue = finalValue;
    }

    [SerializeField] private FloatingTextSpawner floatingTextSpawner = null;

    public void ShowFloatingTextAt(string text, Vector3 at)
    {
        // Random hue at full saturation, brightness from 0.5 to 1, fully opaque.
        floatingTextSpawner.ShowFloatingTextAt(at, text, UnityEngine.Random.ColorHSV(0, 1f, 1f, 1f, 0.5f, 1f, 1f, 1f), "+", "");
    }

    public void AddCoins(uint coins)
    {
        localPlayerData.Coins += coins;
    }

    public void AddScore(uint score)
    {
        humanPlayerData.Score += score;
    }

    public void AddCard(CardData card)
    {
        // Listeners hear of the card before it is stored in the album.
        OnCardAdded?.Invoke(card);
        localPlayerData.album.AddCard(card);
    }

    public void OpenVideo(Sprite imagen)
    {
        playerUI.OpenPopUpVideo(imagen);
    }

    private void Start()
    {
        // The static property holds the transform of the last LocalPlayer that ran Start.
        PlayerTransform = transform;

        StartCoroutine(UpdateResources());

        if (null == floatingTextSpawner) floatingTextSpawner = FindObjectOfType<FloatingTextSpawner>();
    }

    /// <summary>
    /// Draws the grab radius while the object is selected.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        DrawGizmos.Drawer.DrawCircle(transform, Color.red, grabDist);
    }
}
