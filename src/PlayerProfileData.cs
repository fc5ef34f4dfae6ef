/*
 * A serializable set of public profile fields, nine strings and one visible flag, with no methods,
 * so a serializer can fill it or write it out.
 */
using System;
using NorviRen.FollowDORLATRA.Networking;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


[Serializable]
public class PlayerProfileData
{
    public string pais;
    public string ciudad;
    public string region;
    public bool visible;
    public string diocesis;
    public string lenguaje;
    public string parroquia;
    public string acercaDeMi;
    public string imagenPerfil;
    public string numeroTelefono;
}
