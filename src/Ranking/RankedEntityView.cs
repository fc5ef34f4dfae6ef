/*
 * Fills a ranking row's UI from a RankedEntity in one of three layouts: player, country or e-team.
 * Every layout writes the name and score text. Each writes the place only when that Text is
 * assigned. In the player layout, the profile photo is set only when the entry's email matches the
 * logged-in user in GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ranking
{
	public class RankedEntityView : MonoBehaviour
	{
		[SerializeField]
		private Image profileImg;
		[SerializeField]
		private Text name;
		[SerializeField]
		private Text score;
		[SerializeField]
		private Text place;

		public void SetPlayerView(RankedEntity data)
		{
			name.text = data.nickname;
			score.text = data.score;

			// The place field is optional, so rows without a place Text skip it.
			if (place != null)
			{
				place.text = data.place.ToString();
			}

			// SetPhoto shows the logged-in user's photo, so only the user's own entry gets it.
			if (profileImg != null && data.email == GameManager.Instance.User.email)
			{
                SetPhoto();
			}
		}

		public void SetCountryView(RankedEntity data)
		{
			// When GetCountryName returns an empty string, the raw pais value is shown instead.
			string aux = GameManager.GetCountryName(data.pais) == "" ? data.pais : 
				GameManager.GetCountryName(data.pais);

			name.text = aux;
			score.text = data.score;

			if (place != null)
			{
				place.text = data.place.ToString();
			}
		}
		
		public void SetEteamView(RankedEntity data)
        {
			name.text = data.nickname;
			score.text = data.score;

			if (place != null)
			{
				place.text = data.place.ToString();
			}
        }

        public void SetPhoto()
        {
            // Decodes the logged-in user's stored profile image string into a texture. A null
            // texture leaves the current sprite unchanged.
            Texture2D texture = StringTransformer.StringToTexture(GameManager.Instance.User.extraData1.imagenPerfil);
            if (texture != null)
            {
                // The sprite spans the whole texture, is pivoted at its centre and uses 100 pixels
                // per unit.
                profileImg.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
            }
        }
    }

	/// <summary>
	/// Row data for all three views. The score is a preformatted string, and place is shown with
	/// ToString.
	/// </summary>
	[System.Serializable]
	public class RankedEntity
	{
		public string id;
		public string email;
		public string nickname;
		public string score;
		public int place;
		public string pais;
	}

}
