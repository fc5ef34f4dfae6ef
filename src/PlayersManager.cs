/*
 * Awake copies the logged-in user's id, nickname, score, coins and needs into the LocalPlayer's
 * data. Remote players are then handled by id: SpawnNetworkPlayer creates a pooled avatar and
 * records it, MovePlayer repositions it, and PlayerDisconnected forgets it and recycles it. The
 * dictionary of remote avatars is the only record of who is shown, so moves and disconnects for an
 * id not in it are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using GoShared;
using NorviRen.FollowDORLATRA.Networking;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sets up the local player from the logged-in user and keeps the avatars of the other players on
/// the map.
/// </summary>
public class PlayersManager : MonoBehaviour
{
    [SerializeField] private LocalPlayer localPlayer = null;
    [SerializeField] private LocationManager locationManager = null;
    [SerializeField] private GameObject humanPlayerPrefab = null;
    /// <summary>
    /// Avatar skins, named as the player's tipo.
    /// </summary>
    [SerializeField] private Texture2D[] skins = null;

    private readonly Dictionary<string, HumanPlayer> remotePlayers = new Dictionary<string, HumanPlayer>();

    void Awake()
    {
        // Inspector references are optional; missing ones are looked up in the scene.
        if (localPlayer == null) localPlayer = FindObjectOfType<LocalPlayer>();
        if (locationManager == null) locationManager = FindObjectOfType<LocationManager>();
        // Without a LocalPlayer nothing is set up, and IsLocal then returns false for every id.
        if (localPlayer == null) return;

        LocalPlayerData data = localPlayer.localPlayerData;
        data.album = localPlayer.GetComponent<CardAlbum>();

        Player user = GameManager.Instance.User;
        if (user == null)
        {
            Debug.LogWarning("No hay usuario logueado para el jugador local (PlayersManager)");
            return;
        }
        // The numeric user id becomes a string so IsLocal can compare it with the string ids of
        // map players.
        localPlayer.humanPlayerData = new HumanPlayerData(user.id.ToString(), user.nickname, (uint)user.score);
        // The server keeps the stats as 0..100, the inverse of SendLocalPlayerStatus.
        data.Coins = (uint)user.monedas;
        // For example, energia 75 gives hunger 0.75.
        data.hunger = user.energia / 100f;
        data.thirst = user.hidratacion / 100f;
        data.spirituality = user.salud / 100f;
    }

    public UnityEvent<Coordinates> OnLocalLocationChange()
    {
        return locationManager.onLocationChanged;
    }

    public LocalPlayer GetLocalPlayer()
    {
        return localPlayer;
    }

    /// <summary>
    /// The local user and players already on the map are not spawned again.
    /// </summary>
    public void SpawnNetworkPlayer(MapPlayer player)
    {
        if (remotePlayers.ContainsKey(player.id) || IsLocal(player.id)) return;

        GameObject avatar = MapObjSpawner.Spawn(humanPlayerPrefab, player.latitud, player.longitud, null);
        HumanPlayer human = avatar.GetComponent<HumanPlayer>();
        human.humanPlayerData = new HumanPlayerData(player.id, player.nickname, 0);
        // Pooled avatars keep their OnlineAvatar, so each instance gets it added only once.
        if (avatar.GetComponent<OnlineAvatar>() == null) avatar.AddComponent<OnlineAvatar>();

        // The skin is matched by exact name. With no match, the renderer keeps whatever texture
        // its material already has.
        Texture2D skin = skins?.FirstOrDefault(s => s != null && s.name == player.tipo);
        SkinnedMeshRenderer skinRenderer = avatar.GetComponentInChildren<SkinnedMeshRenderer>();
        if (skin != null && skinRenderer != null) skinRenderer.material.mainTexture = skin;

        remotePlayers.Add(player.id, human);
    }

    public void MovePlayer(MapPlayer player)
    {
        HumanPlayer human;
        if (!remotePlayers.TryGetValue(player.id, out human) || human == null) return;
        human.transform.position = new Coordinates(player.latitud, player.longitud).convertCoordinateToVector();
    }

    public void PlayerDisconnected(string playerId)
    {
        HumanPlayer human;
        if (!remotePlayers.TryGetValue(playerId, out human)) return;
        // The id is removed even when its avatar was already destroyed, so a later spawn for the
        // same id creates a new avatar.
        remotePlayers.Remove(playerId);
        if (human != null) human.Recycle();
    }

    private bool IsLocal(string playerId)
    {
        return localPlayer != null && localPlayer.humanPlayerData != null && localPlayer.humanPlayerData.ID == playerId;
    }
}
