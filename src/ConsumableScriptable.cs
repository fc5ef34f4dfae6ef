/*
 * Asset type, made from the editor's Create menu, holding an ID, a sprite and three strings.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Consumable", menuName = "Interactables/Consumable")]
[System.Serializable]
public class ConsumableScriptable : ScriptableObject
{
    public int ID; 
    public Sprite art;
    public string tipo;
    public string nombre;
    public string descripcion;

}
