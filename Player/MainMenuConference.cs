using System;
using UnityEngine;
using UnityEngine.Events;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>A join button of the server lists: its label and the gaze button of the join-menu command.</summary>
        private static GameObject ServerButtonTemplate()
        {
            var button = SceneBuilder.Template("ServerButton");
            button.AddComponent<BoxCollider>();
            var label = new GameObject("Label");
            label.transform.SetParent(button.transform, false);
            label.AddComponent<TextMesh>();
            button.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            button.AddComponent<lanroLia_PanelButton>().OnExecute = button.AddComponent<lanroLia_btnJoinMenu>();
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

        /// <summary>A gaze button of the menus: its quad and collider, and the button that runs the command.</summary>
        private static T MenuButton<T>(SceneBuilder b, string name, GameObject parent, Action<T> wire = null) where T : lanroLia_Execute
        {
            var go = b.Make(name, parent);
            b.Add<BoxCollider>(go);
            b.Add<MeshRenderer>(go).sharedMaterial = Mat("Unlit/Transparent");
            var command = b.Add(go, wire);
            b.Add<lanroLia_PanelButton>(go, p => p.OnExecute = command);
            return command;
        }

        /// <summary>A text box of the menus: its text under it, its default text while empty.</summary>
        private static lanroLia_CustomTextbox TextBox(SceneBuilder b, string name, GameObject parent, string defaultText)
        {
            var go = parent.name == name ? parent : b.Make(name, parent);
            var text = b.Make("Text", go);
            b.Add<MeshRenderer>(text).sharedMaterial = Mat("Unlit/Transparent");
            var mesh = b.Add<TextMesh>(text);
            return b.Add<lanroLia_CustomTextbox>(go, t =>
            {
                t.mesh = mesh;
                t.guiId = parent.name + name;
                t.defaultText = defaultText;
            });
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
            // The plain one stays on the pane (its buttons only on the list page): the join pages use it.
            var button = ServerButtonTemplate();
            b.Add<lanroLia_ServerList>(infoPane, l =>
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

            // The start page: the conference's name, password and the viewer's name (filled from the
            // settings' defaults), hosting with them or a single run; the host's LAN address while offline.
            var confName = TextBox(b, "ConferenceName", start, "Conference");
            b.Add<lanroLia_DefaultConferenceName>(confName.gameObject, d => d.customTextBox = confName);
            var confPassword = TextBox(b, "Password", start, "");
            b.Add<LANROLIA_DefaultPassword>(confPassword.gameObject, d => d.customTextBox = confPassword);
            var userName = TextBox(b, "UserName", start, "Guest");
            b.Add<LANROLIA_DefaultName>(userName.gameObject, d => d.customTextBox = userName);
            MenuButton<lanroLia_btnStartServer>(b, "StartServer", start, s =>
            {
                s.confName = confName;
                s.confPassword = confPassword;
                s.userName = userName;
            });
            MenuButton<lanroLia_btnStartServer>(b, "StartSingle", start);
            var localIp = b.Make("Text", b.Make("LocalIp", start));
            b.Add<MeshRenderer>(localIp).sharedMaterial = Mat("Unlit/Transparent");
            b.Add<lanroLia_LocalIpToTextMesh>(localIp, l => l.text = b.Add<TextMesh>(localIp));

            // Joining the chosen host: the viewer's name, the password when the host asks for one,
            // as a viewer or as a spectator.
            var joinName = TextBox(b, "UserName", join, "Guest");
            b.Add<LANROLIA_DefaultName>(joinName.gameObject, d => d.customTextBox = joinName);
            var joinPassword = TextBox(b, "LoginPassword", password, "");
            b.Add<LANROLIA_DefaultPassword>(password, d => d.customTextBox = joinPassword);
            MenuButton<lanroLia_btnJoinServer>(b, "Join", join, j =>
            {
                j.userName = joinName;
                j.confPassword = joinPassword;
            });
            MenuButton<lanroLia_btnJoinServer>(b, "JoinAsSpectator", join, j =>
            {
                j.userName = joinName;
                j.confPassword = joinPassword;
                j.joinAsSpectator = true;
            });

            // Joining by address (the N key's page): the host's address, the viewer's name and the password.
            var ip = TextBox(b, "Ip", direct, "IP");
            b.Add<lanroLia_DefaultLocalIP>(ip.gameObject, d => d.customTextBox = ip);
            var directName = TextBox(b, "UserName", direct, "Guest");
            b.Add<LANROLIA_DefaultName>(directName.gameObject, d => d.customTextBox = directName);
            var directPassword = TextBox(b, "Password", direct, "");
            b.Add<LANROLIA_DefaultPassword>(directPassword.gameObject, d => d.customTextBox = directPassword);
            MenuButton<lanroLia_btnJoinServerDirect>(b, "Join", direct, j =>
            {
                j.ip = ip;
                j.userName = directName;
                j.confPassword = directPassword;
            });

            // The multi-user menu's buttons (the menu fades them in): lead the others, follow the
            // leader, point with the laser.
            var muMenu = ctx.menuManager.GetComponent<lanroLia_PanelControlLocationMenuCustomizer>().btnLocationMenu.GetComponent<LANROLIA_MUMenu>();
            muMenu.buttons = new[]
            {
                MenuButton<LANROLIA_btnLead>(b, "Lead", muMenu.MUMenu).gameObject,
                MenuButton<LANROLIA_btnFollow>(b, "Follow", muMenu.MUMenu).gameObject,
                MenuButton<LANROLIA_btnLaser>(b, "Laser", muMenu.MUMenu).gameObject,
            };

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
