/*
 * Runs a trivia question that the player must answer to claim a map card. MostrarTrivia requests a
 * question for the card's item from TriviaService, and PreguntaServidor fills the UI and opens the
 * window only if no answer has been given yet. RespuestaUsuario reports the answer,
 * OtraOportunidad sells a retry, and OnTriviaWindowClosed settles the card. All of these calls
 * share the current card, item, question and answer flags, and Awake keeps a single Instance by
 * destroying any extra copy.
 */
using System.Collections.Generic;
using Assets.Scripts.Trivia;
using Newtonsoft.Json;
using NorviRen.FollowDORLATRA.Networking;
using Networking.Services;
using UnityEngine;
using UnityEngine.UI;

public class TriviaController : MonoBehaviour
{

    public static TriviaController Instance { get; private set; }

    [SerializeField] private LocalPlayer localPlayer = null;
    private Card cartaActual = null;
    private Question preguntaActiva;
    /// <summary>
    /// True when the last answer matched correctAnswer. On close, it makes the card run its success
    /// handler.
    /// </summary>
    private bool cartaActualObtenida = false;
    
    [Header("CANTIDAD DE CHANCES PARA OBTENER ITEM")]
    [Header("CONTROLES PREGUNTA TRIVIA")]

    [SerializeField] private TriviaSM_AnimationsController AnimController = null;

    [SerializeField] private uint cantidadDeMonedasAPagar = 5;
    [SerializeField] private GameObject btnReintentarPorMonedas = null;
    [SerializeField] private Text txtReintentarPorMonedas = null;

    /// <summary>
    /// Set when a question window opens and cleared when it closes. While it is true, MostrarTrivia
    /// ignores new cards.
    /// </summary>
    private bool isTriviaOpened = false;

    public Image imagen;
    public Text pregunta;
    public Text aclaracion;
    public Text nombrePersonaje;
    [Header("CONTROLES RESULTADO TRIVIA")]
    public Image imagenPersonaje;
    public Text premio;

    private MapItem itemSeleccionado;
    /// <summary>
    /// Set once an answer is sent. It stops PreguntaServidor from reopening the window for a
    /// follow-up question, and it makes closing the window destroy the card.
    /// </summary>
    private bool answerAttempt = false;
    private bool wasItemIsClicked;
    
    [SerializeField] private CardDB _cardDb;
    [SerializeField] private GameObject noCoinsPopup; 
    
    public List<MapItem> listaItemColeccionados = new List<MapItem>();
    

