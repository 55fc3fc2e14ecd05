using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>A hotspot label as the slideshow button reads it: a TextMesh with its "Plane" behind.</summary>
        private static GameObject MediaLabel(GameObject parent)
        {
            var label = new GameObject("Text");
            label.transform.SetParent(parent.transform, false);
            label.AddComponent<TextMesh>();
            label.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            var plane = new GameObject("Plane");
            plane.transform.SetParent(label.transform, false);
            plane.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            return label;
        }

        /// <summary>A quad with a collider and its own renderer, as the media prefabs have it.</summary>
        private static GameObject MediaQuad(string name)
        {
            var go = SceneBuilder.Template(name);
            go.AddComponent<BoxCollider>();
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Quad" };
            go.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            return go;
        }

        /// <summary>Puts a template in the field's place, dropping the plain child that Fill may have made for it.</summary>
        private static GameObject Replace(GameObject placeholder, GameObject template)
        {
            if (placeholder != null && placeholder != template)
                Object.DestroyImmediate(placeholder);
            return template;
        }

        /// <summary>A UI button of the slideshow panel whose click runs the action.</summary>
        private static void OnClick(SceneBuilder b, GameObject go, UnityEngine.Events.UnityAction action)
        {
            var button = go.GetComponent<Button>() ?? b.Add<Button>(go);
            button.onClick.AddListener(action);
        }

        /// <summary>Slideshows, sounds, overlay media, video controls of the slides and of video locations, and the webcams.</summary>
        static partial void MainMenuMedia(MainMenuContext ctx)
        {
            SceneBuilder b = ctx.b;
            var factory = ctx.hotspotFactory;

            // The gaze ray sees the default layers (the core leaves the mask empty, which sees nothing).
            var executer = ctx.player.GetComponent<lanroLia_HotspotExecuter>();
            if (executer.detectionLayers.value == 0)
                executer.detectionLayers = Physics.DefaultRaycastLayers;

            // The slideshow hotspot: icon, label and its edit handle.
            var slideshowSpot = MediaQuad("MediaHotSpot");
            slideshowSpot.AddComponent<lanroLia_CustomTextureLoader>().textureNames = new string[0];
            MediaLabel(slideshowSpot);
            var panelButton = slideshowSpot.AddComponent<lanroLia_PanelButton>();
            var btnSlideshow = slideshowSpot.AddComponent<lanroLia_btnSlideshow>();
            panelButton.OnExecute = btnSlideshow;
            slideshowSpot.AddComponent<lanroLia_SlideshowEdit>();
            factory.MediaHotSpotPrefab = Replace(factory.MediaHotSpotPrefab, slideshowSpot);

            // The sound: an audio source with its edit handle below it (background music removes it).
            var sound = SceneBuilder.Template("Sound");
            sound.AddComponent<AudioSource>();
            sound.AddComponent<lanroLia_Sound>();
            var soundEdit = new GameObject("SoundEdit");
            soundEdit.transform.SetParent(sound.transform, false);
            soundEdit.AddComponent<BoxCollider>();
            soundEdit.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/Transparent");
            soundEdit.AddComponent<lanroLia_SoundEdit>();
            MediaLabel(soundEdit);
            factory.SoundHotSpotPrefab = Replace(factory.SoundHotSpotPrefab, sound);

            // The overlay media: its own movie manager over a UMP player of its own (the overlay adds its
            // mesh and renderer itself when it is laid out).
            var overlay = SceneBuilder.Template("Overlaymedia");
            var overlayUmp = new GameObject("OverlayUMP");
            overlayUmp.transform.SetParent(overlay.transform, false);
            overlayUmp.SetActive(false);
            overlayUmp.AddComponent<lanroLia_WindowsUMPMoviePlayer>();
            var overlayMovie = overlay.AddComponent<lanroLia_MovieManager>();
            overlayMovie.standalonePlayer = ctx.movieManager.standalonePlayer;
            overlayMovie.UMPReference = overlayUmp;
            var om = overlay.AddComponent<lanroLia_Overlaymedia>();
            om.movieManger = overlayMovie;
            om.material = Mat("Unlit/Texture");
            om.defaultTexture = Texture2D.blackTexture;
            factory.overlaymediaPrefab = Replace(factory.overlaymediaPrefab, overlay);

            // The other video backends that standalonePlayer may pick (renderers here: their stand-ins play
            // on the frame clock). UMP, the one the scene uses, is the core's.
            var avproVideo = SceneBuilder.Template("AVProVideo");
            avproVideo.AddComponent<RenderHeads.Media.AVProVideo.MediaPlayer>();
            avproVideo.AddComponent<lanroLia_AVProVideoMovie>();
            var avproWindows = SceneBuilder.Template("AVProWindowsMedia");
            avproWindows.AddComponent<AVProWindowsMediaMovie>();
            avproWindows.AddComponent<lanroLia_AVProWindowsMediaMovie>();
            var cardboard = SceneBuilder.Template("CardboardVideo");
            cardboard.AddComponent<MediaPlayerCtrl>();
            cardboard.AddComponent<lanroLia_CardboardVideoPlayer>();
            ctx.movieManager.AVProVideoPrefab = Replace(ctx.movieManager.AVProVideoPrefab, avproVideo);
            ctx.movieManager.AVProPrefab = Replace(ctx.movieManager.AVProPrefab, avproWindows);
            ctx.movieManager.CardboardPrefab = Replace(ctx.movieManager.CardboardPrefab, cardboard);

            // The slideshow panel's parts that the core leaves plain.
            Transform info = ctx.app.transform.Find("SlideshowPanel/InfoPanel");
            var slideManager = info.Find("SlideshowManager").GetComponent<lanroLia_SlideshowManager>();
            var customizer = info.parent.GetComponent<lanroLia_PanelControlSlideshowCustomizer>();
            var panel = info.parent.GetComponent<lanroLia_PanelControl>();
            var slideMovie = info.Find("SlideshowMovie").GetComponent<lanroLia_MovieManager>();
            slideManager.movie = slideMovie;
            // Closing the slideshow stops its own video, not the location's (a closed panel's fade-out
            // otherwise stops a video location as it starts).
            customizer.player = slideMovie;

            var slideSpot = MediaQuad("SlideSpot");
            var spotText = new GameObject("Text");
            spotText.transform.SetParent(slideSpot.transform, false);
            spotText.AddComponent<TMPro.TextMeshProUGUI>().enabled = false;
            slideSpot.AddComponent<lanroLia_SlideshowSpot>();
            slideManager.SlideSpotPrefab = Replace(slideManager.SlideSpotPrefab, slideSpot);

            b.Add<LANROLIA_BrowserChangeURL>(slideManager.browser, c => slideManager.changeURLBrowser = c);
            OnClick(b, slideManager.buttonRight, slideManager.manuelNext);
            OnClick(b, slideManager.buttonLeft, slideManager.manuelLast);
            slideManager.playPauseButton.transform.SetParent(slideManager.buttonPlayPauseParent.transform, false);
            b.Add<Image>(slideManager.buttonPlayPauseParent);
            var playPause = b.Add<lanroLia_btnSlideshowPlayPause>(slideManager.playPauseButton, p => p.info = slideManager);
            OnClick(b, slideManager.playPauseButton, playPause.Command);
            customizer.btnPlauPause = slideManager.playPauseButton;
            customizer.completeButtonPlayPause = slideManager.buttonPlayPauseParent;
            var close = b.Add<lanroLia_btnSlideShowClose>(customizer.closeButton, c => c.panelCrtl = panel);
            OnClick(b, customizer.closeButton, close.Command);

            // The video controls under a video slide: time slider and play, pause, reset, seek.
            var videoControls = slideManager.videoControls;
            // The seek bar is hidden until the crosshair comes onto the controls.
            var seekbar = b.Add<Slider>(b.Make("slider", videoControls, false));
            var timeSlider = b.AddWired<lanroLia_UITimeSlider>(videoControls, t =>
            {
                t.slideShowManager = slideManager;
                t.slider = seekbar;
            });
            var videoController = b.AddWired<lanroLia_SlideVideoController>(videoControls, v => v.movie = slideMovie);
            OnClick(b, b.Make("PlayPause", videoControls), videoController.PlayOrPause);
            OnClick(b, b.Make("Reset", videoControls), videoController.ResetMovie);
            b.Add<BoxCollider>(videoControls);
            b.Add<lanroLia_VidCrtlFadeInSeekbar>(videoControls, f => f.seekbar = seekbar.transform);

            // The video location's controls (shown looking down): the time slider, play/pause with its two
            // icons, reset, and the seek bar's points (the crosshair shows them) that jump to a 17th each.
            var locationControls = ctx.app.transform.Find("VideoControls").gameObject;
            var locationVideo = locationControls.GetComponent<lanroLia_PanelControlVideoControlCustomizer>();
            // The panel leaves the location as it is: fading the panorama out and in would pause and
            // play the video that its buttons control.
            locationControls.GetComponent<lanroLia_PanelControl>().fadeOutHotspotsWhenActive = false;
            b.AddWired<lanroLia_UITimeSlider>(locationControls);
            var locationPlayPause = b.Make("PlayPause", locationControls);
            locationVideo.play = b.Add<Image>(b.Make("Play", locationPlayPause));
            locationVideo.pause = b.Add<Image>(b.Make("Pause", locationPlayPause));
            OnClick(b, locationPlayPause, locationVideo.PlayOrPause);
            OnClick(b, b.Make("Reset", locationControls), locationVideo.ResetMovie);
            var scrollPoints = new GameObject[17];
            for (int i = 0; i < scrollPoints.Length; i++)
            {
                int index = i;
                scrollPoints[i] = b.Make("Point" + i, locationVideo.videoScrollBar.ScrollbarMenu);
                b.Add<BoxCollider>(scrollPoints[i]);
                OnClick(b, scrollPoints[i], () => locationVideo.setMoviePosition(index));
            }
            locationVideo.videoScrollBar.buttons = scrollPoints;

            // The page slide's next and previous buttons step through the settings' browser URLs.
            foreach (var mode in new[] { LANROLIA_btnChangeUrl.mode.next, LANROLIA_btnChangeUrl.mode.last })
            {
                var change = b.Add<LANROLIA_btnChangeUrl>(b.Make(mode == LANROLIA_btnChangeUrl.mode.next ? "NextURL" : "LastURL", slideManager.browser), c =>
                {
                    c.bcURL = slideManager.changeURLBrowser;
                    c.changeMode = mode;
                });
                OnClick(b, change.gameObject, change.Command);
            }

            // In the editor, the slide coordinates (the spots' posx/posy) that the viewer looks at. The
            // screen is a plane facing as the spots do (their local z up), in their plane.
            slideManager.transform.localRotation = Quaternion.Euler(270f, 180f, 0f);
            slideManager.transform.localPosition = new Vector3(0f, 0f, 230f);
            var spotHelper = b.Make("SlideSpotHelper", info.gameObject);
            var coords = b.Make("Coords", spotHelper);
            b.Add<TMPro.TextMeshProUGUI>(coords).enabled = false;
            b.Add<lanroLia_SlideSpotHelper>(spotHelper, h =>
            {
                h.forward = ctx.mono.transform;
                h.useScaleFrom = slideManager.transform;
            });

            // The presenter's clock beside the presentation notes.
            var timer = b.Make("PresentationTimer", ctx.hud.transform.Find("PresentationNotes").gameObject);
            b.Add<lanroLia_PresentationTimer>(timer, t => t.text = b.Add<Text>(timer));

            // Remote slideshows are fetched by the downloading tool before the tour starts.
            b.Add<lanroLia_SlideshowDownloadingTool>(b.Make("SlideshowDownloadingTool", ctx.app));

            // The webcam planes and their menu (the cameras come from the settings' Webcams).
            var webcams = b.Make("Webcams", ctx.hud);
            b.Add<lanroLia_WebcamMenu>(webcams);
            for (int i = 0; i < 2; i++)
            {
                var plane = b.Make("Webcam" + i, webcams);
                b.Add<MeshRenderer>(plane).sharedMaterial = Mat("Unlit/Texture");
                b.Add<LANROLIA_Webcam>(plane, w =>
                {
                    w.cameraId = i;
                    w.useWebcamSettingsFromXML = true;
                    w.destroyIfNotFound = true;
                    w.webcamMaterial = plane.GetComponent<MeshRenderer>().sharedMaterial;
                });
            }
        }
    }
}
