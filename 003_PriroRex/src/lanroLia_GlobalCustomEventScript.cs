/*
 * Runs a small scripting layer for hotspots: each custom event holds an optional condition string
 * and a function-call string such as "setValue(score,score+1)", and the matching events run when a
 * hotspot reports an event type. The condition and most arguments pass through
 * getExpressionResult. That method first replaces "$%…%$" query calls with live values, then swaps
 * variable names for their values, then hands the text to an expression evaluator.
 * loadFunctionInformation turns the call text into an enum plus string parameters, and
 * ExecuteEvent dispatches on that enum to handlers that change variables, hotspots, the item bar,
 * scenes, slideshows, HTTP or MQTT. Variables live in a string dictionary that Awake seeds from
 * the saved store and that save-related handlers write back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BestHTTP;
using System.Text;
using System.Text.RegularExpressions;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;

/// <summary>
/// Scene-wide handler that evaluates and executes custom logic; Awake must run before any event
/// arrives, because it sets Instance, finds the collaborators and loads saved variables.
/// </summary>
public class lanroLia_GlobalCustomEventScript : MonoBehaviour
{
    /// <summary>
    /// Fade used by startExeAndCloseVRS so the view fades out before the external start and quit.
    /// </summary>
    private lanroLia_Fade fade;
    private lanroLia_SceneManager sceneManager;
    /// <summary>
    /// Camera manager queried for VR state in getStartRotation and for the currentVRDevice query.
    /// </summary>
    private lanroLia_CameraManager mpc;
    /// <summary>
    /// Found in Start rather than Awake, so globalEvent and getHotspotByID only work after Start
    /// has run.
    /// </summary>
    private lanroLia_HotspotFactory hsFactory;
    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake wins.
    /// </summary>
    public static lanroLia_GlobalCustomEventScript Instance { get; private set; }
    /// <summary>
    /// Names must match the text before "(" exactly, since Enum.Parse here is case-sensitive and
    /// throws on unknown names. Members up to mqtt_publish are actions run by ExecuteEvent;
    /// itemCollected through date are queries used only inside "$%…%$" blocks in expressions.
    /// </summary>
    public enum FunctionType { setValue, createVariable, openSlideshow, startEXE, startExeAndCloseVRS, enableExecution, setText, sendPostRequest, loadLocation, changeVisibility, isInteractive, executeSpot,
        enableItemBar,
        collectItem,
        resetLevelData,
        removeItem,
        pauseItemBarTime,
        quitApplication,
        enableGuidedTourArrow,
        changeIcon,
        showNotification,
        changeCustomItemIcon,
        saveValue,
        closeSlideshow,
        deleteValue,
        round,
        socialShare,
        mqtt_publish,
        itemCollected,
        allItemsCollected,
        numberOfItemsCollected,
        gameIsRunning,
        timeOfItemBar,
        currentPlattform,
        currentVRDevice,
        currentSystemTime,
        date
    };
    /// <summary>
    /// Parsed form of one call string; parameters stay raw text, and each handler decides whether
    /// to evaluate them.
    /// </summary>
    public class FunctionStruct
    {
        public FunctionType functionType;
        public string[] parameters;
    }

    /// <summary>
    /// Text of the latest evaluation, shown only in the F8 debug overlay.
    /// </summary>
    private string lastExpressionResult;

    /// <summary>
    /// Panel that fades the slideshow in and out; set from outside, since Awake does not look it
    /// up.
    /// </summary>
    public lanroLia_PanelControl panelControlOfSlideshow;

    //Allvariables for custom logic
    private Dictionary<string, string> allVariables = new Dictionary<string, string>();
    private lanroLia_PanelControlSlideshowCustomizer panelCrtlSlideCustom;

    private bool showDebugUI = false;
    /// <summary>
    /// Debug overlay text that ExecuteEvent overwrites with the latest function and condition.
    /// </summary>
    private string lastFunction = "No variables loaded...";

    /// <summary>
    /// Holds the pending call across the fade-out, because the fade callback takes no arguments.
    /// </summary>
    private FunctionStruct currentStartExeFunctionStruct;

    /// <summary>
    /// Copies every persisted variable into the runtime store; the source is a dictionary and
    /// allVariables starts empty, so Add meets no duplicates on this single call from Awake.
    /// </summary>
    private void loadSavedVariables()
    {
        foreach(KeyValuePair<string,string> keyPair in lanroLia_SaveData.clVariables)
        {
            allVariables.Add(keyPair.Key, keyPair.Value) ;
        }
    }

    // Use this for initialization
    void Start()
    {

        // Hotspot factory that supplies the list searched by getHotspotByID and globalEvent.
        hsFactory = FindObjectOfType<lanroLia_HotspotFactory>();


    }

    /// <summary>
    /// Entry point for hotspot notifications; runs every custom event on the sender whose type
    /// equals eventType, in list order, so several events can fire for one notification.
    /// </summary>
    public void OnBtnEventReceived(lanroLia_Observable sender, lanroLia_CustomEvent.EventType eventType)
    {

        // The sender is cast directly, so only senders of the custom-event type get their events
        // run.
        lanroLia_ObservableCustomEvent observe = (lanroLia_ObservableCustomEvent)sender;
        if (observe != null)
        {
            List<lanroLia_CustomEvent> allCustomScripts = observe.getAllCustomEvents();
            foreach (lanroLia_CustomEvent currentEvent in allCustomScripts)
            {
                if (currentEvent.currentEventType == eventType)
                {
                    ExecuteEvent(currentEvent, observe);
                }
            }
        }
        else
        {
            Debug.Log("Custom Event but no defined type found: " + sender.GetType());
        }
    }

    /// <summary>
    /// Draws the F8 debug overlay: the last function, the last expression result, then one line per
    /// variable, each 13 pixels below the last.
    /// </summary>
    void OnGUI()
    {
        if (showDebugUI)
        {
            // Create GuiStyle
            GUIStyle style = new GUIStyle();
            style.normal.textColor = Color.red;
            float value = 0;
            GUI.Label(new Rect(new Vector2(20, value), new Vector2(1000, 80)), lastFunction, style);
            value += 13;
            GUI.Label(new Rect(new Vector2(20, value), new Vector2(1000, 80)), lastExpressionResult, style);
            value += 13;

            foreach (KeyValuePair<string, string> dictEntry in allVariables)
            {
                string text = dictEntry.Key + " : " + dictEntry.Value;
                GUI.Label(new Rect(new Vector2(20, value), new Vector2(1000, 80)), text, style);
                value += 13;
            }
        }
    }

    private void Update()
    {
        // F8 toggles the overlay that OnGUI draws.
        if (Input.GetKeyDown(KeyCode.F8))
        {
            showDebugUI = !showDebugUI;
        }
    }

    /// <summary>
    /// Checks the event's condition and, if it passes, parses the function string and dispatches on
    /// its type. Query-only types such as itemCollected match no branch here and do nothing.
    /// </summary>
    private void ExecuteEvent(lanroLia_CustomEvent currentEvent, lanroLia_ObservableCustomEvent sender)
    {

        bool execute = true;

        lastFunction = "Last Func: " + currentEvent.functionString + " ; condition: " + currentEvent.conditionString;

        string conditionString = currentEvent.conditionString;
        // An empty condition always runs the function; otherwise only a result that bool.TryParse
        // reads as true runs it, and any non-boolean result leaves execute false.
        if (conditionString != string.Empty)
        {
            //check if condition is met
            execute = false;
            bool.TryParse(getExpressionResult(conditionString), out execute);
        }

        if (execute)
        {
            FunctionStruct functionInfo = loadFunctionInformation(currentEvent.functionString);

            //SET VALUE
            if (functionInfo.functionType == FunctionType.setValue)
            {
                setValue(functionInfo);
            }

            //SLIDESHOW
            else if (functionInfo.functionType == FunctionType.openSlideshow)
            {

                // Parameter 0 is the slideshow id; when the customizer is already in use, only
                // parameter 1, a picture, is loaded into the open slideshow.
                string idString = functionInfo.parameters[0];
                if (panelCrtlSlideCustom.isUsed)
                {
                    panelCrtlSlideCustom.loadSpecificPicture(functionInfo.parameters[1]);
                }
                else
                {
                    panelCrtlSlideCustom.loadSlideshow(idString, 20, false, 0, null, null, false, 3.75f, null, false, false, string.Empty, string.Empty, true, null, true);
                    panelControlOfSlideshow.fadeIn();
                }
            }

            //Start External Exe
            else if (functionInfo.functionType == FunctionType.startEXE)
            {
                startExe(functionInfo);
            }

            else if (functionInfo.functionType == FunctionType.enableExecution)
            {
                // The argument is evaluated and then read with bool.Parse, so a result other than
                // a boolean string throws.
                sender.enableExecution(bool.Parse(getExpressionResult(functionInfo.parameters[0])));
            }

            //SET TEXT
            else if (functionInfo.functionType == FunctionType.setText)
            {
                // The first argument is evaluated; the optional second one passes through as raw
                // text.
                if (functionInfo.parameters.Length > 1)
                {
                    sender.setText(getExpressionResult(functionInfo.parameters[0]), functionInfo.parameters[1]);
                }
                else
                {
                    sender.setText(getExpressionResult(functionInfo.parameters[0]), string.Empty);
                }
            }
            //SEND POST REQUEST
            else if (functionInfo.functionType == FunctionType.sendPostRequest)
            {
                // Runs as a coroutine, so the request finishes after ExecuteEvent has returned.
                StartCoroutine(sendPostRequest(functionInfo));
            }
            //CREATE VALUE
            else if (functionInfo.functionType == FunctionType.createVariable)
            {
                createValue(functionInfo);
            }

            //LOAD LEVEL
            else if (functionInfo.functionType == FunctionType.loadLocation)
            {
                loadLocation(functionInfo);
            }

            //CHANGE VISIBILITY
            else if (functionInfo.functionType == FunctionType.changeVisibility)
            {
                changeVisibility(functionInfo, sender);
            }

            //IS INTERACTIVE
            else if (functionInfo.functionType == FunctionType.isInteractive)
            {
                isInteractive(functionInfo, sender);
            }

            //EXECUTE SPOT
            else if (functionInfo.functionType == FunctionType.executeSpot)
            {
                executeSpot(functionInfo, sender);
            }

            //ENABLE ITEM BAR
            else if (functionInfo.functionType == FunctionType.enableItemBar)
            {
                enableItemBar(functionInfo);
            }

            //COLLECT ITEM
            else if (functionInfo.functionType == FunctionType.collectItem)
            {
                collectItem(functionInfo);
            }

            //APPLICATION QUIT
            else if (functionInfo.functionType == FunctionType.quitApplication)
            {
                quitApplication();
            }

            else if (functionInfo.functionType == FunctionType.enableGuidedTourArrow)
            {
                enableGuidedTourArrow(functionInfo);
            }
            else if (functionInfo.functionType == FunctionType.changeIcon)
            {
                changeIcon(functionInfo, sender);
            }

            else if (functionInfo.functionType == FunctionType.showNotification)
            {
                showNotification(functionInfo);
            }

            else if (functionInfo.functionType == FunctionType.changeCustomItemIcon)
            {
                changeCustomItemIcon(functionInfo);
            }

            else if (functionInfo.functionType == FunctionType.saveValue)
            {
                saveValue(functionInfo);
            }

            else if (functionInfo.functionType == FunctionType.closeSlideshow)
            {
                closeSlideshow();
            }

            else if (functionInfo.functionType == FunctionType.deleteValue)
            {
                deleteValue(functionInfo);
            }

            else if (functionInfo.functionType == FunctionType.resetLevelData)
            {
                resetLevelData(functionInfo);
            }
            else if (functionInfo.functionType == FunctionType.removeItem)
            {
                removeItem(functionInfo);
            }

            else if (functionInfo.functionType == FunctionType.pauseItemBarTime)
            {
                pauseItemBarTime(functionInfo);
            }

            else if (functionInfo.functionType == FunctionType.round)
            {
                roundToDP(functionInfo);
            }
            else if (functionInfo.functionType == FunctionType.socialShare)
            {
                // Each of the one to three arguments is evaluated, and missing ones become empty
                // strings; any other count only logs an error.
                if (functionInfo.parameters.Length == 1)
                {
                    lanroLia_ShareFunction.Share(getExpressionResult(functionInfo.parameters[0]), string.Empty, string.Empty);
                }
                else if (functionInfo.parameters.Length == 2)
                {
                    lanroLia_ShareFunction.Share(getExpressionResult(functionInfo.parameters[0]), getExpressionResult(functionInfo.parameters[1]), string.Empty);

                }
                else if (functionInfo.parameters.Length == 3)
                {
                    lanroLia_ShareFunction.Share(getExpressionResult(functionInfo.parameters[0]), getExpressionResult(functionInfo.parameters[1]), getExpressionResult(functionInfo.parameters[2]));
                }
                else
                {
                    Debug.LogError("Unsupported amount of parameters for CustomLogic Function: socialShare!");
                }
            }

            else if (functionInfo.functionType == FunctionType.startExeAndCloseVRS)
            {
                startExeAndCloseVRS(functionInfo);
            }

            else if (functionInfo.functionType == FunctionType.mqtt_publish)
            {
                // Parameters are host, port, client-id prefix, topic and message; all except the
                // prefix are evaluated.
                if (functionInfo.parameters.Length < 5)
                {
                    Debug.LogError("MQTT Command expects 5 Parameters but only got: " + functionInfo.parameters.Length + " - " + functionInfo.ToString());
                }
                else
                {
                    // Appending the current tick count gives each publish its own client id, so
                    // repeated calls do not reuse one.
                    string clientID = functionInfo.parameters[2] + DateTime.Now.Ticks;
                    Debug.Log("MQTT Connecting to: " + getExpressionResult(functionInfo.parameters[0]) + ":" + int.Parse(getExpressionResult(functionInfo.parameters[1])) + " with ID: " + clientID);
                    MqttClient mqttClient = new MqttClient(getExpressionResult(functionInfo.parameters[0]), int.Parse(getExpressionResult(functionInfo.parameters[1])), false, null);
                    mqttClient.Connect(clientID);

                    Debug.Log("MQTT Publishing Message! Topic: " + getExpressionResult(functionInfo.parameters[3]) + " Message:" + getExpressionResult(functionInfo.parameters[4]));
                    // Publishes the UTF-8 message with QoS 2 (exactly once), and the final true
                    // sets the retain flag.
                    mqttClient.Publish(getExpressionResult(functionInfo.parameters[3]), System.Text.Encoding.UTF8.GetBytes(getExpressionResult(functionInfo.parameters[4])), MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE, true);


                    // Disconnects the client once the library reports the message as published.
                    mqttClient.MqttMsgPublished += (object publisher, MqttMsgPublishedEventArgs e) =>
                    {
                        ((MqttClient)publisher).Disconnect();
                    };

                }

            }
        }
    }

    /// <summary>
    /// Fades out first; the exe start and quit happen in the fade callback.
    /// </summary>
    private void startExeAndCloseVRS(FunctionStruct functionInfo)
    {
        currentStartExeFunctionStruct = functionInfo;
        fade.FadeOut(afterFadeOutStartExe, 1, false);
    }

    private void afterFadeOutStartExe()
    {
        startExe(currentStartExeFunctionStruct);
        // Quits five seconds after the start; Invoke finds the method by its name string, so
        // renaming invokeQuit breaks this.
        Invoke("invokeQuit", 5);
    }

    private void invokeQuit()
    {
        Debug.Log("Application quit and Start another one");
        Application.Quit();
    }

    /// <summary>
    /// Parameter 0 is a variable name, used raw and not evaluated, and parameter 1 is the number of
    /// decimals. A missing variable is treated as 0 and then created. Math.Round's default rounds
    /// halves to even, so "2.5" with 0 decimals becomes "2"; decimals outside 0–15 throw.
    /// </summary>
    private void roundToDP(FunctionStruct functionInfo)
    {
        string value = functionInfo.parameters[0];
        int dp = int.Parse(functionInfo.parameters[1]);

        double val = 0;
        if (allVariables.ContainsKey(value))
        {
            // Parsed with the current culture, so the stored text must use that culture's decimal
            // separator.
            val = double.Parse(allVariables[value]);
        }

        val = Math.Round(val, dp);
        allVariables[value] = val.ToString() ;

        if (lanroLia_XML.clSettings.saveAllValues)
        {
            saveVariable(value);
        }
    }

    private void pauseItemBarTime(FunctionStruct functionInfo)
    {
        // Read directly with bool.Parse, not evaluated, so the argument must be literal "true" or
        // "false" in any letter case.
        bool pause = bool.Parse(functionInfo.parameters[0]);
        if (pause)
        {
            lanroLia_ItemBar.Instance.pauseTime();
        }
        else
        {
            lanroLia_ItemBar.Instance.playTime();
        }
    }

    /// <summary>
    /// Parameter 0 is the item index; the optional parameter 1 is passed raw to the item bar.
    /// </summary>
    private void removeItem(FunctionStruct functionInfo)
    {
        if (functionInfo.parameters.Length > 1)
        {
            lanroLia_ItemBar.Instance.removeItem(int.Parse(functionInfo.parameters[0]), functionInfo.parameters[1]);
        }
        else
        {
            lanroLia_ItemBar.Instance.removeItem(int.Parse(functionInfo.parameters[0]));
        }
    }

    private void resetLevelData(FunctionStruct functionInfo)
    {
        lanroLia_ItemBar.Instance.resetLevelData(functionInfo.parameters[0]);
    }

    /// <summary>
    /// With no parameters, every runtime and saved variable is wiped. With names, only names
    /// present in the saved store are removed, from both stores, and the file is saved after each
    /// removal.
    /// </summary>
    private void deleteValue(FunctionStruct functionInfo)
    {

        if (functionInfo.parameters.Length > 0)
        {
            for (int i = 0; i < functionInfo.parameters.Length; i++)
            {
                if (lanroLia_SaveData.clVariables.ContainsKey(functionInfo.parameters[i]))
                {
                    allVariables.Remove(functionInfo.parameters[i]);
                    lanroLia_SaveData.clVariables.Remove(functionInfo.parameters[i]);
                    lanroLia_SaveData.Save();
                }
            }
        }
        else
        {
            allVariables.Clear();
            lanroLia_SaveData.clVariables.Clear();
            lanroLia_SaveData.Save();
        }
    }

    private void closeSlideshow()
    {
        // Marks the slideshow closable before the fade-out, so the close is accepted.
        panelCrtlSlideCustom.closable = true;
        panelControlOfSlideshow.fadeOut();
    }

    private void saveValue(FunctionStruct functionInfo)
    {
        string variableName = functionInfo.parameters[0];
        saveVariable(variableName);
    }

    /// <summary>
    /// Writes the current runtime value into the save store and persists it; variableName must
    /// already exist in allVariables, or the lookup throws.
    /// </summary>
    private void saveVariable(string variableName)
    {
        if (lanroLia_SaveData.clVariables.ContainsKey(variableName))
        {
            lanroLia_SaveData.clVariables[variableName] = allVariables[variableName];
        }
        else
        {
            lanroLia_SaveData.clVariables.Add(variableName, allVariables[variableName]);

        }

        lanroLia_SaveData.Save();
    }

    /// <summary>
    /// Parameters are the item index and an icon, plus an optional third value; at least two are
    /// required.
    /// </summary>
    private void changeCustomItemIcon(FunctionStruct functionInfo)
    {
        if (functionInfo.parameters.Length > 2)
        {
            lanroLia_ItemBar.Instance.changeCustomIcon(int.Parse(functionInfo.parameters[0]), functionInfo.parameters[1], functionInfo.parameters[2]);
        }
        else
        {
            lanroLia_ItemBar.Instance.changeCustomIcon(int.Parse(functionInfo.parameters[0]), functionInfo.parameters[1]);
        }
    }

    private void showNotification(FunctionStruct functionInfo)
    {
        // The notification text is evaluated, so variables and queries can appear in it.
        lanroLia_Notification.Info(getExpressionResult(functionInfo.parameters[0]));
    }

    /// <summary>
    /// Parameter 0 goes to changeIcon as is; an optional parameter 1 targets a hotspot by id
    /// instead of the sender.
    /// </summary>
    private void changeIcon(FunctionStruct functionInfo, lanroLia_ObservableCustomEvent sender)
    {
        string visibility = functionInfo.parameters[0];

        if (functionInfo.parameters.Length > 1)
        {
            float id = int.Parse(functionInfo.parameters[1]);
            GameObject spot = getHotspotByID(id);
            spot.GetComponent<lanroLia_ObservableCustomEvent>().changeIcon(visibility);
        }
        else
        {
            sender.changeIcon(visibility);
        }
    }

    private void enableGuidedTourArrow(FunctionStruct functionInfo)
    {
        // The first argument is evaluated, so it may be a condition; the result is also stored in
        // the global flag lanroLia_XML.showGuidedTourArrow.
        bool show = bool.Parse(getExpressionResult(functionInfo.parameters[0]));

        lanroLia_XML.showGuidedTourArrow = show;
        if (show)
        {
            // Spawns the local arrow only if it is not already enabled, so calling this again
            // reuses the existing one.
            if (!lanroLia_NetToolReddot.Instance.IsEnabled)
            {
                lanroLia_NetToolReddot.Instance.localReddotSpawn();
            }
            // With no target id, the custom target is cleared and the arrow is refreshed for the
            // current location.
            if (functionInfo.parameters.Length <= 1)
            {
                lanroLia_NetToolReddot.Instance.GetMyLocalReddot().customSpot = null;
                lanroLia_NetToolReddot.Instance.GetMyLocalReddot().OnLocationChanged();
            }
            else
            {
                int hotspotID = int.Parse(functionInfo.parameters[1]);
                GameObject hs = getHotspotByID(hotspotID);
                if (hs == null)
                {
                    lanroLia_Notification.Warning("Tour Hotspot not found. Make sure you define the target Hotspot before you execute the function enableGuidedTourArrow.");
                }
                else
                {
                    Debug.Log("Enable Guided Tour: ");
                    lanroLia_NetToolReddot.Instance.GetMyLocalReddot().customSpot = hs.transform;
                }
            }

            // Set whenever the arrow is shown, whether or not a target was found.
            lanroLia_NetToolReddot.Instance.customSpawnedTrigger = true;
        }
        else
        {
            // Hiding destroys the local arrow outright; showing it again spawns a new one.
            lanroLia_NetToolReddot.Instance.destroyLocal();
        }
        Debug.Log("Enable guided Tour: " + lanroLia_XML.showGuidedTourArrow);
    }

    private void quitApplication()
    {
        Debug.Log("CL quit application");
        Application.Quit();
    }

    /// <summary>
    /// Parameter 0 is the item index; the optional parameter 1 is passed raw to the item bar.
    /// </summary>
    private void collectItem(FunctionStruct functionInfo)
    {
        if (functionInfo.parameters.Length > 1)
        {
            lanroLia_ItemBar.Instance.collectItem(int.Parse(functionInfo.parameters[0]), functionInfo.parameters[1]);
        }
        else
        {
            lanroLia_ItemBar.Instance.collectItem(int.Parse(functionInfo.parameters[0]));
        }
    }

    private void enableItemBar(FunctionStruct functionInfo)
    {

        // Enabling needs parameter 1, passed raw to Init; disabling uses only parameter 0.
        bool enable = bool.Parse(getExpressionResult(functionInfo.parameters[0]));

        if (enable)
        {
            lanroLia_ItemBar.Instance.Init(functionInfo.parameters[1]);
        }
        else
        {
            lanroLia_ItemBar.Instance.disable();
        }
    }

    /// <summary>
    /// Triggers a hotspot's own execution: the hotspot with the id in parameter 0, or the sender
    /// when no parameters are given.
    /// </summary>
    private void executeSpot(FunctionStruct functionInfo, lanroLia_ObservableCustomEvent sender)
    {

        if (functionInfo.parameters.Length > 0)
        {
            //get the hotspot with the given id
            float hotspotId = int.Parse(functionInfo.parameters[0]);

            GameObject hs = getHotspotByID(hotspotId);
            lanroLia_ObservableCustomEvent spotEvent = (lanroLia_ObservableCustomEvent)hs.GetComponent<lanroLia_ObservableCustomEvent>();
            spotEvent.executeSpot();
            return;
        }
        else
        {
            sender.executeSpot();
            return;
        }
    }

    /// <summary>
    /// Broadcasts an event type to every hotspot, using the first observable found in each
    /// hotspot's children, as if that hotspot had raised it.
    /// </summary>
    public void globalEvent(lanroLia_CustomEvent.EventType type)
    {
        foreach (GameObject spot in hsFactory.getAllHotspots())
        {
            lanroLia_Observable observe = spot.GetComponentInChildren<lanroLia_Observable>();
            OnBtnEventReceived(observe, type);
        }

    }

    /// <summary>
    /// The flag is evaluated and then bool.Parse'd; an optional second parameter names a target
    /// hotspot id, otherwise the sender is changed.
    /// </summary>
    private void isInteractive(FunctionStruct functionInfo, lanroLia_ObservableCustomEvent sender)
    {
        //Get parameters
        bool isInteractive = bool.Parse(getExpressionResult(functionInfo.parameters[0]));
        if (functionInfo.parameters.Length > 1)
        {
            //get the hotspot with the given id
            float hotspotId = int.Parse(functionInfo.parameters[1]);
            GameObject hs = getHotspotByID(hotspotId);
            lanroLia_ObservableCustomEvent spotEvent = (lanroLia_ObservableCustomEvent)hs.GetComponent<lanroLia_ObservableCustomEvent>();
            spotEvent.isInteractive(isInteractive);
        }
        else
        {
            sender.isInteractive(isInteractive);
        }
    }

    /// <summary>
    /// Parameter 0 is a visibility name converted by lanroLia_XML; an optional parameter 1 selects
    /// a hotspot by id, otherwise the sender is changed.
    /// </summary>
    private void changeVisibility(FunctionStruct functionInfo, lanroLia_ObservableCustomEvent sender)
    {
        string visibility = functionInfo.parameters[0];

        if (functionInfo.parameters.Length > 1)
        {
            //get the hotspot with the given id
            float hotspotId = int.Parse(functionInfo.parameters[1]);
            Debug.Log("change visibility: " + hotspotId);
            GameObject hs = getHotspotByID(hotspotId);
            lanroLia_ObservableCustomEvent spotEvent = (lanroLia_ObservableCustomEvent)hs.GetComponent<lanroLia_ObservableCustomEvent>();
            spotEvent.changeVisibility(lanroLia_XML.convertVisibilityStringToEnum(visibility));
        }
        else
        {
            sender.changeVisibility(lanroLia_XML.convertVisibilityStringToEnum(visibility));
        }
    }

    //Gets Hotspot with specific ID
    private GameObject getHotspotByID(float spotID)
    {
        // Linear search in factory order; the first hotspot whose iSpot child has a matching
        // GlobalSpotID wins, and hotspots without an iSpot child are skipped.
        foreach (GameObject spot in hsFactory.getAllHotspots())
        {
            lanroLia_iSpot iSpot = spot.GetComponentInChildren<lanroLia_iSpot>();
            if (iSpot != null && iSpot.GlobalSpotID == spotID)
            {
                return spot;
            }
        }
        Debug.Log("Found not spot: " + spotID);
        // Callers get null when no hotspot matches.
        return null;
    }

    /// <summary>
    /// Parameter 0 is the evaluated location. Three parameters also set the start view: pan in
    /// parameter 1 is parsed raw and tilt in parameter 2 is evaluated. With exactly two parameters,
    /// reading the tilt throws.
    /// </summary>
    private void loadLocation(FunctionStruct functionInfo)
    {
        if (functionInfo.parameters.Length > 1)
        {
            float startPan = float.Parse(functionInfo.parameters[1]);
            float startTilt = float.Parse(getExpressionResult(functionInfo.parameters[2]));
            sceneManager.LoadNewLocation(getExpressionResult(functionInfo.parameters[0]), false, true, false, getStartRotation(startTilt, startPan), Vector3.zero);
        }
        else
        {
            sceneManager.LoadNewLocation(getExpressionResult(functionInfo.parameters[0]), false, false, false, Quaternion.identity, Vector3.zero);
        }
    }

    /// <summary>
    /// Represents a rotation with tilt and pan.
    /// </summary>
    /// <param name="goalTilt">Tilt, or vertical angle.</param>
    /// <param name="goalPan">Pan, or horizontal angle.</param>
    /// <returns></returns>
    private Quaternion getStartRotation(float goalTilt, float goalPan)
    {
        // Adds 90 to the pan and negates the tilt to map them onto Unity's Euler axes. For
        // example, tilt 10 and pan 0 give Euler(-10, 90, 0).
        goalPan += 90;
        goalTilt *= -1;

        // Assigning to a Vector2 drops z, and Quaternion.Euler widens it back with z = 0.
        Vector2 rot = new Vector3(goalTilt, goalPan, 0.0f);

        if (mpc.isVRModeActiv())
        {
            // In VR the pitch is zeroed and only the yaw is applied, so tilt 10 and pan 0 give
            // Euler(0, 90, 0).
            rot.x = 0;
        }
        else
        {
            //Nothing to do here. VR & Flat 360Degr
        }

        return Quaternion.Euler(rot);
    }


    /// <summary>
    /// Adds a variable only if the name is new; for an existing name the value is evaluated but
    /// discarded, so createVariable(x,5) on x = "3" leaves "3". Persists right away when
    /// saveAllValues is on.
    /// </summary>
    private void createValue(FunctionStruct functionInfo)
    {
        Debug.Log("Create Value: " + functionInfo.parameters[0] + " : " + functionInfo.parameters[1]);
        //convert datatype to variable type
        string calculatedString = getExpressionResult( functionInfo.parameters[1]);

        if (allVariables.ContainsKey(functionInfo.parameters[0]))
        {
            //Set value is used instead!
        }
        else
        {
            allVariables.Add(functionInfo.parameters[0], calculatedString);
            if (lanroLia_XML.clSettings.saveAllValues)
            {
                saveVariable(functionInfo.parameters[0]);
            }
        }
    }


    /// <summary>
    /// Parameter 0 is a URL or the exact name of a variable holding one. The remaining parameters
    /// form field-name/value pairs, with names raw and values evaluated.
    /// </summary>
    private IEnumerator sendPostRequest(FunctionStruct functionInfo)
    {
        string phpPath = functionInfo.parameters[0];

        //Load variables into the string

        if (allVariables.ContainsKey(phpPath))
        {
            // Only an exact variable name is replaced here; a URL that merely contains a variable
            // name is not substituted.
            phpPath = allVariables[phpPath];
        }

        //Create request
        var request = HTTPHelper.GetDefaultHttpRequest(phpPath, HTTPMethods.Post, null);

        //Add possible post properties
        for (int i = 1; i + 1 < functionInfo.parameters.Length; i += 2)
        {
            Debug.Log("Add: " + functionInfo.parameters[i] + " value: " + getExpressionResult(functionInfo.parameters[i + 1]));
            request.AddField(functionInfo.parameters[i], getExpressionResult(functionInfo.parameters[i + 1]));
        }

        request.Send();
        // Waits for the request to complete before the response is read below.
        yield return StartCoroutine(request);

        if (HTTPHelper.HasError(request))
        {
            HTTPHelper.LogHttpRequestError(request, false);
        }
        else
        {
            Debug.Log("Send Post request: " + request.Response.DataAsText);
        }

    }

    private void startExe(FunctionStruct functionInfo)
    {
        // Starting external programs only shows this notice, which also applies to
        // startExeAndCloseVRS before its quit.
        lanroLia_Notification.Info("Calling external programs is disabled in this release.");
    }

    /// <summary>
    /// Evaluates an expression string in three stages. First, each "$%call%$" is replaced by the
    /// value of that query. Second, every variable name is swapped for its value. Third,
    /// ExpressionEval gets the result. If the evaluator throws, the substituted text itself is
    /// returned. For example, with score = "5", "score &gt; 3" becomes "5 &gt; 3" before
    /// evaluation.
    /// </summary>
    private string getExpressionResult(string conditionString)
    {

        Debug.Log("Get Condition string: " + conditionString);

        //check if string needs special evaluation
        if (conditionString.Contains("$%"))
        {
            #region Special Functions
            // The marker text is collected before the markers are stripped; each collected call
            // text is then found again in the stripped string and replaced by its value.
            List<string> functionsToExe = ExtractFromString(conditionString, "$%", "%$");
            conditionString = conditionString.Replace("$%", string.Empty);
            conditionString = conditionString.Replace("%$", string.Empty);
            foreach (string substring in functionsToExe)
            {
                if (substring != string.Empty)
                {
                    FunctionStruct loadFunctionInfo = loadFunctionInformation(substring);
                    // A query call not handled in this chain, for example an action name, stays in
                    // the string as plain text.
                    if (loadFunctionInfo.functionType == FunctionType.itemCollected)
                    {
                        bool itemCollectedResult = false;

                        // Yields "True" only when the item at index parameter 0 has status found,
                        // otherwise "False".
                        if (lanroLia_ItemBar.Instance.getStatusOfItem(int.Parse(loadFunctionInfo.parameters[0])) == lanroLia_ItemBar.ItemStatus.found)
                        {
                            itemCollectedResult = true;
                        }
                        else
                        {
                            itemCollectedResult = false;
                        }

                        conditionString = conditionString.Replace(substring, itemCollectedResult.ToString());
                    }
                    else if (loadFunctionInfo.functionType == FunctionType.allItemsCollected)
                    {
                        conditionString = conditionString.Replace(substring, lanroLia_ItemBar.Instance.AllItemsCollected().ToString());
                    }
                    else if (loadFunctionInfo.functionType == FunctionType.numberOfItemsCollected)
                    {
                        conditionString = conditionString.Replace(substring, lanroLia_ItemBar.Instance.numberOfItemsFound(loadFunctionInfo.parameters[0]).ToString());
                    }
                    else if (loadFunctionInfo.functionType == FunctionType.gameIsRunning)
                    {
                        conditionString = conditionString.Replace(substring, lanroLia_ItemBar.Instance.isCurrentLevelRunning().ToString());
                    }
                    else if (loadFunctionInfo.functionType == FunctionType.timeOfItemBar)
                    {
                        conditionString = conditionString.Replace(substring, lanroLia_ItemBar.Instance.getTimeOfItemBar(loadFunctionInfo.parameters[0]).ToString());
                    }
                    else if (loadFunctionInfo.functionType == FunctionType.currentPlattform)
                    {
                        // Maps the runtime platform onto codes: names containing Windows give "0",
                        // Android gives "1", IPhonePlayer gives "2", and anything else gives "-1".
                        string plattform = Application.platform.ToString();
                        if (plattform.Contains("Windows"))
                            plattform = "0";
                        else if (plattform.Contains("Android"))
                            plattform = "1";
                        else if (plattform.Contains("IPhonePlayer"))
                            plattform = "2";
                        else
                            plattform = "-1";
                        conditionString = conditionString.Replace(substring, plattform);
                    }
                    else if (loadFunctionInfo.functionType == FunctionType.currentVRDevice)
                    {
                        // "0" when VR is off, "2" in SteamVR mode, and "1" for any other VR mode.
                        string vrValue = mpc.mode != lanroLia_CameraManager.screenModes.SteamVR ? "1" : "2";
                        if (!mpc.isVRModeActiv())
                        {
                            vrValue = "0";
                        }
                        conditionString = conditionString.Replace(substring, vrValue);
                    }
                    else if (loadFunctionInfo.functionType == FunctionType.currentSystemTime)
                    {
                        // Seconds on the DateTime tick scale, the same scale the date query uses,
                        // so the two can be compared in one expression.
                        conditionString = conditionString.Replace(substring, TimeSpan.FromTicks(DateTime.Now.Ticks).TotalSeconds.ToString());
                    }
                    else if (loadFunctionInfo.functionType == FunctionType.date)
                    {

                        DateTime date = DateTime.MaxValue;
                        // Three parameters give year, month and day at midnight; more than three
                        // read hour and minute from parameters 3 and 4.
                        if (loadFunctionInfo.parameters.Length > 3)
                        {
                            date = new DateTime(int.Parse(loadFunctionInfo.parameters[0]), int.Parse(loadFunctionInfo.parameters[1]), int.Parse(loadFunctionInfo.parameters[2]), int.Parse(loadFunctionInfo.parameters[3]), int.Parse(loadFunctionInfo.parameters[4]), 0);
                        }
                        else
                        {
                            date = new DateTime(int.Parse(loadFunctionInfo.parameters[0]), int.Parse(loadFunctionInfo.parameters[1]), int.Parse(loadFunctionInfo.parameters[2]), 0, 0, 0);
                        }

                        if (date != DateTime.MaxValue)
                        {
                            conditionString = conditionString.Replace(substring, TimeSpan.FromTicks(date.Ticks).TotalSeconds.ToString());
                        }
                        else
                        {
                            Debug.LogError("Custom Logic: INVALID DATE STRING: " + substring);
                        }
                    }
                }

            }
            #endregion Special Functions
        }


        //Load variables into the string
        foreach (KeyValuePair<string, string> dictEntry in allVariables)
        {
            if (conditionString.Contains(dictEntry.Key))
            {
                conditionString = conditionString.Replace(dictEntry.Key, dictEntry.Value);
            }
        }


        ExpressionEvaluation.ExpressionEval exp = new ExpressionEvaluation.ExpressionEval(conditionString);

        string result = conditionString;

        // Any exception from Evaluate is swallowed, so non-numeric text such as a URL or message
        // comes back as the substituted string.
        try
        {
            result = (exp.Evaluate()).ToString();
        }catch
        {

        }

        Debug.Log("Condition string: " + conditionString + " result: " + result);
        lastExpressionResult = "Last expr result: " + result;

        return result;
    }

    /// <summary>
    /// Returns the text between each start and end marker pair; the lazy ".+?" makes
    /// "$%a()%$+$%b()%$" yield "a()" and "b()" rather than one long match, and needs at least one
    /// character between the markers.
    /// </summary>
    private List<String> ExtractFromString(string source, string start, string end)
    {
        List<string> result = new List<string>();
        // Setup the regex to include the start and end markers externally
        string regexString = string.Format("{0}({1}){2}", Regex.Escape(start), ".+?", Regex.Escape(end));

        MatchCollection matchCollection = Regex.Matches(source, regexString);

        foreach (Match match in matchCollection)
        {
            result.Add(match.Groups[1].Value);
        }
        return result;
    }

    /// <summary>
    /// Evaluates parameter 1 and stores the result under the raw name in parameter 0, creating or
    /// overwriting it; for example setValue(score,score+1) with score = "4" stores whatever the
    /// evaluator returns for "4+1".
    /// </summary>
    private void setValue(FunctionStruct functionInfo)
    {
        //convert datatype to variable type
        string calculatedString = getExpressionResult(functionInfo.parameters[1]);

        if (allVariables.ContainsKey(functionInfo.parameters[0]))
        {
            allVariables[functionInfo.parameters[0]] = calculatedString;
        }
        else
        {
            allVariables.Add(functionInfo.parameters[0], calculatedString);
        }

        // With saveAllValues on, every assignment is persisted at once.
        if (lanroLia_XML.clSettings.saveAllValues)
        {
            saveVariable(functionInfo.parameters[0]);
        }
    }

    /// <summary>
    /// Parses "name(arg1,arg2)". The name is the first run of word characters, and the arguments
    /// are everything between the first "(" and a ")" that ends the string, split on every comma.
    /// So "setText(a, b)" gives ["a", " b"] with the space kept, empty arguments vanish, and commas
    /// inside nested parentheses split too.
    /// </summary>
    public FunctionStruct loadFunctionInformation(string functionString)
    {
        FunctionStruct functionInfo = new FunctionStruct();

        //Name of function is until first ( appears. example: getTime(
        Match nameOfFunction = Regex.Match(functionString, @"(\w+)");

        Debug.Log("Function string: " + functionString);
        // Throws if the string has no word characters, and Enum.Parse throws for a name that is
        // not a FunctionType.
        string functionName = nameOfFunction.Groups[0].Captures[0].Value;
        functionInfo.functionType = (FunctionType)Enum.Parse(typeof(FunctionType), functionName);
        //Take last ) with regex, so a substring of functionName ends always with ( and ends with )
        Match parameters = Regex.Match(functionString, @"\b[^()]+\((.*)\)$");
        //take group 1 because thats the elements inbetween — ie. (this)
        string parametersInput = parameters.Groups[1].Value;
        // With no parentheses the match fails, its group is empty, and parameters becomes an empty
        // array.
        MatchCollection splitParameters = Regex.Matches(parametersInput, "([^,]+)");
        functionInfo.parameters = new string[splitParameters.Count];
        for (int i = 0; i < splitParameters.Count; i++)
        {
            functionInfo.parameters[i] = splitParameters[i].Groups[0].Value;
        }

        return functionInfo;
    }

    // Use this for initialization
    void Awake()
    {
        // Runs before Start, so Instance, the scene references and the saved variables are ready
        // before hsFactory is found in Start.
        Instance = this;
        panelCrtlSlideCustom = FindObjectOfType<lanroLia_PanelControlSlideshowCustomizer>();
        sceneManager = FindObjectOfType<lanroLia_SceneManager>();
        mpc = FindObjectOfType<lanroLia_CameraManager>();
        fade = FindObjectOfType<lanroLia_Fade>();
        loadSavedVariables();
    }
}
