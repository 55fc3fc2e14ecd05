using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// The universal spot (a hotspot with custom logic only): a quad with its own renderer and
        /// collider, its button, the spot and its edit function.
        /// </summary>
        private static GameObject UniversalSpotTemplate()
        {
            var go = SceneBuilder.Template("UniversalSpot");
            go.AddComponent<SphereCollider>();
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Quad" };
            go.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            var button = go.AddComponent<lanroLia_PanelButton>();
            var spot = go.AddComponent<lanroLia_UniversalSpot>();
            go.AddComponent<lanroLia_UniversalSpotEdit>();
            button.OnExecute = spot;
            spot.iconChangerPrefab = IconChangerTemplate();
            return go;
        }

        /// <summary>The editor's icon changer beside a spot: gazed at, it switches the spot to the tour's next icon.</summary>
        private static GameObject IconChangerTemplate()
        {
            var changer = SceneBuilder.Template("IconChanger");
            changer.AddComponent<SphereCollider>();
            changer.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Quad" };
            changer.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            var changerButton = changer.AddComponent<lanroLia_PanelButton>();
            changerButton.OnExecute = changer.AddComponent<lanroLia_IconChangerHotspot>();
            return changer;
        }

        /// <summary>
        /// The icon changers of the link and slideshow hotspots, whose edit functions show and hide
        /// them (the core calls this after the media part has made the slideshow hotspot).
        /// </summary>
        private static void EditorIconChangers(MainMenuContext ctx)
        {
            var changer = IconChangerTemplate();
            var link = ctx.hotspotFactory.HotSpotPrefab.GetComponent<lanroLia_Hotspot>();
            if (link.iconChangerPrefab == null) link.iconChangerPrefab = changer;
            var slideshow = ctx.hotspotFactory.MediaHotSpotPrefab.GetComponent<lanroLia_btnSlideshow>();
            if (slideshow != null && slideshow.iconChangerPrefab == null) slideshow.iconChangerPrefab = changer;
        }

        private static TextMeshProUGUI BarText(SceneBuilder b, string name, GameObject parent)
        {
            return b.Add<TextMeshProUGUI>(b.Make(name, parent));
        }

        /// <summary>
        /// The item bar of the collect-the-items game, below the view: level, time, count, location
        /// and points on the side panels, the item slots left and right, the level timer.
        /// </summary>
        private static void ItemBar(MainMenuContext ctx)
        {
            var b = ctx.b;
            var bar = b.Make("ItemBar", ctx.hud);
            b.Add<RectTransform>(bar);
            var background = b.Add<Image>(b.Make("Background", bar));
            var left = b.Make("LeftPanel", bar);
            var right = b.Make("RightPanel", bar);
            var itemBar = b.Add<lanroLia_ItemBar>(bar);
            foreach (var panel in new[] { left, right })
            {
                b.Add<BoxCollider>(panel);
                b.Add<lanroLia_ItemBarSidePanels>(panel, s => s.itemBar = itemBar);
            }
            // The timer counts on the bar itself: the side panels sleep while they are hidden.
            var timerObject = b.Make("Time", bar);
            var timeText = b.Add<TextMeshProUGUI>(timerObject);
            var timer = b.Add<lanroLia_Timer>(timerObject, t => t.isCountDown = true);

            // The slot: an image that shows the icon of its status; a gaze on it runs its onClick.
            var item = SceneBuilder.Template("Item");
            item.AddComponent<RectTransform>();
            item.AddComponent<Image>();
            item.AddComponent<BoxCollider>();
            var itemButton = item.AddComponent<lanroLia_ItemButton>();
            item.AddComponent<Button>().onClick.AddListener(itemButton.Command);

            itemBar.currentLevelText = BarText(b, "Level", left);
            itemBar.itemsCollectedText = BarText(b, "Collected", left);
            itemBar.currentLocationText = BarText(b, "Location", right);
            itemBar.pointsText = BarText(b, "Points", right);
            itemBar.timeText = timeText;
            itemBar.timer = timer;
            itemBar.itemPrefab = item;
            itemBar.originLeft = b.Make("OriginLeft", bar).transform;
            itemBar.originRight = b.Make("OriginRight", bar).transform;
            itemBar.leftPanel = left.transform;
            itemBar.rightPanel = right.transform;
            itemBar.generalBackground = background;
            itemBar.fadeCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
            itemBar.fadeSpeed = 20f;
            itemBar.showPositionLeftPanel = new Vector3(-4f, 0f, 0f);
            itemBar.hidePositionLeftPanel = new Vector3(-1f, 0f, 0f);
            itemBar.showPositionRightPanel = new Vector3(4f, 0f, 0f);
            itemBar.hidePositionRightPanel = new Vector3(1f, 0f, 0f);
            left.transform.localPosition = itemBar.hidePositionLeftPanel;
            right.transform.localPosition = itemBar.hidePositionRightPanel;
            AwakeBeforeTheTour(b, bar);
        }

        /// <summary>
        /// lanroLia_XML reads the tour's gamification settings in its Awake and fills
        /// lanroLia_ItemBar.Instance, so the bar wakes first: its objects move to the front of the
        /// scene's activation order.
        /// </summary>
        private static void AwakeBeforeTheTour(SceneBuilder b, GameObject root)
        {
            var field = typeof(SceneBuilder).GetField("made", BindingFlags.Instance | BindingFlags.NonPublic);
            var made = (List<KeyValuePair<GameObject, bool>>)field.GetValue(b);
            var early = made.Where(p => p.Key.transform.IsChildOf(root.transform)).ToList();
            made.RemoveAll(p => p.Key.transform.IsChildOf(root.transform));
            made.InsertRange(0, early);
        }

        /// <summary>An editor helper of the scene's prefabs: a quad with a collider and its edit function.</summary>
        private static GameObject EditHelper<T>(string name) where T : Component
        {
            var go = SceneBuilder.Template(name);
            go.AddComponent<BoxCollider>();
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Quad" };
            go.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            var text = new GameObject("Text");
            text.transform.SetParent(go.transform, false);
            text.AddComponent<TextMesh>();
            go.AddComponent<T>();
            return go;
        }

        /// <summary>
        /// The in-tour editor (LANROLIA_Editor, made by the core): its helpers' prefabs, the branding
        /// it fades, and the click combination check that the settings' ActivateEditorMode names.
        /// </summary>
        private static void EditorParts(MainMenuContext ctx)
        {
            var b = ctx.b;
            var editor = ctx.app.transform.Find("Editor").GetComponent<LANROLIA_Editor>();
            editor.startRotationView = EditHelper<lanroLia_StartRotationEdit>("StartRotationView");
            editor.hotspotTargetRotation = EditHelper<lanroLia_HotspotTargetRotationEdit>("HotspotTargetRotation");
            // The north marker stands in the scene; in editor mode, picked up, it turns the location's north.
            var north = b.Make("NorthCorrection", ctx.app);
            b.Add<BoxCollider>(north);
            b.Add<MeshFilter>(north).sharedMesh = new Mesh { name = "Quad" };
            b.Add<MeshRenderer>(north).sharedMaterial = Mat("Unlit/Transparent");
            b.Add<lanroLia_NorthCorrectionEdit>(north);
            editor.northCorrection = north;
            // The branding that the editor fades in, unless the licence part has given it its own.
            if (editor.branding == null)
            {
                var branding = b.Make("Branding", ctx.hud);
                b.Add<MeshRenderer>(branding).sharedMaterial = Mat("Unlit/Transparent");
                var brandingText = b.Make("Text", branding);
                b.Add<TextMesh>(brandingText);
                var brandingTextRenderer = b.Add<MeshRenderer>(brandingText);
                brandingTextRenderer.sharedMaterial = Mat("Unlit/Transparent");
                editor.branding = b.Add<lanroLia_Branding>(branding, x => x.textRenderer = brandingTextRenderer);
            }
            editor.AllowedToCheckForEditorCombo = true;

            // The input panel that asks for the editor password: the field keeps what is typed, Submit checks it.
            var input = ctx.app.transform.Find("InputPanel").GetComponent<lanroLia_InputManager>();
            input.inputField.onValueChanged.AddListener(text => input.saveKeyboardInput());
            if (input.state.Length == 0)
                input.state = new[] { b.Make("Capslock", input.gameObject), b.Make("Lowercase", input.gameObject), b.Make("Special", input.gameObject) };
            var submit = b.Make("Submit", input.gameObject);
            b.Add<Image>(submit);
            b.Add<Button>(submit).onClick.AddListener(input.submit);

            // A changed welcome text shows again through the optional loading notification.
            var xml = ctx.app.GetComponentInChildren<lanroLia_XML>(true);
            if (xml.showOptionalLoadingNot == null)
                xml.showOptionalLoadingNot = ctx.hud.GetComponentInChildren<lanroLia_ShowOptionalLoadingNot>(true);

            // The overlay media's mesh definer: in editor mode J marks a corner where the crosshair
            // points, U lays out the mesh with a handle (an overlay point) on each corner, I lays it
            // out again from the handles and logs the overlay's media.xml line.
            b.Add<lanroLia_MeshDefinerTest>(b.Make("OverlayMeshDefiner", ctx.app), d =>
            {
                d.crosshair = ctx.crosshair.transform;
                d.material = Mat("Unlit/Texture");
            });

            // The menu editor's lists save through the attribute saver of the location menu.
            var menu = ctx.menuManager.gameObject;
            var licence = ctx.app.transform.Find("cpymngr/CopyrightPanel");
            // A changed setting shows the restart button, which loads the start scene again.
            var restart = b.Make("RestartNecessary", menu, false);
            b.Add<Image>(restart);
            b.Add<BoxCollider>(restart);
            b.Add<Button>(restart).onClick.AddListener(b.Add<lanroLia_RestartEditorSettingsButton>(restart).restart);
            ctx.menuManager.editorAttributeSaver = b.AddWired<lanroLia_EditorAttributeSaver>(b.Make("EditorAttributeSaver", menu), s =>
            {
                s.xml = xml;
                s.sceneManager = ctx.sceneManager;
                s.menuManager = ctx.menuManager;
                s.panelControlOfLocationMenu = ctx.menuManager.panelControlOfLocationMenu;
                s.panelControlOfLicense = licence != null ? licence.GetComponent<lanroLia_PanelControl>() : null;
                s.shareTour = ctx.app.GetComponentInChildren<lanroLia_ShareTour>(true);
                s.restartnecessaryButton = restart;
            });
        }


        /// <summary>A child of a template, with a RectTransform as UI parts have.</summary>
        private static GameObject UiPart(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A button of the lists: an image that a click (or the gaze's submit) presses.</summary>
        private static GameObject ListButton(GameObject parent, string name, UnityEngine.Events.UnityAction press)
        {
            var go = UiPart(parent, name);
            go.AddComponent<Image>();
            go.AddComponent<BoxCollider>();
            go.AddComponent<Button>().onClick.AddListener(press);
            return go;
        }

        /// <summary>A list button that opens the input panel through its activator (found by the activator's Start).</summary>
        private static T ChangerButton<T>(GameObject parent) where T : lanroLia_iInputPanelActivator
        {
            var go = UiPart(parent, "Changer");
            go.AddComponent<Image>();
            go.AddComponent<BoxCollider>();
            var changer = go.AddComponent<T>();
            go.AddComponent<Button>().onClick.AddListener(changer.activateButton);
            return changer;
        }

        /// <summary>Fills a template component's still empty objects, images, texts, sprites and arrays with children.</summary>
        private static T FillTemplate<T>(T c) where T : Component
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value != null && !(value is UnityEngine.Object && (UnityEngine.Object)value == null))
                        continue;
                    if (f.FieldType.IsArray)
                        f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType == typeof(GameObject))
                        f.SetValue(c, UiPart(c.gameObject, f.Name));
                    else if (f.FieldType == typeof(Image) || f.FieldType == typeof(Text))
                        f.SetValue(c, UiPart(c.gameObject, f.Name).AddComponent(f.FieldType));
                    else if (f.FieldType == typeof(Sprite))
                        f.SetValue(c, Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f)));
                    else if (f.FieldType == typeof(lanroLia_ImageChanger))
                    {
                        var part = UiPart(c.gameObject, f.Name);
                        part.AddComponent<Image>();
                        f.SetValue(c, FillTemplate(part.AddComponent<lanroLia_ImageChanger>()));
                    }
                }
            return c;
        }

        /// <summary>
        /// The menu editor's lists beside each entry of the location menu (Resources "EditorAttributes",
        /// which lanroLia_LocationHover copies): the lists of a location or category, a link hotspot, a
        /// slideshow, a settings row, a drop place and a shared tour, with their buttons; and the entry's
        /// runtime id (Resources "runtimeID").
        /// </summary>
        private static void MenuEditorLists()
        {
            var root = SceneBuilder.Template("EditorAttributes");
            root.AddComponent<RectTransform>();
            var manager = root.AddComponent<lanroLia_MenuEditorAttributesManager>();
            var location = root.AddComponent<lanroLia_MenuEditorAttributesForLocation>();
            var hotspots = root.AddComponent<lanroLia_MenuEditorAttributesForHotspots>();
            var slideshow = root.AddComponent<lanroLia_MenuEditorAttributesForSlideshow>();
            var settings = root.AddComponent<lanroLia_MenuEditorAttributesForSettings>();
            var drop = root.AddComponent<lanroLia_MenuEditorAttributesForDropLocation>();
            root.AddComponent<lanroLia_MenuEditorAttributesForShareTour>();
            root.AddComponent<lanroLia_EditorMenuGlobalUI>();

            manager.locationAttributes = UiPart(root, "Location");
            manager.hotspotAttributes = UiPart(root, "Hotspot");
            manager.slideshowAttributes = UiPart(root, "Slideshow");
            manager.settingsAttributes = UiPart(root, "Settings");
            manager.dropSettingsAttributes = UiPart(root, "Drop");
            manager.shareAttributes = UiPart(root, "Share");

            var loc = manager.locationAttributes;
            location.allAttributes = loc;
            location.locAtts = UiPart(loc, "LocationRow");
            location.categoryAtts = UiPart(loc, "CategoryRow");
            var flare = ListButton(location.locAtts, "LensFlare", location.toggleLensFlare);
            location.lensFlareImageChanger = FillTemplate(flare.AddComponent<lanroLia_ImageChanger>());
            var video = ListButton(location.locAtts, "VideoControls", location.toggleVideoControls);
            location.videoControlsImageChanger = FillTemplate(video.AddComponent<lanroLia_ImageChanger>());
            var headline = UiPart(location.locAtts, "Headline");
            headline.AddComponent<Image>();
            var headlineButton = headline.AddComponent<lanroLia_HeadlineButton>();
            headlineButton.meafl = location;
            headlineButton.imageChanger = FillTemplate(headline.AddComponent<lanroLia_ImageChanger>());
            headline.AddComponent<Button>().onClick.AddListener(headlineButton.activateButton);
            location.headlineButtonChanger = headlineButton;
            location.startDropButton = ListButton(location.locAtts, "Drag", location.startDropLocMode);
            location.startCatDropButton = ListButton(location.categoryAtts, "DragCategory", location.startDropLocModeWithCategory);
            // The name buttons of a location and a category, shown on hover: their changers sit five
            // levels under the lists, the entry's text six.
            location.changeInputNameButton = UiPart(location.locAtts, "Name");
            ChangerButton<lanroLia_LocationNameChanger>(UiPart(location.changeInputNameButton, "Button"));
            location.changeCategoryNameButton = UiPart(location.categoryAtts, "Name");
            ChangerButton<lanroLia_CategoryNameChanger>(UiPart(location.changeCategoryNameButton, "Button"));
            FillTemplate(location);

            // A link's name button, shown when the link's text differs from its goal's name: its
            // changer sits four levels under the lists.
            hotspots.allAttributes = manager.hotspotAttributes;
            hotspots.changeNameParent = UiPart(manager.hotspotAttributes, "ChangeName");
            var nameButton = UiPart(hotspots.changeNameParent, "Button");
            hotspots.changeNameImage = nameButton.AddComponent<Image>();
            ChangerButton<lanroLia_HotspotNameChanger>(nameButton);
            FillTemplate(hotspots);
            // A spot's row: its name button, four levels under the lists (the name changer finds them
            // there), and the sound's volume, a slider whose change saves the volume.
            slideshow.allAttributes = manager.slideshowAttributes;
            slideshow.slideshowAttributes = UiPart(manager.slideshowAttributes, "SlideshowRow");
            slideshow.nameChangeButton = UiPart(slideshow.slideshowAttributes, "Name");
            slideshow.spotNameChanger = UiPart(slideshow.nameChangeButton, "Changer").AddComponent<lanroLia_SpotNameChanger>();
            slideshow.nameChangeButton.AddComponent<Button>().onClick.AddListener(slideshow.spotNameChanger.activateButton);
            slideshow.soundAttributes = UiPart(manager.slideshowAttributes, "SoundRow");
            slideshow.volumeController = slideshow.soundAttributes.AddComponent<lanroLia_UIVolumeController>();
            slideshow.volumeController.soundIcon = UiPart(slideshow.soundAttributes, "SoundIcon").transform;
            var volume = UiPart(slideshow.soundAttributes, "Volume").AddComponent<Slider>();
            volume.onValueChanged.AddListener(slideshow.setVolume);
            FillTemplate(slideshow);

            // A settings row: the toggle that steps through the row's values, or the input button
            // that asks for the value (its name changer sits three levels under the lists).
            settings.toggleButton = ListButton(manager.settingsAttributes, "Toggle", settings.toggleFieldText);
            settings.toggleButtonText = UiPart(settings.toggleButton, "Text").AddComponent<Text>();
            settings.toolTipOfToggle = settings.toggleButton.AddComponent<lanroLia_ToolTippDependendButton>();
            settings.inputButton = UiPart(manager.settingsAttributes, "Input");
            settings.changeSettingName = UiPart(settings.inputButton, "Name").AddComponent<lanroLia_ChangeSettingName>();
            settings.changeSettingName.settingText = settings.changeSettingName.gameObject.AddComponent<Text>();
            settings.inputButton.AddComponent<Image>();
            settings.inputButton.AddComponent<BoxCollider>();
            settings.inputButton.AddComponent<Button>().onClick.AddListener(settings.changeSettingName.activateButton);
            settings.toolTipOfInput = settings.inputButton.AddComponent<lanroLia_ToolTippDependendButton>();

            // A row of the drop list: "drop here" (after this row) for a location or a category,
            // "drag me too", and "stop dragging me" for a row already dragged.
            drop.buttondropLocParent = UiPart(manager.dropSettingsAttributes, "LocationDrop");
            drop.dropButton = ListButton(drop.buttondropLocParent, "DropHere", drop.stopDropMode);
            drop.buttondropLocCatParent = UiPart(manager.dropSettingsAttributes, "CategoryDrop");
            drop.dropButtonCategory = ListButton(drop.buttondropLocCatParent, "DropHere", drop.stopDropMode);
            drop.drageMeTooParent = UiPart(manager.dropSettingsAttributes, "DragToo");
            ListButton(drop.drageMeTooParent, "Drag", drop.startDropLocMode);
            drop.stopDraggingMe = ListButton(manager.dropSettingsAttributes, "StopDragging", drop.deleteMeOutOfDrag);
            foreach (var c in root.GetComponents<MonoBehaviour>()) FillTemplate(c);

            var runtimeId = SceneBuilder.Template("runtimeID");
            runtimeId.AddComponent<RectTransform>();
            runtimeId.AddComponent<Text>();
            var id = runtimeId.AddComponent<lanroLia_RuntimeLocationID>();
            id.folderImage = UiPart(runtimeId, "Folder").AddComponent<Image>();
            id.openFolderButton = ListButton(runtimeId, "OpenFolder", id.openFolder);

            UnityEngine.Resources.templates["EditorAttributes"] = root;
            UnityEngine.Resources.templates["runtimeID"] = runtimeId;
        }

        /// <summary>
        /// The rotatable object's button: the gaze reaches its edit function through a panel button,
        /// which comes first on the object (the executer takes the first listener it finds).
        /// </summary>
        private static void RotatableButton(GameObject rotatable)
        {
            if (rotatable == null || rotatable.GetComponent<lanroLia_PanelButton>() != null) return;
            var edit = rotatable.GetComponent<lanroLia_RotatableObjectEdit>();
            if (edit != null) UnityEngine.Object.DestroyImmediate(edit);
            rotatable.AddComponent<lanroLia_PanelButton>().OnExecute = rotatable.GetComponent<lanroLia_btnActivateRotatableR3D>();
            rotatable.AddComponent<lanroLia_RotatableObjectEdit>();
        }

        /// <summary>
        /// The menu editor's tabs (locations, hotspots, slideshows, settings, shared tours: a click
        /// shows that list, the current one is highlighted) and the drag panel under the crosshair
        /// that names the entries being moved. The location menu looks both up when it wakes.
        /// </summary>
        private static void MenuEditorTabs(MainMenuContext ctx)
        {
            var b = ctx.b;
            var tabs = b.Make("EditorTabs", ctx.menuManager.gameObject);
            var switcher = b.Add<lanroLia_SwitchEditorStates>(tabs, s => s.menuMan = ctx.menuManager);
            var actions = new UnityEngine.Events.UnityAction[]
            {
                switcher.activateLocationType, switcher.activateHotspotsType, switcher.activateSlideshowType,
                switcher.activateSettingsType, switcher.activateShareTourType,
            };
            var names = new[] { "Locations", "Hotspots", "Slideshows", "Settings", "Share" };
            switcher.allObjects = names.Select((name, i) =>
            {
                var tab = b.Make(name, tabs);
                b.Add<Image>(tab);
                b.Add<BoxCollider>(tab);
                b.Add<Button>(tab).onClick.AddListener(actions[i]);
                return b.Add<lanroLia_ColorChanger>(tab);
            }).ToArray();

            // The spots list's button that adds a POI where the view points (the input panel asks for
            // its headlines), and the hotspot list's filter (only the locations that this one links to).
            var input = ctx.app.transform.Find("InputPanel").GetComponent<lanroLia_InputManager>();
            var saver = ctx.menuManager.editorAttributeSaver;
            var addPoi = b.Add<lanroLia_EditorAddPOI>(MenuButton(b, ctx.menuManager.spotDependendButtons, "AddPOI"), a =>
            {
                a.inputManager = input;
                a.panelConrtolOfInputPanel = input.panelConrtol;
                a.editorAttributeSaver = saver;
            });
            addPoi.GetComponent<Button>().onClick.AddListener(addPoi.activateButton);
            var filter = b.Add<lanroLia_btnActivateHotspotFilter>(MenuButton(b, ctx.menuManager.hotSpotDependendButtons, "HotspotFilter"), f =>
            {
                f.menuManager = ctx.menuManager;
                f.activeImage = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
                f.deactiveImage = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            });
            filter.GetComponent<Button>().onClick.AddListener(filter.toggleFilter);

            // The drag panel under the crosshair names the entries being moved; the drop list's button
            // puts them into a new category (the input panel asks for its name).
            var drag = b.Make("LocationSwitchPositionDrag", ctx.menuManager.gameObject);
            var dragPanel = b.Make("Panel", drag);
            var dragText = b.Add<Text>(b.Make("Text", dragPanel));
            var dragger = b.Add<lanroLia_LocationSwitchPositionDrag>(drag, d => { d.panel = dragPanel; d.locationText = dragText; });
            var create = b.Add<lanroLia_EditorCreateCategory>(MenuButton(b, ctx.menuManager.dropLocDependendButtons, "CreateCategory"), c =>
            {
                c.inputManager = input;
                c.panelConrtolOfInputPanel = input.panelConrtol;
                c.editorAttributeSaver = saver;
                c.locationSwitchPositionDrag = dragger;
                c.menuManager = ctx.menuManager;
            });
            create.GetComponent<Button>().onClick.AddListener(create.activateButton);
            AwakeBeforeTheTour(b, tabs);
        }

        /// <summary>A button of the menu editor in the scene: an image that a click (or the gaze's submit) presses.</summary>
        private static GameObject MenuButton(SceneBuilder b, GameObject parent, string name)
        {
            var go = b.Make(name, parent);
            b.Add<Image>(go);
            b.Add<BoxCollider>(go);
            b.Add<Button>(go);
            return go;
        }

        static partial void MainMenuLogicAndEditor(MainMenuContext ctx)
        {
            ctx.hotspotFactory.universalHotspot = UniversalSpotTemplate();
            // The gaze hits every layer, unless another part has set its layers.
            var executer = ctx.player.GetComponent<lanroLia_HotspotExecuter>();
            if (executer.detectionLayers.value == 0)
                executer.detectionLayers = ~0;
            ItemBar(ctx);
            EditorParts(ctx);
            RotatableButton(ctx.hotspotFactory.rotatable3DPrefab);
            MenuEditorLists();
            MenuEditorTabs(ctx);

            // The registration's id box (the licence part's): its button asks for the id through the input panel.
            var registration = ctx.app.GetComponentInChildren<lanroLia_RegistrationProcess>(true);
            if (registration != null && registration.customTextBox != null)
            {
                var idInput = ctx.b.Add<lanroLia_InputBtnChangeCustomTextbox>(MenuButton(ctx.b, registration.userInputField, "IdInput"), x =>
                {
                    x.header = "Please enter your id:";
                    x.customTextBox = registration.customTextBox;
                });
                idInput.GetComponent<Button>().onClick.AddListener(idInput.activateButton);
            }
            ShareButtons(ctx);
        }
    }
}
