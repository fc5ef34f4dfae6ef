/*
 * Serializable item definition that NetworkItemsManager.StoreMultiplayerItems deserializes from a
 * JSON array sent by the server.
 */
using System;

namespace NorviRen.FollowDORLATRA.Networking
{
    [Serializable]
    public class ItemData
    {
        public int itemId;
        public string nombre; 
        /// <summary>
        /// AddItemsFromServer parses this string as JSON and reads an optional "photo" field from
        /// it.
        /// </summary>
        public string descripcion; 
        public string tipo; 
        public string photo;
        public bool stackable;
        public int energia;
        public int hidratacion;
        public int salud;
        public int maxAmmo;
        public bool removeInfection;
        public bool cureZombieState;
        public int coins; // VARIABLE PARA MANEJAR CANTIDAD DE MONEDAS DEL ITEM
    }
}