    public void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.LogWarning("No se permiten dos instancias del singleton 'TriviaController.Instance'");
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
    }

    private void Start()
    {
        isTriviaOpened = false;
        if (null == localPlayer) localPlayer = FindObjectOfType<LocalPlayer>();
    }

    public void MostrarTrivia(Card card)
    {
        Debug.LogWarning("IS TRIVIA OPEN "  + isTriviaOpened);
        if (isTriviaOpened) return;
        
        cartaActual = card;
        
        // Cards marked dirty are ignored here; a wrong answer is one thing that marks them.
        if (cartaActual.IsDirty) return;
        
        
        cartaActualObtenida = answerAttempt = false;
        itemSeleccionado = card.temporalData;
        
        // The player id is stored as a string and parsed here, and a non-numeric id makes
        // int.Parse throw.
        ObtenerPregunta(itemSeleccionado, int.Parse(localPlayer.humanPlayerData.ID));
    }

    public void OnTriviaWindowClosed()
    {
        isTriviaOpened = false;
        // A correct answer runs the card's success handler. Any answered card, right or wrong, is
        // then destroyed, while closing without answering keeps the card.
        if (cartaActualObtenida)
            cartaActual.OnTriviaSucceeded();
        
        if (answerAttempt)
        {
            cartaActual.DestroyCard();
        }
        
        AnimController.Close();
        answerAttempt = false;
    }

    public void RespuestaUsuario(bool Respuesta)
    {
        JSONObject respuestaTrivia = new JSONObject();
        answerAttempt = true;
        cartaActualObtenida = Respuesta == preguntaActiva.correctAnswer;
        AnimController.Answered(cartaActualObtenida);

        respuestaTrivia.AddField("playerId", (int.Parse(localPlayer.humanPlayerData.ID)));
        respuestaTrivia.AddField("questionId", preguntaActiva.id.ToString());
        
        if (!cartaActualObtenida)
        {
            SoundManager.Instance.PlayOneShot("incorrecta");
            respuestaTrivia.AddField("responseCorrect", "false");
            TriviaService.SetAnswer(respuestaTrivia, RespuestaUsuarioGuardada);

            // After a wrong answer, the next question is fetched at once. Because answerAttempt is
            // now true, PreguntaServidor only refreshes the texts and leaves the window as it is,
            // ready for a paid retry.
            ObtenerPregunta(itemSeleccionado, int.Parse(localPlayer.humanPlayerData.ID));
            
            cartaActual.IsDirty = true;
        }
        else
        {
            respuestaTrivia.AddField("responseCorrect", "true");
            SoundManager.Instance.PlayOneShot("correcta");
            TriviaService.SetAnswer(respuestaTrivia, RespuestaUsuarioGuardada);
        }
    }
    
    void RemoveItem(MapItem item) => cartaActual.Recycle();
    public void PickUpItem(JSONObject res)
    {

        // Responses are arrays whose first element carries success and message, and bool.Parse
        // needs that value to print as true or false.
        if (bool.Parse(res[0]["success"].ToString()))
        {
            Debug.Log("************CORRECTO***********");
            Debug.Log("id= " + res[0]);
            RemoveItem(itemSeleccionado);
            // Collected items are kept in listaItemColeccionados after their card has been
            // recycled.
            listaItemColeccionados.Add(itemSeleccionado);
        }
        else
        {
            Debug.Log("************INCORRECTO***********");
            Debug.Log("PickUpItem failed. " + res[0]["message"]);
        }
    }

    public void DiscardItem(JSONObject res)
    {
        if (bool.Parse(res[0]["success"].ToString()))
        {
            Debug.Log("************CORRECTO***********");
            RemoveItem(itemSeleccionado);
        }
        else
        {
            Debug.Log("************INCORRECTO***********");
            Debug.Log("discardItem failed. " + res[0]["message"]);
        }
    }

    private void RespuestaUsuarioGuardada(JSONObject res) //Chequeo de respuesta
    {
        if (bool.Parse(res[0]["success"].ToString()))
        {
        }
    }

    public void ObtenerPregunta(MapItem item, int playerId) //Pide pregunta
    {
        JSONObject preguntaPedir = new JSONObject();
        
        preguntaPedir.AddField("itemId", item.itemId.ToString());
        preguntaPedir.AddField("playerId", playerId.ToString());

        Debug.Log("<color=yellow> Se pide pregunta -> "+ preguntaPedir + "</color>" );
        
        TriviaService.GetQuestion(preguntaPedir, PreguntaServidor);
    }

    private void PreguntaServidor(JSONObject res) //Parsea objeto com o pregunta
    {
        Debug.LogWarning($"<color=brown> res pregunta->{res}</color>");
        if (bool.Parse(res[0]["success"].ToString()))
        {
            // The question object arrives nested inside the first response element and is
            // deserialized with Json.NET. Its itemId is then set from the selected item rather
            // than taken from the response.
            preguntaActiva = JsonConvert.DeserializeObject<Question>(res[0]["question"].ToString());
            pregunta.text = preguntaActiva.question;
            preguntaActiva.itemId = itemSeleccionado.itemId;
            nombrePersonaje.text =
                "<color=#769E6B><b>¡Hola!</b></color> Soy " +
                _cardDb.GetItem(itemSeleccionado.itemId).ItemName;
            imagenPersonaje.sprite = imagen.sprite = _cardDb.SearchByID(itemSeleccionado.itemId).art;
            premio.text = _cardDb.GetItem(itemSeleccionado.itemId).ItemName;

            if (!answerAttempt)
            {
                isTriviaOpened = true;
                AnimController.OpenTrivia();
            }
        }
        else
        {

            Debug.Log("Ocurrió un problema al recuperar la respuesta del servidor.");
        }
    }

    public void OtraOportunidad() //Segunda oportunidad por monedas
    {
        // With 7 coins and the default price of 5, the player drops to 2, the new status is sent
        // over SocketIO, and the card can be answered again. With 4 coins, the no-coins popup is
        // shown instead.
        if (localPlayer.localPlayerData.Coins >= cantidadDeMonedasAPagar)
        {
            // Restar monedas
            localPlayer.localPlayerData.Coins -= cantidadDeMonedasAPagar;
            FindObjectOfType<NetworkPlayersManager>().SendLocalPlayerStatus(localPlayer, NorviRen.FollowDORLATRA.Enums.DataSource.SocketIO);


            AnimController.Retry();

            // Clearing both flags lets MostrarTrivia accept the card again and stops the next
            // close from destroying it.
            answerAttempt = false;
            cartaActual.IsDirty = false;
        }
        else
        {
            ShowNotEnoughCoins();
        }
    }

    private void ShowNotEnoughCoins()
    {
        noCoinsPopup.SetActive(true);
    }

    private void ResetText()
    {
        nombrePersonaje.text = "";
        pregunta.text = null;
    }
    
}
