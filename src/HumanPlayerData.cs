using System;
 using Assets.Scripts.Networking;
 using NorviRen.FollowDORLATRA.Enums;

/// <summary>
/// Data that needs to be passed over the network about human players
/// </summary>
[System.Serializable]
public class HumanPlayerData : INetworkRelevant
{
    /// <summary>
    /// ID uniquely identifying this player
    /// </summary>
    public string ID { get; private set; }
    /// <summary>
    /// Name for display
    /// </summary>
    string _name;
    /// <summary>
    /// Every set raises OnNameUpdated, even when the value is unchanged.
    /// </summary>
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnNameUpdated?.Invoke(_name);
        }
    }
    public Action<uint> OnScoreUpdate;
    
    private uint score;
    /// <summary>
    /// Every set raises OnScoreUpdate with the new value, even when it is unchanged.
    /// </summary>
    public uint Score
    {
        get => score;
        set
        {
            score = value;
            OnScoreUpdate?.Invoke(score);
        }
    }
    
    public Action<string> OnNameUpdated;

    /// <summary>
    /// The data of the human player that, if change, players have to receive updated.
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="name"></param>
    /// <param name="score"></param>
    public HumanPlayerData(string ID, string name, uint score)
    {
        // The setters run here, but both events are still null, so nothing is raised.
        this.ID = ID;
        this.Name = name;
        this.Score = score ;
    }
    

    /// <summary>
    /// Every instance reports Important.
    /// </summary>
    public NetworkRelevancy GetNetworkRelevancy()
    {
        return NetworkRelevancy.Important;
    }
}
