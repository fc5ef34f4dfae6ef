/*
 * Sends trivia requests to the server through one shared network service: submitting answers,
 * fetching questions and discarding inventory items. Init has to run first, because every method
 * emits through the stored service. The answer and question calls catch and log any exception from
 * the emit, and server replies go to the caller's action.
 */
using Assets.Scripts.Trivia;
using UnityEngine;

namespace Networking.Services
{
    public static class TriviaService
    {
        /// <summary>
        /// Set only by Init and read by every method in this class.
        /// </summary>
        private static NorviRen.FollowDORLATRA.Networking.NetworkService _ns;

        public static void Init(NorviRen.FollowDORLATRA.Networking.NetworkService ns)
        {
            _ns = ns;
        }

        /// <summary>
        /// The given data is forwarded unchanged as the payload of the setAnswer event.
        /// </summary>
        public static void SetAnswer(JSONObject data, System.Action<JSONObject> action)
        {
            try
            {
                _ns.EmitToServer(data, "setAnswer", action);
                Debug.Log("Envia respuesta de la pregunta al servidor");
            }
            catch (System.Exception ex)
            {
                Debug.Log("Error al guardar respuesta del usuario en el servidor. Detalle: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// The given data is forwarded unchanged as the payload of the getQuestion event.
        /// </summary>
        public static void GetQuestion(JSONObject data, System.Action<JSONObject> action)
        {
            try
            {
                _ns.EmitToServer(data, "getQuestion", action);
                Debug.Log("Solicita pregunta al servidor");
            }
            catch (System.Exception ex)
            {
                Debug.Log("Error al guardar respuesta del usuario en el servidor. Detalle: " + ex.Message.ToString());
            }
        }

        #region Inventario Trivia
        public static void DiscardItem(int id, System.Action<JSONObject> action)
        {
            Debug.Log("Call to NetWorkManager.discardItem()");

            // The numeric id is sent as text in a single-entry map, so an id of 7 goes out under
            // the key id as the string "7".
            var dict = new System.Collections.Generic.Dictionary<string, string>()
            {
                { "id", id.ToString() }
            };

            // The reply goes to the caller's action. There is no try block here, so emit errors
            // reach the caller.
            _ns.EmitToServer(new JSONObject(dict), "discardItem", action);
        }
        #endregion
    }
}
