 /*
  * ScriptableObject asset, created from the RechargeItem menu entry, holding a recharge
  * percentage, a sprite and an item string.
  */
 using NorviRen.FollowDORLATRA.Mensajeria;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
 using Invitation = NorviRen.FollowDORLATRA.Mensajeria.Invitation;
 
[CreateAssetMenu(fileName = "New RechargeItem", menuName = "RechargeItem")]
public class RechargeItem : ScriptableObject {

    public int rechargePorcent;

    public Sprite spriteItem;
    public string itemRecharge;

}
