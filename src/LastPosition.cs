/*
 * Plain serializable data holders with no behaviour: two classes of the same shape for a
 * longitude/latitude pair, an inventory entry with two integer ids, and a set of profile strings
 * plus one visibility flag. Every member is an auto-property.
 */
using System;

[Serializable]
public class LastPosition
{
    public double lng { get; set; }
    public double lat { get; set; }
}

[Serializable]
public class InitialPosition
{
    public double lng { get; set; }
    public double lat { get; set; }
}

[Serializable]
public class Inventory
{
    public int itemId { get; set; }
    public int id { get; set; }
}

[Serializable]
public class ExtraData1
{
    public string pais { get; set; }
    public string ciudad { get; set; }
    public string region { get; set; }
    public bool visible { get; set; }
    public string diocesis { get; set; }
    public string lenguaje { get; set; }
    public string parroquia { get; set; }
    public string acercaDeMi { get; set; }
    public string imagenPerfil { get; set; }
    public string numeroTelefono { get; set; }
}
