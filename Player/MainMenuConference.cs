using UnityEngine;
using UnityEngine.Events;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>A join button of the server lists: its label and the join-menu command.</summary>
        private static GameObject ServerButtonTemplate()
        {
            var button = SceneBuilder.Template("ServerButton");
            button.AddComponent<BoxCollider>();
            var label = new GameObject("Label");
            label.transform.SetParent(button.transform, false);
            label.AddComponent<TextMesh>();
            button.AddComponent<lanroLia_btnJoinMenu>();
            return button;
        }

        /// <summary>A viewer's red dot: the smoothed pose, the dot's renderer and the viewer's name under it.</summary>
        private static GameObject ReddotTemplate()
        {
            var reddot = SceneBuilder.Template("Reddot");
            reddot.AddComponent<lanroLia_NetworkSmoothing>();
            var dot = new GameObject("Dot");
            dot.transform.SetParent(reddot.transform, false);
            dot.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Quad" };
            dot.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            dot.AddComponent<lanroLia_ReddotBehavior>();
            var name = new GameObject("Name");
            name.transform.SetParent(reddot.transform, false);
            name.AddComponent<TextMesh>();
            return reddot;
        }

        /// <summary>
        /// The network object that the network menu instantiates when a conference (or a single run)
        /// starts: the network view with the manager, the player manager and the tools whose RPCs it carries.
        /// </summary>
        private static GameObject NetworkObjectTemplate()
        {
            var net = SceneBuilder.Template("NetworkObject");
            net.AddComponent<NetworkView>();
            net.AddComponent<lanroLia_NetworkManager>();
            net.AddComponent<lanroLia_NetworkPlayerManager>();
            net.AddComponent<lanroLia_NetToolPanoTeleport>();
            net.AddComponent<lanroLia_NetToolReddot>().reddot = ReddotTemplate();
            var marker = SceneBuilder.Template("Marker");
            marker.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Quad" };
            marker.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            net.AddComponent<lanroLia_NetToolMarker>().marker = marker;
            net.AddComponent<lanroLia_NetToolSlideshowSync>();
            net.AddComponent<lanroLia_NetToolRotatableObjectSync>();
            var spectator = net.AddComponent<lanroLia_LeaderSpectator>();
            spectator.onSpectatorIdle = new UnityEvent();
            spectator.onSpectatorBack = new UnityEvent();
            net.AddComponent<lanroLia_NetworkScreensaver>();
            return net;
        }

        static partial void MainMenuConference(MainMenuContext ctx)
        {
            var b = ctx.b;

            // The main menu's pages: start, the conference list, joining one, joining by address.
            var infoPane = ctx.app.transform.Find("InfoPane").gameObject;
            var customizer = infoPane.GetComponent<lanroLia_PanelControlMainMenuCustomizer>();
            var start = b.Make("StartMenu", infoPane);
            var list = b.Make("ServerListMenu", infoPane, false);
            var join = b.Make("JoinMenu", infoPane, false);
            var direct = b.Make("JoinDirectMenu", infoPane, false);
            if (customizer.menus == null || customizer.menus.Length == 0)
                customizer.menus = new[] { start, list, join, direct };
            if (customizer.OnEscapeInMenu == null)
                customizer.OnEscapeInMenu = new UnityEvent();

            // LAN discovery, found and announced over UDP.
            b.Add<lanroLia_UDPBroadcast>(b.Make("UDPBroadcast", ctx.app));

            var password = b.Make("LoginPassword", join, false);
            b.Add<MeshRenderer>(password).sharedMaterial = Mat("Unlit/Transparent");
            var autoJoinCancel = b.Make("AutoJoinCancel", infoPane);
            b.AddWired<lanroLia_PanelControl>(autoJoinCancel);
            b.Add<lanroLia_NetworkMenu>(infoPane, m =>
            {
                m.PanoramaSceneObjects = NetworkObjectTemplate();
                m.loginPasswordField = b.Add<lanroLia_PanelButton>(password);
                m.autoJoinCancel = autoJoinCancel.GetComponent<lanroLia_PanelControl>();
                m.OnTourStart = new UnityEvent();
            });

            // The host lists: the plain one and the one that also keeps the LAN hosts it is told of.
            var button = ServerButtonTemplate();
            b.Add<lanroLia_ServerList>(list, l =>
            {
                l.serverPrefab = button;
                l.buttonParent = b.Make("Buttons", list).transform;
            });
            var advanced = b.Make("ServerListAdvanced", list);
            b.Add<lanroLia_ServerListAdvanced>(advanced, l =>
            {
                l.serverPrefab = button;
                l.buttonParent = b.Make("Buttons", advanced).transform;
            });

            // What the network object's parts look for in the scene: the web-mirror exit for
            // spectators and the screensaver that a spectator shows while nobody leads.
            b.AddWired<lanroLia_DisableWebMirror>(b.Make("DisableWebMirror", ctx.hud), d =>
            {
                d.cameraMono = ctx.mono.transform;
                d.childButton = b.Make("DisableButton", d.gameObject, false);
            });
        }
    }
}
