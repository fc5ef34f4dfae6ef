/*
 * Fills a detail panel from the Biblical card assigned to data each time the panel is enabled, so
 * callers set data before activating it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BiblicalDetailSetter : MonoBehaviour {

	[HideInInspector]
	public Biblical data;
	public Image Art;
	public Text Book;
	public Text title;
	public Text Read;
	public Text Category;

	void OnEnable(){
		if (null == data) {
			// With no data the panel keeps whatever it showed before.
			Debug.LogWarning ("null data en [BiblicalDetailSetter]");
			return;
		}
		Art.sprite = data.art;
		title.text = data.name;
		Book.text = data.book;
		Read.text = data.read;
		Category.text = data.category;
	}

}
