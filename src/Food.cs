/// <summary>
/// Food resource whose clean pickups, subscribed at Start, fill local player hunger by Value and
/// play a sound.
/// </summary>
public class Food : Resource {
	protected override void Start()
	{
		base.Start();

		onPickedUp += OnFoodPickedUp;
	}

	protected void OnFoodPickedUp() {
		if(IsDirty)
			return;
		else {
		    Item.localPlayer.FillHunger(Value);
			SoundManager.Instance.PlayOneShot("otrositem-ej2");
		}
	}
}
