using UnityEngine;
using NorviRen.FollowDORLATRA.GameComponents;

/// <summary>
/// A player on the map, local or remote. PlayersManager gives it its data.
/// </summary>
public class HumanPlayer : BaseCharacter
{
    public HumanPlayerData humanPlayerData;

    private Collider _collider;
    public Collider Collider => _collider;

    private void Awake()
    {
        _collider = GetComponent<Collider>();
        rigidbody = GetComponent<Rigidbody>();
    }
}
