/*
 * Shows a popup with another player's avatar image and nickname when an avatar is clicked. Start
 * subscribes to the static OnlineAvatar.OnClicked event, and OnDestroy unsubscribes so the static
 * event keeps no reference to a destroyed popup. A click starts a coroutine that fetches the
 * player record by ID over HTTP and parses it with Json.NET. It then parses the nested extraData
 * string a second time into ExtraData1, fills this popup and hands the same Player to
 * OnlineProfileController. The popup content is the first child, hidden on start and on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using NorviRen.FollowDORLATRA.Networking;

public class AvatarPopup : MonoBehaviour
{
     public const string URI_SERVICE = "http://api.example/api";

     [SerializeField] private Image typeImage;
     [SerializeField] private Text typeName;
     [SerializeField] private Button exitBtn;
     
     [SerializeField] private OnlineProfileController OnlineProfile;

     void Start()
     {
          OnlineAvatar.OnClicked += OnClickedAvatar;
          exitBtn.onClick.AddListener(ExitPopup);
          // The first child holds the visible popup; it stays hidden until SetPopupData activates
          // it.
          transform.GetChild(0).gameObject.SetActive(false);
     }

     private void OnDestroy()
     {
          OnlineAvatar.OnClicked -= OnClickedAvatar;
     }

     private void OnClickedAvatar(HumanPlayer humanPlayer)
     {
          StartCoroutine(getProfileJugador(humanPlayer));
     }

     private void ExitPopup()
     {
          transform.GetChild(0).gameObject.SetActive(false);
     }

     public System.Collections.IEnumerator getProfileJugador(HumanPlayer humanPlayer)
     {
          string url = URI_SERVICE + "/Jugadores/" + humanPlayer.humanPlayerData.ID;
          using UnityEngine.Networking.UnityWebRequest webRequest = UnityEngine.Networking.UnityWebRequest.Get(url);
          yield return webRequest.SendWebRequest();
          // Network and HTTP errors are logged; only a good reply reaches the JSON parser.
          if (!webRequest.isNetworkError && !webRequest.isHttpError)
          {
               Debug.Log("Json other player = " + webRequest.downloadHandler.text);
               Player data = JsonConvert.DeserializeObject<Player>(webRequest.downloadHandler.text);
               // extraData is itself a JSON string, so it needs its own deserialize step before
               // SetPopupData can read imagenPerfil from extraData1.
               ExtraData1 extraData1 = JsonConvert.DeserializeObject<ExtraData1>(data.extraData);
               data.extraData1 = extraData1;

               SetPopupData(data);
               OnlineProfile.SetProfile(data);
          }
          else
          {
               Debug.Log(webRequest.error);
          }
     }

     private void SetPopupData(Player data)
     {
          Texture2D texture = StringTransformer.StringToTexture(data.extraData1.imagenPerfil);

          // When the conversion yields null, the previous sprite is kept and only the nickname
          // changes.
          if(texture != null)
          {
              // The sprite covers the whole texture, pivots at its centre and uses 100 pixels per
              // unit.
              typeImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
          }
          typeName.text = data.nickname;
          transform.GetChild(0).gameObject.SetActive(true);
     }
}
