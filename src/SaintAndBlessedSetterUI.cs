/*
 * Fills a saint or blessed detail view on enable. Most fields come straight from data, while
 * country, abstract and place come from JSON stored in data.description.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class SaintAndBlessedSetterUI : MonoBehaviour {
	[HideInInspector]
	public MarianAdvocation data;

	public Image image, flag;
	public Text name, DateOfBirth, Commemoration, Phrase, Place, Abstract, Country;

	void OnEnable() {

		if(data == null) Debug.LogWarning("DATA NULL EN DETALLES [SaintAndBlessedSetterUI]");
		else {

			// The description is expected to be JSON for SaintAndBlessedDescription; malformed
			// JSON makes JsonConvert throw before any field is set.
			SaintAndBlessedDescription saintAndBlessedFields = JsonConvert.DeserializeObject<SaintAndBlessedDescription>(data.description);

			flag.sprite   = data.countryFlag;
			image.sprite  = data.art;
			DateOfBirth.text  = data.century;
			name.text     = data.name;
			Phrase.text   = data.phrase;
			Country.text = saintAndBlessedFields.country;
			Commemoration.text = data.commemoration;
			Abstract.text = saintAndBlessedFields.abstractText;
			Place.text = saintAndBlessedFields.place;
		}
	}
}
