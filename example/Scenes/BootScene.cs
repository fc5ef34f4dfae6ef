/*
 * Builds the objects of the bootstrap scene that the other scenes keep using. These are the scene
 * cleaner, the GameManager with its flag sprites, the network service with its socket and
 * no-connection popup, the loading screen, the sound manager with two sources and named clips, and
 * the error handler. Each component gets its fields as name/value pairs after the type.
 */
using NorviRen.FollowDORLATRA.Networking;
using SocketIO;
using UnityEngine;
using static SceneKit;

public static partial class GameScenes
{
    /// <summary>
    /// The bootstrap scene "DontDestroyOnLoad": the objects kept across scenes, and the cleaner that
    /// moves on to the menu.
    /// </summary>
    static void BuildBoot()
    {
        Obj("DontDestroyCleaner").Add<DontDestroyCleaner>();
        // getServerItems is turned on, and flags gets one Blank sprite per country code, in the
        // order listed.
        Obj("GameManager").Add<GameManager>("getServerItems", true, "flags",
            System.Array.ConvertAll(new[] { "AR", "BR", "CL", "FR", "IT", "MX", "PT", "ES", "US", "UY" }, c => Blank(c)));

        var ns = Obj("NetworkService");
        ns.Add<SocketIOComponent>();
        var noConnection = Popup("PopUpNoConnection", ns);
        // The SocketIOComponent must be added first, because GetComponent reads it here to fill
        // _socket.
        ns.Add<NetworkService>("_socket", ns.GetComponent<SocketIOComponent>(), "_popUpNoConnection", noConnection);

        var loading = Obj("LoadingScreen");
        loading.Add<LoadingScreen>("loadingPanel", Obj("LoadingPanel", loading, false));

        var sound = Obj("SoundManager");
        var music = Comp<AudioSource>("Music", sound);
        var sfx = Comp<AudioSource>("Sfx", sound);
        var clips = new System.Collections.Generic.List<AudioClip>();
        // The sound manager looks up these clips by their names, so a renamed clip no longer
        // matches.
        foreach (var n in new[] { "moneda", "otrositem-ej2", "otrositem-ej", "incorrecta", "correcta" })
            clips.Add(new AudioClip { name = n });
        sound.Add<SoundManager>("musicSource", music, "sfxSource", sfx, "clips", clips);

        var errors = Obj("ErrorHandler");
        // The error handler's mail fields point at ReportsMailServer's address and port, the same
        // server whose certificate Program trusts.
        errors.Add<ErrorHandler>("reportCanvas", Obj("ReportCanvas", errors, false),
            "mailServer", ReportsMailServer.Address, "mailPort", ReportsMailServer.Port);
    }
}
