/*
 * Builds the interactive points of one panorama from a list of hotspot descriptions and fades them
 * as a group. SpawnHotSpots destroys the previous panorama's spots and turns off the shared effect
 * objects. It may start background music, then sends each entry by its type string to a spawn
 * method. That method instantiates a prefab, copies the entry's fields into its components, places
 * it on a sphere around the origin and calls its init. Most spawned roots go into CurrentHotspots;
 * audio and effects do not. Their renderer materials are then saved with their alpha so the fade
 * coroutines can lerp every material between zero and that value.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Spawns every interactive point of a panorama from its hotspot list and tracks their materials so
/// all points can fade together. Needs an lanroLia_SceneManager and an lanroLia_XML in the scene,
/// both found in Start.
/// </summary>
public class lanroLia_HotspotFactory : MonoBehaviour
{

    /// <summary>
    /// Found in Start; read only in SpawnLocationHotspot, to fetch the tint colour for tour spots.
    /// </summary>
    private lanroLia_XML xml;

    public GameObject HotSpotPrefab;
    public GameObject MediaHotSpotPrefab;
    public GameObject SoundHotSpotPrefab;
    /// <summary>
    /// These effect objects are never instantiated: SpawnHotSpots deactivates them and
    /// Spawn3DEffect reactivates or orients them, so each effect is one shared object.
    /// </summary>
    public GameObject snow3DPrefab;
    public GameObject dust3DPrefab;
    public GameObject lensFlare3DPrefab;
    public GameObject leaves3DPrefab;
    public GameObject rotatable3DPrefab;
    public GameObject pointOfInterestPrefab;

    public GameObject advancedPOIPrefab;

    public GameObject overlaymediaPrefab;

    public GameObject universalHotspot;

    /// <summary>
    /// Roots spawned for the current panorama, in spawn order. SpawnHotSpots clears the list before
    /// spawning. The fade methods check entries against null because a Unity object destroyed
    /// elsewhere compares equal to null.
    /// </summary>
    List<GameObject> CurrentHotspots = new List<GameObject>();

    /// <summary>
    /// Maps each material to the alpha it had when saved. That alpha is the end value of FadeIn and
    /// the start value of FadeOut. Keys come from Renderer.material, which gives each renderer its
    /// own material instance, so tinting one spot does not touch another's key.
    /// </summary>
    Dictionary<Material, float> CurrentHotspotsMaterialsAndAlphaValues = new Dictionary<Material, float>();

    private lanroLia_SceneManager scene;

    public float distanceHotspots = 17;

    private Dictionary<int, lanroLia_iSpot> currentSpots;

    /// <summary>
    /// Returns the live list itself, so a caller that adds or removes entries changes what the
    /// fades and getTourHotspot iterate.
    /// </summary>
    public List<GameObject> getAllHotspots()
    {
        return CurrentHotspots;
    }


    /// <summary>
    /// Scans spots that have a parent and reads the first TextMesh found under that parent. The
    /// first parent whose text contains the tour marker is returned. Only that first TextMesh is
    /// checked, so a marker in a second TextMesh is missed. Returns null when no spot matches or no
    /// spot has a parent.
    /// </summary>
    public Transform getTourHotspot()
    {
        foreach (GameObject go in CurrentHotspots)
        {
            if (go.transform.parent != null)
            {
                TextMesh tm = go.transform.parent.GetComponentInChildren<TextMesh>();
                if (tm != null)
                {
                    if (tm.text.Contains(PriroRex.MiteTraTourGenerator.TourMarker))
                    {

                        return go.transform.parent;
                    }
                }
            }
        }
        return null;

    }

    /// <summary>
    /// Both lookups must succeed before any spawn: the icon, location and POI paths call
    /// scene.getIcon, and tour spots call xml, so a missing component makes those calls throw
    /// NullReferenceException.
    /// </summary>
    void Start()
    {
        scene = FindObjectOfType<lanroLia_SceneManager>();
        xml = FindObjectOfType<lanroLia_XML>();
    }


    //Slowpath: use only when at runtime hotspot is inserted.
    public void addCustomSpotAfterwardsToFadeList(GameObject hotspot)
    {
        // The parent is used as the pivot when one exists, so siblings sharing that parent have
        // their materials saved too, not just the passed object's own subtree.
        GameObject pivot = null;
        if (hotspot.transform.parent != null) { pivot = hotspot.transform.parent.gameObject; }
        else { pivot = hotspot; }

        // The object's own material is saved first. The pivot scan below visits it again, but
        // SaveMaterial just overwrites the alpha for a key it already holds.
        if (hotspot.GetComponent<Renderer>() != null) { 
            SaveMaterial(hotspot.GetComponent<Renderer>().material);
        }

        if (pivot.GetComponent<Renderer>() != null)
        {
            SaveMaterial(pivot.GetComponent<Renderer>().material);
        }

        // GetComponentsInChildren includes the pivot itself and skips inactive children by
        // default. Renderers on children that are inactive now are not faded.
        Transform[] childs = pivot.GetComponentsInChildren<Transform>();
        foreach (Transform child in childs)
        {


            if (child.GetComponent<Renderer>() != null)
            {
                SaveMaterial(child.GetComponent<Renderer>().material);
            }
        }
    }

    /// <summary>
    /// Must run after Start. Destroy is deferred to the end of the frame, so old objects still
    /// exist while the new ones are created in this same call.
    /// </summary>
    public void SpawnHotSpots(lanroLia_LocationInfo info, List<lanroLia_HotSpotInfo> hotspotList)
    {
        //delete all old Hotspots
        foreach (lanroLia_Hotspot r3 in FindObjectsOfType<lanroLia_Hotspot>()) { Destroy(r3.transform.parent.gameObject); }
        // Slideshow buttons are destroyed as themselves, while hotspot instances (the unnumbered
        // line above) are destroyed through their parent, which removes the whole parent subtree.
        foreach (lanroLia_btnSlideshow r2 in FindObjectsOfType<lanroLia_btnSlideshow>()) { Destroy(r2.gameObject); }
        // Sounds with dontDestroy set survive the switch; background music and 3D audio without
        // the flag are removed here.
        foreach (lanroLia_Sound r4 in FindObjectsOfType<lanroLia_Sound>()) { if (!r4.dontDestroy) { Destroy(r4.gameObject); } }
        // BeforeDestroy is called on each rotatable object before its GameObject is destroyed.
        foreach (lanroLia_btnActivateRotatableR3D rObj in FindObjectsOfType<lanroLia_btnActivateRotatableR3D>()) { rObj.BeforeDestroy(); Destroy(rObj.gameObject); }

        foreach (lanroLia_PointOfInterest r6 in FindObjectsOfType<lanroLia_PointOfInterest>()) { Destroy(r6.gameObject); }

        foreach (lanroLia_AdvancedPOI r7 in FindObjectsOfType<lanroLia_AdvancedPOI>()) { Destroy(r7.gameObject); }

        foreach (lanroLia_Overlaymedia r8 in FindObjectsOfType<lanroLia_Overlaymedia>()) { Destroy(r8.gameObject); }


        foreach (lanroLia_UniversalSpot r9 in FindObjectsOfType<lanroLia_UniversalSpot>()) { Destroy(r9.gameObject); }


        //disable 3D effects
        snow3DPrefab.SetActive(false);
        // All four effects start off for each panorama, so only the effects named by entries in
        // the new list are active afterwards.
        dust3DPrefab.SetActive(false);
        lensFlare3DPrefab.SetActive(false);
        leaves3DPrefab.SetActive(false);

        // Both collections are emptied before spawning, so later fades never touch materials of
        // the spots destroyed above.
        CurrentHotspots.Clear();
        clearMaterials();

        // A null or empty music path skips music entirely; panoOnBackgroundEnd is only read when
        // music is spawned.
        if (info.backgroundMusic != null && info.backgroundMusic.Length > 0)
        {
            spawnBackgroundMusic(info);
        }

        // Type strings are compared exactly and case-sensitively. An entry whose type matches none
        // of these branches spawns nothing and is skipped without error.
        foreach (lanroLia_HotSpotInfo hsi in hotspotList)
        {
            // Both type strings use the same method. The prefab actually used depends on headline
            // and subheadline, not on which of the two strings was given.
            if (hsi.type.Equals("POI") || hsi.type.Equals("AdvancedPOI"))
            {
                SpawnPOI(hsi);
            }

            else if (hsi.type.Equals("location"))
            {
                SpawnLocationHotspot(hsi);
            }
            else if (hsi.type.Equals("realtimeLocation"))
            {
                SpawnRealtime3DLocation(hsi);
            }
            else if (hsi.type.Equals("slideshow"))
            {
                SpawnSlideshowSpot(hsi);
            }
            else if (hsi.type.Equals("audio"))
            {
                Spawn3DAudio(hsi);
            }
            else if (hsi.type.Equals("effect3D"))
            {
                Spawn3DEffect(hsi);
            }
            else if (hsi.type.Equals("rotatable3DObject"))
            {
                Spawn3DObject(hsi);
            }
            else if (hsi.type.Equals("overlaymedia"))
            {
                SpawnOverlayMedia(hsi);
            }
            else if (hsi.type.Equals("UniversalSpot"))
            {
                SpawnUniversalSpot(hsi);

            }
        }
        // Runs after every spawn method, and therefore after every init, so the alphas saved are
        // those the spots have once initialised.
        collectAllCurrentHotSpotMaterials();




    }

    /// <summary>
    /// Placed like a location hotspot at 1.3 times the entry's distance. Its icon mode and tint are
    /// configured before init is called at the end.
    /// </summary>
    private void SpawnUniversalSpot(lanroLia_HotSpotInfo hsi)
    {
        GameObject uSpot = Instantiate(universalHotspot);
        lanroLia_UniversalSpot edit = uSpot.GetComponent<lanroLia_UniversalSpot>();
        edit.GlobalSpotID = hsi.globalSpotID;
        lanroLia_EditFunction edits = edit.GetComponent<lanroLia_EditFunction>();
        // The edit component is optional on this prefab; when present, it receives the entry's
        // index.
        if (edits != null) { edits.hotspotIndex = hsi.hotSpotIndex; }

        // Icon types other than rotation, fade and solid fall back to alphaFade, the same mode as
        // fade.
        if (hsi.iconType == lanroLia_HotSpotInfo.IconType.rotation) { uSpot.GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.rotate; }
        else if (hsi.iconType == lanroLia_HotSpotInfo.IconType.fade) { uSpot.GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.alphaFade; }
        else if (hsi.iconType == lanroLia_HotSpotInfo.IconType.solid) { uSpot.GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.solid; }
        else { uSpot.GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.alphaFade; }



        edit.setVisibility(hsi.visiblity);
   
        // A non-empty icon name selects a scene icon as the custom material. Tinting only happens
        // when the entry's colour has non-zero alpha, which acts as "no tint".
        if(hsi.iconName != null && hsi.iconName != string.Empty)
        {
            edit.customMaterial = scene.getIcon(hsi.iconName);
            // Only the RGB of the entry colour is applied: its alpha is first replaced by the
            // material's alpha. For example, data (1,0,0,1) on a material with alpha 0.6 gives
            // (1,0,0,0.6). This writes back into the entry, which keeps that alpha afterwards.
            if (hsi.color.a != 0)
            {
                // GetComponentInChildren also searches the root, so the first renderer found
                // (possibly the root's own) is the one tinted.
                Renderer r = edit.GetComponentInChildren<Renderer>();
                hsi.color.a = r.material.color.a;
                r.material.color = hsi.color;
            }
        }
        else if(hsi.color.a != 0)
        {
            Renderer iconRenderer = edit.GetComponentInChildren<Renderer>();
            hsi.color.a = iconRenderer.material.color.a;
            iconRenderer.material.color = hsi.color;
        }

        edit.allCustomEvents = hsi.allCustomEvents;


        lanroLia_UniversalSpotEdit sEdit = edit.GetComponent<lanroLia_UniversalSpotEdit>();
        // The prefab scale is stored before multiplying so the edit component keeps both values.
        // Prefab scale (1,1,1) with scale 1.5 ends as (1.5,1.5,1.5).
        sEdit.oScale = uSpot.transform.localScale;
        sEdit.scaleFactor = hsi.scale;
        uSpot.transform.localScale *= hsi.scale;
        Vector3 pos = Vector3.zero;

        // The same 1.3-scaled radius feeds buttonDistance and the position, so they agree;
        // distance 10 gives radius 13.
        edit.buttonDistance = hsi.distance * 1.3f;
        // Converts radius, pan and tilt into a world position around the origin, written to pos.
        lanroLia_Tools.SphericalToCartesian(hsi.distance * 1.3f, hsi.pan, hsi.tilt, out pos);
        uSpot.transform.position = pos;

        CurrentHotspots.Add(uSpot);

        // Called last, after every field above is set and the object is listed.
        edit.init();
    }

    /// <summary>
    /// Entries typed "overlaymedia" must be lanroLia_HotSpotInfoOverlaymedia instances, or the cast
    /// throws InvalidCastException.
    /// </summary>
    private void SpawnOverlayMedia(lanroLia_HotSpotInfo hsi)
    {
        GameObject overlaymedia = Instantiate(overlaymediaPrefab);
        lanroLia_HotSpotInfoOverlaymedia hsiom = (lanroLia_HotSpotInfoOverlaymedia)hsi;

        lanroLia_Overlaymedia om = overlaymedia.GetComponent<lanroLia_Overlaymedia>();
        om.GlobalSpotID = hsi.globalSpotID;
        // Unlike the other spawns, no sphere position or scale is applied here; only the corners
        // and media path are handed over.
        om.corners = hsiom.corners;
        om.mediaPath = hsiom.mediaPath;
        om.Enabled = hsiom.enabledOnStart;
        om.allCustomEvents = hsi.allCustomEvents;
       


        CurrentHotspots.Add(overlaymedia);



        // Init runs after the object is added to CurrentHotspots, so its materials are collected
        // at the end of SpawnHotSpots.
        om.Init();
    }

    private void Spawn3DObject(lanroLia_HotSpotInfo hsi)
    {
        // Placed at a fixed radius of 8 rather than the entry's distance; rotObjdistance is handed
        // to the component separately.
        GameObject rotatableObject = Instantiate(rotatable3DPrefab);

        lanroLia_EditFunction editFunction = rotatableObject.GetComponent<lanroLia_EditFunction>();

        lanroLia_btnActivateRotatableR3D rotatable = rotatableObject.GetComponent<lanroLia_btnActivateRotatableR3D>();


        // Only Hidden makes the object invisible; other visibility values leave it visible.
        rotatable.invisible = hsi.visiblity == IconVisiblity.Hidden;
        rotatable.distance = hsi.rotObjdistance;
        rotatable.lookRadius = hsi.lookRadius;
        rotatable.closeRadius = hsi.closeRadius;
        rotatable.tiltRadius = hsi.tiltRadius;
        rotatable.rotationSpeed = hsi.rotationSpeed;
        rotatable.modelIndex = hsi.modelIndex;
        rotatable.runtimePath = hsi.runtimePath;
        rotatable.ObjScale = hsi.ObjScale;
        rotatable.ObjRotation = hsi.ObjRotation;
        rotatable.shaderIndex = hsi.ObjShaderIndex;
        rotatable.ObjPosition = hsi.ObjPosition;

        rotatable.description = hsi.name;

        rotatable.allowRotX = hsi.allowRotX;
        rotatable.allowRotY = hsi.allowRotY;
        rotatable.allowRotZ = hsi.allowRotZ;


        // The scene icon is assigned only for a non-empty name; otherwise the prefab's material
        // stays.
        if(hsi.iconName != null && hsi.iconName != string.Empty)
        {
            rotatable.customMaterial = scene.getIcon(hsi.iconName);
        }

        if (editFunction != null)
        {
            editFunction.hotspotIndex = hsi.hotSpotIndex;
        }

        Vector3 position = Vector3.zero;
        lanroLia_Tools.SphericalToCartesian(8f, hsi.pan, hsi.tilt, out position);
        rotatableObject.transform.position = position;

        // Here init runs before the object is added to CurrentHotspots, the reverse of the other
        // spawns. Both still happen before materials are collected.
        rotatable.init();

        CurrentHotspots.Add(rotatableObject);
    }


    /// <summary>
    /// Each type3D test is independent, but only one of them can match a given string. Effects are
    /// not added to CurrentHotspots, so the hotspot fades never touch them.
    /// </summary>
    private void Spawn3DEffect(lanroLia_HotSpotInfo hsi)
    {

        if (hsi.type3D.Equals("snow"))
        {
            snow3DPrefab.SetActive(true);
            // Only snow and leaves take the entry's emission rate; dust is just switched on.
            snow3DPrefab.GetComponent<lanroLia_ParticleManager>().setEmissionRate(hsi.emission);
        }
        if (hsi.type3D.Equals("dust"))
        {
            dust3DPrefab.SetActive(true);
        }
        if (hsi.type3D.Equals("lensFlare"))
        {
            lensFlare3DPrefab.SetActive(true);



            // A point at radius 10 in the entry's direction is used only as a LookAt target, so
            // only the direction matters. With one shared flare object, the last lensFlare entry
            // in the list decides its orientation.
            Vector3 position = Vector3.zero;
            lanroLia_Tools.SphericalToCartesian(10f, hsi.pan, hsi.tilt, out position);
            lanroLia_EditFunction edit = lensFlare3DPrefab.GetComponent<lanroLia_3DEffectEditor>().edit;
            if (edit != null)
            {
                edit.hotspotIndex = hsi.hotSpotIndex;

                // The flare's edit object is hidden whether or not editor mode is on, unlike the
                // audio spot below.
                edit.gameObject.SetActive(false);
            }
            lensFlare3DPrefab.transform.LookAt(position);
        }

        if (hsi.type3D.Equals("leaves"))
        {
            leaves3DPrefab.SetActive(true);
            leaves3DPrefab.GetComponent<lanroLia_ParticleManager>().setEmissionRate(hsi.emission);
        }
    }

    private void Spawn3DAudio(lanroLia_HotSpotInfo hsi)
    {
        // Entries typed "audio" must be lanroLia_HotSpotInfoSound, or the cast throws. The sound
        // object is not added to CurrentHotspots and so is not faded.
        lanroLia_HotSpotInfoSound hsis = (lanroLia_HotSpotInfoSound)hsi;

        GameObject soundObject = (GameObject)Instantiate(SoundHotSpotPrefab);
        Vector3 position = Vector3.zero;

        lanroLia_Sound s = soundObject.GetComponent<lanroLia_Sound>();

        lanroLia_EditFunction editFunction = s.GetComponentInChildren<lanroLia_EditFunction>();
        if (editFunction != null)
        {
            editFunction.hotspotIndex = hsi.hotSpotIndex;

            // Outside editor mode, the edit handle is deactivated while the sound itself stays
            // active.
            if (!LANROLIA_Editor.EditorMode)
            {
                editFunction.gameObject.SetActive(false);
            }
        }
        lanroLia_Tools.SphericalToCartesian(7f, hsi.pan, hsi.tilt, out position);
        s.transform.position = position;

        s.volumeScale = hsis.volume;
        s.path = hsis.soundPath;
        s.maxAngle = hsis.soundFallOff;
        // A fall-off of zero or less selects the oculusAudioSDK type; a positive value selects
        // positional, with maxAngle set to that value.
        if (hsis.soundFallOff <= 0)
        {
            s.type = lanroLia_Sound.audioType.oculusAudioSDK;
        }
        else
        {
            s.type = lanroLia_Sound.audioType.positional;
        }

        // Compared in lower case, so "Stop" or "NOTHING" disables looping; any other value,
        // including an empty string, loops.
        s.loop = hsis.OnEnd.ToLower() != "stop" && hsis.OnEnd.ToLower() != "nothing";
        s.LoadSound();

    }

    /// <summary>
    /// Uses the same prefab as SpawnLocationHotspot but fills panoRealtimeLocation instead of
    /// panoMaterialIdToLoad. It sets no custom events, times or tour colour.
    /// </summary>
    private void SpawnRealtime3DLocation(lanroLia_HotSpotInfo hsi)
    {
        GameObject hotspotObject = (GameObject)Instantiate(HotSpotPrefab);

        lanroLia_Hotspot buttons = hotspotObject.GetComponent<lanroLia_Hotspot>();

        buttons.GlobalSpotID = hsi.globalSpotID;

        lanroLia_EditFunction editFunction = buttons.GetComponent<lanroLia_EditFunction>();
        if (editFunction != null)
        {
            editFunction.hotspotIndex = hsi.hotSpotIndex;
        }

        buttons.hotSpotID = hsi.name;

        buttons.loadsNewPano = true;
        buttons.visibility = hsi.visiblity;
        buttons.iconType = hsi.iconType;
        buttons.panoRealtimeLocation = hsi.newLocation;
        // The goal angles are packed as (tilt, pan, 0) in x, y, z; goalTilt 15 and goalPan 90 give
        // (15, 90, 0).
        buttons.startRotation = new Vector3(hsi.goalTilt, hsi.goalPan, 0f);
        buttons.useCustomStartRotation = hsi.useCustomStartRotation;


        Vector3 position = Vector3.zero;



        // The prefab scale is saved before the entry's scale is multiplied in, as in the other
        // spawns.
        lanroLia_HotspotEdit eButton = buttons.GetComponent<lanroLia_HotspotEdit>();
        eButton.oScale = buttons.transform.localScale;
        eButton.scaleFactor = hsi.scale;
        buttons.transform.localScale *= hsi.scale;


        buttons.buttonDistance = hsi.distance * 1.3f;
        lanroLia_Tools.SphericalToCartesian(hsi.distance * 1.3f, hsi.pan, hsi.tilt, out position);

        buttons.startPosition = hsi.startPosition;
        buttons.transform.position = position;


        if (hsi.iconName != null && hsi.iconName != string.Empty)
        {
            buttons.customMaterial = scene.getIcon(hsi.iconName);

            // Same RGB-only tint as the universal spot, also applied to the _Emission colour. Each
            // colour keeps its own current alpha because hsi.color.a is reloaded before each
            // assignment.
            if (hsi.color.a != 0)
            {
                Renderer iconRenderer = buttons.GetComponentInChildren<Renderer>();
                hsi.color.a = iconRenderer.material.color.a;
                iconRenderer.material.color = hsi.color;
                hsi.color.a = iconRenderer.material.GetColor("_Emission").a;
                iconRenderer.material.SetColor("_Emission", hsi.color);

            }
        }
        else if (hsi.color.a != 0)
        {
            Renderer iconRenderer = buttons.GetComponentInChildren<Renderer>();
            hsi.color.a = iconRenderer.material.color.a;
            iconRenderer.material.color = hsi.color;
            hsi.color.a = iconRenderer.material.GetColor("_Emission").a;
            iconRenderer.material.SetColor("_Emission", hsi.color);
        }

        // Added before init so the object is in the list by the time materials are collected.
        CurrentHotspots.Add(hotspotObject);
        buttons.init();

    }
    private void SpawnLocationHotspot(lanroLia_HotSpotInfo hsi)
    {
        GameObject hotspotObject = (GameObject)Instantiate(HotSpotPrefab);
        // Iterating a Transform visits only direct children, so deeper renderers stay enabled for
        // Hidden spots.
        if (hsi.visiblity == IconVisiblity.Hidden)
        {
            foreach (Transform child in hotspotObject.transform)
            {
                child.GetComponent<Renderer>().enabled = false;
            }
        }
        lanroLia_Hotspot buttons = hotspotObject.GetComponent<lanroLia_Hotspot>();
        buttons.GlobalSpotID = hsi.globalSpotID;
        lanroLia_EditFunction editFunction = buttons.GetComponent<lanroLia_EditFunction>();
        if (editFunction != null)
        {
            editFunction.hotspotIndex = hsi.hotSpotIndex;
        }
        buttons.realtime3DChapter = hsi.realtime3DChapter;

        buttons.hotSpotID = hsi.name;

        buttons.loadsNewPano = true;
        buttons.panoMaterialIdToLoad = hsi.newLocation;
        buttons.visibility = hsi.visiblity;
        buttons.iconType = hsi.iconType;
        buttons.startRotation = new Vector3(hsi.goalTilt, hsi.goalPan, 0f);
        buttons.useCustomStartRotation = hsi.useCustomStartRotation;


        buttons.startTime = hsi.startTime;
        buttons.endTime = hsi.endTime;
        buttons.temporaryHotspot = hsi.temporaryHotspot;

        buttons.allCustomEvents = hsi.allCustomEvents;

        Vector3 position = Vector3.zero;


        // Tour spots take the colour from the XML reader, replacing the entry's colour before the
        // tint check below. If that colour has alpha 0, they are not tinted.
        if(hsi.tourSpot)
        {
            hsi.color = xml.GetTourHotspotColor();
        }

        if(hsi.iconName != null && hsi.iconName != string.Empty)
        {
            buttons.customMaterial = scene.getIcon(hsi.iconName);

            // The texture loader is disabled when a scene icon is assigned and enabled in both
            // other branches.
            buttons.GetComponentInChildren<lanroLia_CustomTextureLoader>().enabled = false;

            if (hsi.color.a != 0)
            {
                // Unlike the realtime spot, only the main colour is tinted here; _Emission is left
                // alone.
                Renderer iconRenderer = buttons.GetComponentInChildren<Renderer>();
                hsi.color.a = iconRenderer.material.color.a;
                iconRenderer.material.color = hsi.color;
            }
        }
        else if (hsi.color.a != 0)
        {
            Renderer iconRenderer = buttons.GetComponentInChildren<Renderer>();
            hsi.color.a = iconRenderer.material.color.a;
            iconRenderer.material.color = hsi.color;
           buttons.GetComponentInChildren<lanroLia_CustomTextureLoader>().enabled = true;
        } else
        {
            buttons.GetComponentInChildren<lanroLia_CustomTextureLoader>().enabled = true;
        }


        lanroLia_HotspotEdit eButton = buttons.GetComponent<lanroLia_HotspotEdit>();
        eButton.oScale = buttons.transform.localScale;
        eButton.scaleFactor = hsi.scale;
        buttons.transform.localScale *= hsi.scale;


        // Distance 10 places the spot at radius 13, matching buttonDistance.
        buttons.buttonDistance = hsi.distance * 1.3f;
        lanroLia_Tools.SphericalToCartesian(hsi.distance * 1.3f, hsi.pan, hsi.tilt, out position);
        buttons.transform.position = position;
        CurrentHotspots.Add(hotspotObject);
        buttons.init();
    }

    private void SpawnPOI(lanroLia_HotSpotInfo hsi)
    {

        // The prefab is chosen once here. The same empty-string test at the branch below then
        // decides which component is configured, so the two always match.
        GameObject poiObject;
        // A non-empty headline or subheadline picks the advanced prefab. The simple POI path below
        // is taken only when both headline and subheadline are empty.
        if (hsi.headline != string.Empty || hsi.subheadline != string.Empty)
        {
            poiObject = (GameObject)Instantiate(advancedPOIPrefab);

        }
        else
        {
            poiObject = (GameObject)Instantiate(pointOfInterestPrefab);
        }



        // Renderers of direct children are disabled for Hidden, as in the location spawn; this
        // applies to both POI prefabs.
        if (hsi.visiblity == IconVisiblity.Hidden)
        {
            foreach (Transform child in poiObject.transform)
            {
                child.GetComponent<Renderer>().enabled = false;
            }
        }


        // Added before its component is configured; the material scan at the end of SpawnHotSpots
        // picks up the final state.
        CurrentHotspots.Add(poiObject);

        if (hsi.headline == string.Empty && hsi.subheadline == string.Empty)
        {

            // Simple POI: its tint also covers _Emission, and it is placed at 1.3 times the
            // entry's distance.
            lanroLia_PointOfInterest pois = poiObject.GetComponent<lanroLia_PointOfInterest>();
            lanroLia_EditFunction editFunction = pois.GetComponentInChildren<lanroLia_EditFunction>();

            if (editFunction != null)
            {
                Debug.Log("PointOfInterest: Hotspotindex ist nicht null und: " + hsi.hotSpotIndex);
                editFunction.hotspotIndex = hsi.hotSpotIndex;
            }

            if (hsi.iconName != null && hsi.iconName != string.Empty)
            {
                pois.customMaterial = scene.getIcon(hsi.iconName);

                if (hsi.color.a != 0)
                {
                    Renderer iconRenderer = pois.GetComponentInChildren<Renderer>();
                    hsi.color.a = iconRenderer.material.color.a;
                    iconRenderer.material.color = hsi.color;
                    hsi.color.a = iconRenderer.material.GetColor("_Emission").a;
                    iconRenderer.material.SetColor("_Emission", hsi.color);

                }
            }
            else if(hsi.color.a != 0)
            {
                Renderer iconRenderer = pois.GetComponentInChildren<Renderer>();
                hsi.color.a = iconRenderer.material.color.a;
                iconRenderer.material.color = hsi.color;
                hsi.color.a = iconRenderer.material.GetColor("_Emission").a;
                iconRenderer.material.SetColor("_Emission", hsi.color);
            }

            pois.hotSpotID = hsi.name;
            pois.startTime = hsi.startTime;
            pois.endTime = hsi.endTime;
            pois.temporaryHotspot = hsi.temporaryHotspot;

            // The edit component sits on a child, so GetComponentInChildren is used rather than
            // GetComponent.
            lanroLia_POIEdit eButton1 = pois.GetComponentInChildren<lanroLia_POIEdit>();
            eButton1.oScale = pois.transform.localScale;
            eButton1.scaleFactor = hsi.scale;

            pois.transform.localScale *= hsi.scale; //increase size.

            Vector3 position = Vector3.zero;
            pois.PoiDistance = hsi.distance * 1.3f;
            lanroLia_Tools.SphericalToCartesian(hsi.distance * 1.3f, hsi.pan, hsi.tilt, out position);
            pois.transform.position = position;

            // The factory reference is set before init, so init already has it.
            pois.hotSpotFactory = this;
            pois.init();
        }
        else
        {

            // Advanced POI: carries custom events, optional website fields and the headline texts,
            // and gets no colour tint.
            lanroLia_AdvancedPOI advancedPoi = poiObject.GetComponent<lanroLia_AdvancedPOI>();
            advancedPoi.GlobalSpotID = hsi.globalSpotID;

            lanroLia_EditFunction editFunction = advancedPoi.GetComponentInChildren<lanroLia_EditFunction>();

            if (editFunction != null)
            {
                editFunction.hotspotIndex = hsi.hotSpotIndex;
            }

            advancedPoi.hotSpotID = hsi.name;
            advancedPoi.startTime = hsi.startTime;
            advancedPoi.endTime = hsi.endTime;
            advancedPoi.temporaryHotspot = hsi.temporaryHotspot;


            advancedPoi.allCustomEvents = hsi.allCustomEvents;


            lanroLia_advPOIEdit eButtons = advancedPoi.GetComponentInChildren<lanroLia_advPOIEdit>();
            eButtons.oScale = advancedPoi.transform.localScale;
            // A non-empty subheadline enlarges the spot by 1.2; scale 2 with a subheadline gives a
            // factor of 2.4, without one 2. The same product is stored in the edit component and
            // applied to the transform.
            eButtons.scaleFactor = hsi.scale * (hsi.subheadline != null && hsi.subheadline.Length > 0? 1.2f : 1f);

            advancedPoi.transform.localScale *= hsi.scale * (hsi.subheadline != null && hsi.subheadline.Length > 0 ? 1.2f : 1f); //increase size.

            Vector3 position = Vector3.zero;
            advancedPoi.PoiDistance = hsi.distance * 1.3f;
            lanroLia_Tools.SphericalToCartesian(hsi.distance * 1.3f, hsi.pan, hsi.tilt, out position);
            advancedPoi.transform.position = position;

            advancedPoi.hotSpotFactory = this;
            advancedPoi.useWebSiteScrawler = hsi.useWebSiteScrawler;
            // The website fields are copied only when the flag is set; otherwise they keep the
            // prefab's values.
            if (advancedPoi.useWebSiteScrawler)
            {


                advancedPoi.websiteURL = hsi.websiteURL;
                advancedPoi.stringWebsiteBefore = hsi.stringWebsiteBefore;
                advancedPoi.stringWebsiteAfter = hsi.stringWebsiteAfter;
                advancedPoi.pasteInSubheadline = hsi.websitePasteInSubheadline;
                advancedPoi.refreshRate = hsi.refreshRate;
            }


            // The texts are set last, just before init and lateInit, which run in that order.
            advancedPoi.Headline = hsi.headline;
            advancedPoi.SubHeadline = hsi.subheadline;

            advancedPoi.init();
            advancedPoi.lateInit();
        }
    }

    /// <summary>
    /// Background music uses the sound prefab with its edit child destroyed. It sits at pan 0, tilt
    /// 0, radius 7 and is not added to CurrentHotspots.
    /// </summary>
    private void spawnBackgroundMusic(lanroLia_LocationInfo info)
    {
        GameObject soundObject = (GameObject)Instantiate(SoundHotSpotPrefab);
        Destroy(soundObject.GetComponentInChildren<lanroLia_EditFunction>().gameObject);
        Vector3 position = Vector3.zero;

        lanroLia_Sound s = soundObject.GetComponent<lanroLia_Sound>();
        s.volumeScale = info.volume;
        lanroLia_Tools.SphericalToCartesian(7f, 0f, 0f, out position);
        s.transform.position = position;

        s.path = info.backgroundMusic;
        // With the everywhere type and a 360 maxAngle, the music is not tied to a viewing
        // direction.
        s.maxAngle = 360f;
        s.type = lanroLia_Sound.audioType.everywhere;
        if (info.panoOnBackgroundEnd != null && info.panoOnBackgroundEnd.Length > 0)
        {
            // When a follow-up panorama is named, the sound is told to change panorama when the
            // music ends; looping is still set to true below.
            s.ChangePanoOnEnd(true, info.panoOnBackgroundEnd);
        }

        s.loop = true;
        s.LoadSound();
    }


    /// <summary>
    /// Entries typed "slideshow" must be lanroLia_HotSpotInfoSlideshow, which the cast below
    /// requires.
    /// </summary>
    private void SpawnSlideshowSpot(lanroLia_HotSpotInfo hsi)
    {
        GameObject hotspotObject = (GameObject)Instantiate(MediaHotSpotPrefab);

        lanroLia_btnSlideshow buttonss = hotspotObject.GetComponent<lanroLia_btnSlideshow>();


        lanroLia_EditFunction editFunction = buttonss.GetComponent<lanroLia_EditFunction>();
        if (editFunction != null)
        {
            editFunction.hotspotIndex = hsi.hotSpotIndex;
        }
        lanroLia_HotSpotInfoSlideshow hsiL = (lanroLia_HotSpotInfoSlideshow)hsi;

        buttonss.GlobalSpotID = hsi.globalSpotID;
        buttonss.allCustomEvents = hsiL.allCustomEvents;

        buttonss.slideshowFolder = hsiL.slideshowFolder;

        // panelDistance sets the slideshow panel's distance, separate from the button distance set
        // further down.
        buttonss.slideshowDistance = hsiL.panelDistance;

        buttonss.panelScale = hsiL.panelScale;

        buttonss.visibility = hsiL.visiblity;
        buttonss.description = hsiL.name;
        buttonss.autoStart = hsiL.autoStart;
        buttonss.closable = hsiL.closable;
        buttonss.showNextAndBackButton = hsiL.showNextAndBackButton;


        // Same icon-type mapping as the universal spot; unknown types fall back to alphaFade.
        if (hsi.iconType == lanroLia_HotSpotInfo.IconType.rotation) { hotspotObject.GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.rotate; }
        else if (hsi.iconType == lanroLia_HotSpotInfo.IconType.fade) { hotspotObject.GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.alphaFade; }
        else if (hsi.iconType == lanroLia_HotSpotInfo.IconType.solid) { hotspotObject.GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.solid; }
        else { hotspotObject.GetComponent<lanroLia_PanelButton>().buttonMode = lanroLia_PanelButton.buttonModes.alphaFade; }



        buttonss.startTime = hsi.startTime;
        buttonss.endTime = hsi.endTime;
        buttonss.temporaryHotspot = hsi.temporaryHotspot;



        Vector3 pos = Vector3.zero;


        // Unlike the other spots, the distance is used without the 1.3 factor: distance 10 places
        // the button at radius 10.
        buttonss.buttonDistance = hsi.distance;
        lanroLia_Tools.SphericalToCartesian(hsi.distance, hsi.pan, hsi.tilt, out pos);

        buttonss.transform.position = pos;
        buttonss.automaticSlideshow = hsiL.automaticSlideshow;
        buttonss.pictureTime = hsiL.pictureTime;
        buttonss.browserURLS = hsiL.browserURLS;
        buttonss.SlideSpots = hsiL.slideSpots;
        buttonss.hotSpotFactory = this;
        if (hsi.iconName != null && hsi.iconName != string.Empty)
        {
            buttonss.customMaterial = scene.getIcon(hsi.iconName);

            buttonss.GetComponentInChildren<lanroLia_CustomTextureLoader>().enabled = false;

            // RGB-only tint of the main and _Emission colours, as in the realtime location spot.
            if (hsi.color.a != 0)
            {
                Renderer iconRenderer = buttonss.GetComponentInChildren<Renderer>();
                hsi.color.a = iconRenderer.material.color.a;
                iconRenderer.material.color = hsi.color;
                hsi.color.a = iconRenderer.material.GetColor("_Emission").a;
                iconRenderer.material.SetColor("_Emission", hsi.color);
            }
        }
        else if (hsi.color.a != 0)
        {

            Renderer iconRenderer = buttonss.GetComponentInChildren<Renderer>();
            hsi.color.a = iconRenderer.material.color.a;
            iconRenderer.material.color = hsi.color;
            hsi.color.a = iconRenderer.material.GetColor("_Emission").a;
            iconRenderer.material.SetColor("_Emission", hsi.color);

            buttonss.GetComponentInChildren<lanroLia_CustomTextureLoader>().enabled = true;


        }
        else
        {
            // Without a custom icon, the texture loader stays enabled whether or not a tint was
            // applied.
            buttonss.GetComponentInChildren<lanroLia_CustomTextureLoader>().enabled = true;
        }

        // The scale is saved before multiplying, and this edit component is taken from the root
        // rather than a child.
        lanroLia_SlideshowEdit eButton2 = buttonss.GetComponent<lanroLia_SlideshowEdit>();
        eButton2.oScale = buttonss.transform.localScale;
        eButton2.scaleFactor = hsi.scale;

        buttonss.transform.localScale *= hsi.scale; //increase size.

        buttonss.loadLocButtonText = hsiL.loadLocButtonText;
        buttonss.loadLocID = hsiL.loadLocID;
        buttonss.showLoadLocButton = hsiL.showLoadLocButton;
        buttonss.autoOpenSlideshow = hsiL.autoOpenSlideshow;

        CurrentHotspots.Add(hotspotObject);
        // Init runs last, after the factory reference and load-location fields are set.
        buttonss.init();
    }

    /// <summary>
    /// For each listed root, saves the materials of the root, of its parent if any, and of every
    /// active object under that pivot. A shared parent is scanned again for each child spot;
    /// SaveMaterial just overwrites it.
    /// </summary>
    private void collectAllCurrentHotSpotMaterials()
    {
        GameObject pivot = null;
        foreach (GameObject go in CurrentHotspots)
        {
            if (go.transform.parent != null) { pivot = go.transform.parent.gameObject; }
            else { pivot = go; }

            if (go.GetComponent<Renderer>() != null)
            {
                SaveMaterial(go.GetComponent<Renderer>().material);
                
            }

            if (pivot.GetComponent<Renderer>() != null)
            {
                SaveMaterial(pivot.GetComponent<Renderer>().material);
            }

            Transform[] childs = pivot.GetComponentsInChildren<Transform>();
            foreach (Transform child in childs)
            {


                if (child.GetComponent<Renderer>() != null)
                {
                    SaveMaterial(child.GetComponent<Renderer>().material);
                }
            }
        }

    }

    /// <summary>
    /// Lets a spot register a material it assigns after collection, so the group fades include it.
    /// </summary>
    public void addCustomMaterialAfterWards(Material customMaterial)
    {
        SaveMaterial(customMaterial);
    }

    /// <summary>
    /// Disables colliders on the listed roots only; child colliders stay enabled. Fading on each
    /// PanelButton is turned off for the group fade.
    /// </summary>
    public void fadeOutAllHotspots()
    {
        foreach(GameObject hotspot in CurrentHotspots)
        {
            if (hotspot != null && hotspot.GetComponent<Collider>() != null)
            {
                hotspot.GetComponent<Collider>().enabled = false;
            }
        }
        enableButtonFading(false);
        if (LANROLIA_Editor.EditorMode)
        {
            // In editor mode, icon changer hotspots anywhere in the scene lose their colliders
            // too.
            lanroLia_IconChangerHotspot[] cHotspots = GameObject.FindObjectsOfType<lanroLia_IconChangerHotspot>();
            foreach(lanroLia_IconChangerHotspot ch in cHotspots)
            {
                ch.GetComponent<Collider>().enabled = false;
            }
        }

        // The argument is a rate, not a duration: t falls from 1 by deltaTime*2 each frame, so the
        // fade takes about half a second.
        StartCoroutine(FadeOut(2f));
    }

    private void enableButtonFading(bool enable)
    {
        foreach(GameObject hotspot in CurrentHotspots)
        {
            if (hotspot != null && hotspot.GetComponent<lanroLia_PanelButton>() != null)
            {
                hotspot.GetComponent<lanroLia_PanelButton>().allowFading = enable;
            }
        }
    }

    /// <summary>
    /// Mirror of fadeOutAllHotspots: it re-enables root colliders and PanelButton fading, then
    /// starts a half-second fade-in.
    /// </summary>
    public void fadeInAllHotspots()
    {
        foreach (GameObject hotspot in CurrentHotspots)
        {
            if(hotspot != null && hotspot.GetComponent<Collider>() != null)
            {
                hotspot.GetComponent<Collider>().enabled = true;
            }

        }
        enableButtonFading(true);
        if (LANROLIA_Editor.EditorMode)
        {
            lanroLia_IconChangerHotspot[] cHotspots = GameObject.FindObjectsOfType<lanroLia_IconChangerHotspot>();
            foreach (lanroLia_IconChangerHotspot ch in cHotspots)
            {
                ch.GetComponent<Collider>().enabled = true;
            }
        }
        StartCoroutine(FadeIn(2f));
    }


    /// <summary>
    /// Stops any pending auto-load on panel buttons before the alpha ramp starts.
    /// </summary>
    private IEnumerator FadeOut(float time)
    {
        float t = 1f;
        foreach (GameObject hotspot in CurrentHotspots)
        {
            lanroLia_PanelButton ppb = hotspot != null ? hotspot.GetComponent<lanroLia_PanelButton>() : null;
            if (ppb != null)
            {
                ppb.ForceQuitAutoLoad();
            }
        }


        while (t > 0f)
        {
            t -= Time.deltaTime * time;
            foreach (Material r in CurrentHotspotsMaterialsAndAlphaValues.Keys)
            {

                // Lerp clamps t to [0,1], so once t drops below zero each material's alpha is
                // exactly 0. Mid-fade, with a saved alpha of 0.8 and t of 0.5, the alpha is 0.4.
                float alpha = Mathf.Lerp(0f, CurrentHotspotsMaterialsAndAlphaValues[r], t);
                Color newCol = r.color;
                newCol.a = alpha;
                r.color = newCol;
            }
            yield return null;
        }
        yield break;
    }

    private IEnumerator FadeIn(float time)
    {
        // Starts from 0 rather than the current alpha, so a fade-in begun on visible spots first
        // drops them to near zero.
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * time;
            foreach (Material r in CurrentHotspotsMaterialsAndAlphaValues.Keys)
            {

                // When t passes 1, the clamped Lerp gives exactly the saved alpha.
                float alpha = Mathf.Lerp(0f, CurrentHotspotsMaterialsAndAlphaValues[r], t);
                Color newCol = r.color;
                newCol.a = alpha;
                r.color = newCol;
            }
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// Records the material's alpha at the time of the call. Saving mid-fade stores the faded
    /// value, and later fades ramp only up to that value.
    /// </summary>
    public void SaveMaterial(Material r)
    {
        // A material that is already stored just has its alpha replaced, so the same material can
        // be saved more than once without error.
        if (CurrentHotspotsMaterialsAndAlphaValues.ContainsKey(r))
        {
            CurrentHotspotsMaterialsAndAlphaValues[r] = r.color.a;
        }
        else
        {
            CurrentHotspotsMaterialsAndAlphaValues.Add(r, r.color.a);
        }
    }

    private void clearMaterials()
    {
        // Called only at the start of SpawnHotSpots, before the new spots are collected.
        CurrentHotspotsMaterialsAndAlphaValues.Clear();
    }


}
