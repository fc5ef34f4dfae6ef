/*
 * Holds one player's local state: a private coin count, three float meters that start at 1,
 * profile info and a card album.
 */
using System;
using UnityEngine;


[Serializable]
public class LocalPlayerData {

    uint coins = 0;
    public float hunger = 1f;
    public float thirst = 1f;
    public float spirituality = 1f;

    public PlayerInfo info;

	public CardAlbum album;

    public LocalPlayerData profile;

    public Action<uint> OnCoinsUpdate;
    /// <summary>
    /// Writes through this setter call OnCoinsUpdate with the new value, even when the value is
    /// unchanged; writing the private field directly skips listeners.
    /// </summary>
    public uint Coins
    {
        get { return coins; }
        set {
            coins = value;
            if (OnCoinsUpdate != null)
                OnCoinsUpdate(value);
        }
    }

	[Serializable]
    public struct PlayerInfo
    {
		public CountriesData country;
        public string region;
        public string diocese;
        public string parish;
        public string phone;
        public string bio;
    }

}
