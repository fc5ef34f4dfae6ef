/*
 * Fills a Marian advocation detail view from the assigned data each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MAdvUIsetter : MonoBehaviour {
	[HideInInspector]
	public MarianAdvocation data;

	[SerializeField]
	Image _Sprite, _Flag;

	[SerializeField]
	Text _Name, _Pray, _Country, _CommemorationDate;

	void Start() {

	}

	void Update() {

	}

	/// <summary>
	/// The fields refresh only on enable, so data must be set before the object is activated; a
	/// null leaves the previous contents.
	/// </summary>
	void OnEnable() {
		if(data == null) Debug.LogWarning("NULL card data [MAdvUIsetter]");
		else {
			_Flag.sprite               = data.countryFlag;
			_Sprite.sprite             = data.art;
			_Name.text = data.name;
			// The verbatim string matches the literal four characters backslash-r-backslash-n, not
			// a real line break.
			_Pray.text                 = data.prayer.Replace(@"\r\n", " ");
			_Country.text              = data.country.ToString();
			_CommemorationDate.text = data.festivalDate;
		}
	}
}
