/*
 * Serializable data shapes for a player record and for a response that pairs a success flag with
 * one Player. Every member except guest is an auto-property.
 */
using System;

[Serializable]
public class Player
{
    public int id { get; set; }
    public string dispositivoId { get; set; }
    public string nickname { get; set; }
    public string firstName { get; set; }
    public string lastName { get; set; }
    public string tipo { get; set; }
    public int energia { get; set; }
    public int hidratacion { get; set; }
    public int salud { get; set; }
    public string ultimoIngreso { get; set; }
    public string ultimaActualizacion { get; set; }
    public string email { get; set; }
    public string password { get; set; }
    public bool logueado { get; set; }
    public bool inGame { get; set; }
    public LastPosition lastPosition { get; set; }
    public InitialPosition initialPosition { get; set; }
    /// <summary>
    /// Typed as object, so this member takes whatever value the deserializer produces, with no type
    /// check.
    /// </summary>
    public object socketId { get; set; }
    public int score { get; set; }
    public int level { get; set; }
    public int monedas { get; set; }
    public string extraData { get; set; }
    /// <summary>
    /// guest is a plain field and not a property. Serializers that handle only fields, or only
    /// properties, treat it differently from its neighbours.
    /// </summary>
    public bool guest;
    public Boo.Lang.List<Inventory> inventory { get; set; }
    public ExtraData1 extraData1 { get; set; }
}
/// <summary>
/// Pairs a success flag with a single Player.
/// </summary>
[Serializable]
public class RootObject
{
    public bool success { get; set; }
    public Player player { get; set; }
}
