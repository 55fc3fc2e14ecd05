using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>A hotspot's icon: a quad with a collider and a renderer, as the prefabs have it.</summary>
        private static GameObject Icon(string name)
        {
            var go = SceneBuilder.Template(name);
            go.AddComponent<SphereCollider>();
            var icon = new GameObject("Icon");
            icon.transform.SetParent(go.transform, false);
            icon.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Quad" };
            icon.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            icon.AddComponent<lanroLia_CustomTextureLoader>().textureNames = new[] { name + ".png" };
            return go;
        }

        /// <summary>The label under a hotspot: a TextMesh with its background pane.</summary>
        private static GameObject LabelTemplate()
        {
            var label = SceneBuilder.Template("HotspotText");
            var text = label.AddComponent<TextMesh>();
            var pane = new GameObject("Pane");
            pane.transform.SetParent(label.transform, false);
            pane.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            var bg = label.AddComponent<lanroLia_TextBG>();
            bg.pane = pane.transform;
            bg.textMesh = text;
            return label;
        }

        /// <summary>A child of a template with a renderer (and a text, when named).</summary>
        private static GameObject Part(GameObject parent, string name, bool text = false)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            if (text) go.AddComponent<TextMesh>();
            return go;
        }

        /// <summary>A point of interest: the marker quad, its label and the editor handle as a child.</summary>
        private static GameObject PoiTemplate()
        {
            var poi = SceneBuilder.Template("PointOfInterest");
            poi.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            poi.AddComponent<SphereCollider>();
            poi.AddComponent<lanroLia_PointOfInterest>();
            Part(poi, "Text", true);
            var edit = Part(poi, "Edit");
            edit.AddComponent<SphereCollider>();
            edit.AddComponent<lanroLia_POIEdit>();
            return poi;
        }

        /// <summary>The panel POI with a headline and a subheadline, its three stretching parts, its editor handle and its website scraper.</summary>
        private static GameObject AdvancedPoiTemplate(SceneBuilder b)
        {
            var poi = SceneBuilder.Template("AdvancedPOI");
            poi.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            poi.AddComponent<BoxCollider>();
            var a = poi.AddComponent<lanroLia_AdvancedPOI>();
            poi.AddComponent<lanroLia_OnlineWebSiteScrawler>();
            a.headline = Part(poi, "Headline", true).GetComponent<TextMesh>();
            a.subheadline = Part(poi, "Subheadline", true).GetComponent<TextMesh>();
            a.leftObject = Part(poi, "Left").transform;
            a.centerObject = Part(poi, "Center").transform;
            a.rightObject = Part(poi, "Right").transform;
            var edit = Part(poi, "Edit");
            edit.AddComponent<BoxCollider>();
            edit.AddComponent<lanroLia_advPOIEdit>();
            b.Fill(a);
            return poi;
        }

        /// <summary>
        /// The button of a rotatable 3D object: its icon, its label and the editor on the same object, and
        /// its viewer as a child: a panel whose customizer takes the button's values and whose model
        /// shows the ring (placed from the button, so the button's child too) with the model chosen by
        /// its index (four stand-in models, the fifth the parent of the model loaded from the tour's
        /// folder). A click on the ring closes it; a press on the collider inside turns the model by the
        /// view without a headset.
        /// </summary>
        private static GameObject RotatableTemplate(SceneBuilder b)
        {
            var r = SceneBuilder.Template("Rotatable3D");
            r.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            r.AddComponent<SphereCollider>();
            var button = r.AddComponent<lanroLia_btnActivateRotatableR3D>();
            r.AddComponent<lanroLia_RotatableObjectEdit>();
            Part(r, "Text", true);

            var viewer = new GameObject("Viewer");
            viewer.transform.SetParent(r.transform, false);
            // The model fades its ring in and out itself; the panel only hides the tour's other hotspots meanwhile.
            var panel = viewer.AddComponent<lanroLia_PanelControl>();
            panel.fadeMode = lanroLia_PanelControl.mode.customizerHandlesFading;
            button.panelControl = panel;
            button.rotatableR3DPanelControllCustomizer = viewer.AddComponent<lanroLia_PanelControlRotatableCustomizer>();
            var model = viewer.AddComponent<lanroLia_RotatableR3DModel>();
            model.panelControl = panel;
            model.button = r;
            model.rotationRing = Part(r, "RotationRing");
            model.rotationRing.SetActive(false);
            model.rotationRing.AddComponent<MeshCollider>();
            var close = model.rotationRing.AddComponent<lanroLia_PanelButton>();
            close.OnExecute = model;
            close.startRotFix = false;
            model.allModels3D = Enumerable.Range(0, 5).Select(i =>
            {
                var m = i < 4 ? Part(model.rotationRing, "Model" + i) : new GameObject("ModelParent");
                if (i < 4) m.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Cube" };
                else m.transform.SetParent(model.rotationRing.transform, false);
                m.SetActive(false);
                return m.transform;
            }).ToArray();
            button.runtime3DModelParent = model.allModels3D[4];
            model.noculusCollider = new GameObject("NoculusCollider");
            model.noculusCollider.transform.SetParent(model.rotationRing.transform, false);
            model.noculusCollider.AddComponent<SphereCollider>();
            model.noculusCollider.AddComponent<lanroLia_RotatableNoculusRotation>().rotObject = model;
            return r;
        }

        /// <summary>A 3D effect of the scene (snow, dust, leaves, lens flare): inactive until a location has one.</summary>
        private static GameObject Effect(SceneBuilder b, string name, GameObject parent)
        {
            var effect = b.Make(name, parent, false);
            var particles = b.Make("Particles", effect);
            b.Add<ParticleSystem>(particles);
            b.Add<lanroLia_ParticleManager>(effect, m => m.objectsWithParticleSystem = new[] { particles });
            return effect;
        }

        /// <summary>
        /// The location menu's two sets of nine entries (a Text with its lanroLia_LocationHover, which copies
        /// the Resources templates "EditorAttributes" and "runtimeID"), the marker five levels under the
        /// panel with its play and next-category buttons, and the hover loader the play button runs.
        /// </summary>
        private static void LocationMenuEntries(MainMenuContext ctx)
        {
            var b = ctx.b;
            var menu = ctx.menuManager;
            Text[] Entries(RectTransform parent) => Enumerable.Range(0, 9).Select(i =>
            {
                var entry = b.Make("Entry" + i, parent.gameObject);
                entry.transform.localPosition = new Vector3(0, 120 - 30 * i, 0);
                var text = b.Add<Text>(entry);
                b.Add<lanroLia_LocationHover>(entry, h => h.menuMan = menu);
                b.Add<BoxCollider>(entry);
                return text;
            }).ToArray();
            menu.originalTexts1 = Entries(menu.originalTexts1Parent);
            menu.originalTexts2 = Entries(menu.originalTexts2Parent);

            // A page slides in over a third of a second, as the menu's curve eases it.
            menu.scrollAnimation = AnimationCurve.EaseInOut(0, 0, 1, 1);
            menu.scrollDurationInSeconds = 0.3f;
            if (menu.currentLocationMarkerImage == null) menu.currentLocationMarkerImage = menu.currentLocationMarker.GetComponent<Image>();
            var rows = menu.gameObject;
            foreach (var level in new[] { "Canvas", "Frame", "List", "Rows" }) rows = b.Make(level, rows);
            var marker = menu.markerControl;
            marker.transform.SetParent(rows.transform, false);
            marker.panelControlOfLocationMenu = menu.panelControlOfLocationMenu;
            var load = b.Add<lanroLia_HoverLoadLocation>(rows);
            marker.btnPlay = b.Make("Play", marker.gameObject, false);
            b.Add<Button>(marker.btnPlay).onClick.AddListener(load.Execute);
            marker.btnNextCategory = b.Make("NextCategory", marker.gameObject, false);
            var next = b.Add<LANROLIA_ButtonNextCategory>(marker.btnNextCategory, n => n.menuManager = menu);
            b.Add<Button>(marker.btnNextCategory).onClick.AddListener(next.Execute);
            // The entries' normal and highlighted colours: the tour's custom colours when media.xml turns them on.
            if (marker.normalCustomColor == null) marker.normalCustomColor = b.AddWired<lanroLia_CustomColorChanger>(b.Make("NormalColor", marker.gameObject), c => { c.textureName = "menuText"; c.useDefaultColor = true; c.defaultColor = Color.black; });
            if (marker.highlightedCustomColor == null) marker.highlightedCustomColor = b.AddWired<lanroLia_CustomColorChanger>(b.Make("HighlightColor", marker.gameObject), c => { c.textureName = "menuTextHighlighted"; c.useDefaultColor = true; c.defaultColor = Color.white; });
            // The menu button's collider, and the multi-user menu on the button (the crosshair on it opens
            // the menu's panel, app_folder/MUMenu/MUMenuButton; the location menu fades it out).
            var menuButton = menu.GetComponent<lanroLia_PanelControlLocationMenuCustomizer>().btnLocationMenu;
            if (menuButton != null && menuButton.GetComponent<Collider>() == null) b.Add<BoxCollider>(menuButton);
            var muButton = b.Make("MUMenuButton", b.Make("MUMenu", ctx.app), false);
            b.Add<MeshRenderer>(muButton).sharedMaterial = Mat("Unlit/Transparent");
            b.Add<BoxCollider>(muButton);
            b.Add<LANROLIA_MUMenu>(menuButton, m => m.MUMenu = muButton);
            // The category back button and the scroll buttons page the menu.
            void PageButton(GameObject button, UnityEngine.Events.UnityAction page)
            {
                if (button != null && button.GetComponent<Button>() == null) b.Add<Button>(button).onClick.AddListener(page);
            }
            PageButton(menu.categoryBackButton, menu.lastHorizontalPage);
            PageButton(menu.scrollButtonDown, menu.nextVerticalPage);
            PageButton(menu.scrollButtonUp, menu.lastVerticalPage);
            // The menu's button opens it on a click (when it shows fully); the category back button is marked as such.
            if (menuButton != null)
                GazeButton(b, menuButton, b.Add<lanroLia_btnPanoMenu>(menuButton, o => o.panelCrtl = menu.panelControlOfLocationMenu));
            if (menu.categoryBackButton != null) b.Add<lanroLia_ButtonLastCatagory>(menu.categoryBackButton);
            // The button that loads the tour's chosen location (media.xml's SpecificLocationButton, in its colour).
            var specific = b.Make("LoadSpecificLocation", menu.GetComponent<lanroLia_PanelControlLocationMenuCustomizer>().panel);
            b.Add<Image>(specific);
            var loadSpecific = b.Add<lanroLia_btnLoadSpecificLocation>(specific, l =>
            {
                l.sceneManager = menu.scene;
                l.panelControl = menu.panelControlOfLocationMenu;
            });
            b.Add<Button>(specific).onClick.AddListener(loadSpecific.command);
            b.Add<lanroLia_ChangeIconColor>(specific);
            // The menu's helper-mode button, which the crosshair switches with the menu.
            var helper = b.Make("HelperMode", menu.gameObject);
            b.Add<Image>(helper);
            var helperMode = b.Add<lanroLia_btnActivateHelperMode>(helper);
            b.Add<Button>(helper).onClick.AddListener(helperMode.toggleHelperMode);
        }

        /// <summary>A gaze button: its renderer and collider, and the panel button that runs the command on a click (solid: always fully shown).</summary>
        private static lanroLia_PanelButton GazeButton(SceneBuilder b, GameObject go, lanroLia_Execute command)
        {
            if (go.GetComponent<Renderer>() == null) b.Add<MeshRenderer>(go).sharedMaterial = Mat("Unlit/Transparent");
            if (go.GetComponent<Collider>() == null) b.Add<BoxCollider>(go);
            return b.Add<lanroLia_PanelButton>(go, p =>
            {
                p.OnExecute = command;
                p.startRotFix = false;
                p.buttonMode = lanroLia_PanelButton.buttonModes.solid;
            });
        }

        /// <summary>A gaze button whose click runs the listeners given.</summary>
        private static GameObject UniversalButton(SceneBuilder b, string name, GameObject parent, params UnityEngine.Events.UnityAction[] actions)
        {
            var go = b.Make(name, parent);
            var u = b.Add<lanroLia_UniversalExecuteButton>(go, x => x.OnExecute = new UnityEngine.Events.UnityEvent());
            foreach (var action in actions) u.OnExecute.AddListener(action);
            GazeButton(b, go, u);
            return go;
        }

        /// <summary>
        /// The main menu's buttons, on the conference's pages (so made after them): the start page's conference
        /// button opens the host list and the list's back button the start page; the tour button (settings'
        /// ShowTourButton) starts the tour alone, back to menu (ShowBackToMenuButton) starts the program again
        /// from its first scene, the X (outside VR only) quits.
        /// </summary>
        private static void MainMenuButtons(MainMenuContext ctx)
        {
            var b = ctx.b;
            var infoPane = ctx.app.transform.Find("InfoPane").gameObject;
            var pages = infoPane.GetComponent<lanroLia_PanelControlMainMenuCustomizer>().menus;
            void Page(string name, GameObject page, int index)
            {
                var go = b.Make(name, page);
                GazeButton(b, go, b.Add<lanroLia_btnChangeMenu>(go, c => c.menuIndex = index));
            }
            Page("Conferences", pages[0], 1);
            Page("Back", pages[1], 0);
            b.Add<lanroLia_CheckIfTourButtonIsNeeded>(UniversalButton(b, "Tour", pages[0], infoPane.GetComponent<lanroLia_NetworkMenu>().StartSingle));
            b.Add<lanroLia_CheckIfBackToMenuButtonIsNeeded>(UniversalButton(b, "BackToMenu", pages[0], b.Add<lanroLia_HelperMethods>(infoPane).restart));
            b.Add<lanroLia_CheckIfXCloseIsNeeded>(UniversalButton(b, "XClose", pages[0], Application.Quit));
        }

        static partial void MainMenuHotspots(MainMenuContext ctx)
        {
            var label = LabelTemplate();

            var link = Icon("HotSpot");
            link.AddComponent<lanroLia_PanelButton>();
            var linkSpot = link.AddComponent<lanroLia_Hotspot>();
            linkSpot.textPrefab = label;
            link.AddComponent<lanroLia_HotspotEdit>();
            link.GetComponent<lanroLia_PanelButton>().OnExecute = linkSpot;
            ctx.hotspotFactory.HotSpotPrefab = link;
            ctx.hotspotFactory.pointOfInterestPrefab = PoiTemplate();
            ctx.hotspotFactory.advancedPOIPrefab = AdvancedPoiTemplate(ctx.b);
            ctx.hotspotFactory.rotatable3DPrefab = RotatableTemplate(ctx.b);
            ctx.hotspotFactory.snow3DPrefab = Effect(ctx.b, "Snow", ctx.panorama);
            ctx.hotspotFactory.dust3DPrefab = Effect(ctx.b, "Dust", ctx.panorama);
            ctx.hotspotFactory.leaves3DPrefab = Effect(ctx.b, "Leaves", ctx.panorama);
            var flare = Effect(ctx.b, "LensFlare", ctx.panorama);
            var flareEdit = ctx.b.Make("Edit", flare);
            ctx.b.Add<SphereCollider>(flareEdit);
            var flareEditor = ctx.b.Add<lanroLia_3DEffectEditor>(flare);
            flareEditor.edit = ctx.b.Add<lanroLia_EffectEdit>(flareEdit);
            ctx.hotspotFactory.lensFlare3DPrefab = flare;

            ctx.b.Fill(ctx.hotspotFactory);

            // The gaze sees every layer but "Ignore Raycast".
            ctx.player.GetComponent<lanroLia_HotspotExecuter>().detectionLayers = ~(1 << 2);

            // The screensaver (a video from the tour's screensaver folder while the headset is off) and the inactivity reset.
            var saver = ctx.b.Make("ScreenSaver", ctx.app);
            var saverView = ctx.b.Make("ScreenSaverView", saver, false);
            var saverScreen = ctx.b.Make("ScreenSaverScreen", saverView);
            ctx.b.Add<MeshRenderer>(saverScreen).sharedMaterial = Mat("Unlit/Texture");
            var saverUmp = ctx.b.Make("ScreenSaverUMP", saver, false);
            ctx.b.Add<lanroLia_WindowsUMPMoviePlayer>(saverUmp);
            ctx.b.Add<lanroLia_MovieManager>(ctx.b.Make("ScreenSaverMovie", saver), m =>
            {
                m.standalonePlayer = lanroLia_MovieManager.VideoPlugins.UMP;
                m.UMPReference = saverUmp;
            });
            ctx.b.Add<lanroLia_ScreenSaver>(saver, s =>
            {
                s.objectToRender = saverScreen;
                s.activationParent = saverView;
                s.cameraManager = ctx.player.GetComponent<lanroLia_CameraManager>();
            });
            ctx.b.Add<lanroLia_InactivityReset>(ctx.player);

            // The notification panel: an info, a warning and a request box, the request's buttons.
            var note = ctx.hud.transform.Find("Notification").gameObject;
            Text Box(string name) => Label(ctx.b, "Text", ctx.b.Make(name, note));
            var requestBox = ctx.b.Make("RequestBox", note);
            ctx.b.AddWired<lanroLia_PanelControlNotificationCustomizer>(note, c =>
            {
                c.notificationText = Box("InfoBox");
                c.warningText = Box("WarningBox");
                c.requestText = Label(ctx.b, "Text", requestBox);
                c.requestButtons = new[] { "Left", "Center", "Right" }.Select(n =>
                {
                    var button = ctx.b.Make(n, requestBox, false);
                    var nb = ctx.b.Add<LANROLIA_NotificationButton>(button, x => x.buttonText = Label(ctx.b, "Text", button));
                    ctx.b.Add<Button>(button).onClick.AddListener(nb.submit);
                    return nb;
                }).ToArray();
            });
            // A notice (as "Editor Mode: On") leaves the tour's hotspots to the gaze: it does not fade the panorama out.
            ctx.b.AddWired<lanroLia_PanelControl>(note, p => p.fadeOutHotspotsWhenActive = false);

            // The tour's logo in the menu (a licensed feature: the stand-in picture otherwise) and the logo on the ground.
            var logo = ctx.b.Make("LocationLogo", ctx.menuManager.gameObject);
            ctx.b.Add<Image>(logo);
            var logoLoader = ctx.b.Add<lanroLia_LocationScriptLogoLoader>(logo);
            typeof(lanroLia_LocationScriptLogoLoader).GetField("invalidTexture", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(logoLoader, new Texture2D(2, 2) { name = "NoLogo" });
            var groundLogo = ctx.b.Make("GroundLogo", ctx.app);
            ctx.b.Add<MeshFilter>(groundLogo).sharedMesh = new Mesh { name = "Plane" };
            ctx.b.Add<MeshRenderer>(groundLogo).sharedMaterial = Mat("Unlit/Transparent");
            ctx.b.Add<LANROLIA_LoadGroundLogo>(groundLogo);

            // The user request's three buttons: a label and a click that answers.
            var request = ctx.hud.transform.Find("UniversalUserRequest").GetComponent<lanroLia_UniversalUserRequest>();
            var answers = new[] { request.buttonLeft, request.buttonCenter, request.buttonRight };
            for (int i = 0; i < answers.Length; i++)
            {
                int answer = i;
                Label(ctx.b, "Text", answers[i]);
                ctx.b.Add<Button>(answers[i]).onClick.AddListener(() => request.ButtonPressed(answer));
            }

            LocationMenuEntries(ctx);

            // The recenter panel below the view: its button loads the current location again, which turns the view
            // back to the location's start, and closes the panel; a button in the HUD opens it.
            var recenter = ctx.b.Make("RecenterPanel", ctx.app);
            var recenterPanel = ctx.b.AddWired<lanroLia_PanelControl>(recenter, p => p.customizer = ctx.b.Add<lanroLia_PanelControlRecenterCustomizer>(recenter));
            var recenterTool = ctx.b.Add<lanroLia_RecenterViewTool>(recenter, t => t.panel = recenterPanel);
            UniversalButton(ctx.b, "Recenter", recenter, recenterTool.ResetVew, recenterPanel.fadeOut);
            var openRecenter = ctx.b.Make("RecenterButton", ctx.hud);
            GazeButton(ctx.b, openRecenter, ctx.b.Add<lanroLia_ExecOpenPanelControl>(openRecenter, o => o.panelControl = recenterPanel));

            // TextSize.Instance, which the labels measure with.
            var sizeTool = ctx.b.Make("TextSizeTool", ctx.app);
            ctx.b.Add<TextMesh>(sizeTool);
            ctx.b.Add<lanroLia_TextSizeTool>(sizeTool);
        }
    }
}
