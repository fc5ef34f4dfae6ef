/*
 * Asset holding one help message: its text and type, on-screen position, arrow placement, and
 * whether it has been seen.
 */
using UnityEngine;

#pragma warning disable 0649
[System.Serializable]
[CreateAssetMenu(fileName= "QuickMessage", menuName = "Ayudas/Messages", order =1)]
public class QuickMessage : ScriptableObject{

	public string nameMessage;
	public bool wasSeen;
	public QuickHelpType type;
	[TextArea(1, 50)]
	public string text;
	public Vector2 position;
	public Vector2 arrowPosition;
	public Vector3 arrowDirection;
	public bool isTop;

}
