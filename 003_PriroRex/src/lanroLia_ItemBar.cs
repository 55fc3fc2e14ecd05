/*
 * Runs the item-collection bar for one level at a time. Init(level) activates the bar and spawns
 * one prefab button per slot of itemsFromXML[level] on a left or right row. It also loads the
 * remaining time from lanroLia_SaveData and starts the timer. collectItem, removeItem and
 * changeCustomIcon change an Item, write it through saveItem and raise the level's custom event,
 * then re-run initItem on the matching button so its icon and the found/total text refresh. A
 * level ends either through the timer callback onEndTime or when the found count reaches the
 * total, and both paths store the level status and the time left. Each frame the bar eases toward
 * a detached reference transform, and the side panels slide in on activity and back out after five
 * seconds or when the crosshair leaves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton bar for the collect-the-items game. Item state lives in itemsFromXML per level and
/// slot, and every change is mirrored into lanroLia_SaveData and saved right away.
/// </summary>
public class lanroLia_ItemBar : MonoBehaviour, lanroLia_OnLocationChangeListener
{
    /// <summary>
    /// Runtime state of one item slot. status picks which icon name lanroLia_ItemButton shows.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// slot is the same key used in itemsFromXML, itemInstances and the save dictionaries;
        /// internalInit puts slots up to 6 on the left row and higher ones on the right.
        /// </summary>
        public int slot;
        public bool foundIcon;
        /// <summary>
        /// The button looks up one of these names through lanroLia_SceneManager.getIcon depending
        /// on status, and customIconName replaces all three when status is customIcon.
        /// </summary>
        public string iconDefault, iconFound, iconTimeOver;
        public List<lanroLia_CustomEvent> allCustomEvents;

        public ItemStatus status;
        public string customIconName;
    }

    /// <summary>
    /// Stored per level and slot in lanroLia_SaveData.itemsSaveData; saveItem copies status and
    /// customIconName from the live Item into it.
    /// </summary>
    [System.Serializable]public class ItemSaveData
    {
        public ItemStatus status;
        public string customIconName;
    }

    /// <summary>
    /// Stored per level in lanroLia_SaveData.levelSaveData; timeLeft is whole seconds cut from the
    /// timer and handed back as its InitialSeconds when the level is opened again.
    /// </summary>
    [System.Serializable]public class LevelSaveData
    {
        public int timeLeft;
        public LevelStatus status;
    }

    /// <summary>
    /// init must run before onLevelEnd or onItemCollected, because both invoke OnBtnEvents without
    /// a null check and it has no subscriber until init adds one.
    /// </summary>
    public class LevelInfo : lanroLia_ObservableCustomEvent
    {
        public int time;
        public List<lanroLia_CustomEvent> allCustomEvents;

        public event OnBtnEvents OnBtnEvents;

        /// <summary>
        /// The handler is removed before it is added, so calling init more than once still
        /// delivers each later event to the handler once.
        /// </summary>
        public void init()
        {
            OnBtnEvents -= lanroLia_GlobalCustomEventScript.Instance.OnBtnEventReceived;
            OnBtnEvents += lanroLia_GlobalCustomEventScript.Instance.OnBtnEventReceived;
            // onLoad is raised on every init call, so opening the same level again fires it again.
            OnBtnEvents(this, lanroLia_CustomEvent.EventType.onLoad);
        }

        public void onLevelEnd()
        {
            OnBtnEvents(this, lanroLia_CustomEvent.EventType.onLevelEnd);
        }

        public void onItemCollected()
        {
            OnBtnEvents(this, lanroLia_CustomEvent.EventType.onItemCollected);
        }

        public void changeVisibility(IconVisiblity visibility)
        {
            throw new NotImplementedException();
        }

        public void enableExecution(bool enable)
        {
            throw new NotImplementedException();
        }

        public void executeSpot()
        {
            throw new NotImplementedException();
        }

        public List<lanroLia_CustomEvent> getAllCustomEvents()
        {
            return allCustomEvents;
        }

        public void isInteractive(bool enable)
        {
            throw new NotImplementedException();
        }

        public void setText(string text, string addInfo = "")
        {
            throw new NotImplementedException();
        }

        public void changeIcon(string iconName)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Only a running level accepts collectItem and removeItem; onEndTime sets timeOver and
    /// onCollectedAllItems sets allCollected.
    /// </summary>
    public enum LevelStatus { timeOver, allCollected, running};
    /// <summary>
    /// customIcon slots are left out of totalNumberOfItems, so they never count toward completing a
    /// level.
    /// </summary>
    public enum ItemStatus { notFound, found, timeOver, customIcon};
    public delegate void Callback();

    /// <summary>
    /// Lookups throughout use the dictionary indexer, so a level name or slot missing here throws
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<string, LevelInfo> levelInfos;
    public Dictionary<string, Dictionary<int, Item>> itemsFromXML = new Dictionary<string, Dictionary<int, Item>>();
    public TextMeshProUGUI currentLevelText, timeText, itemsCollectedText, pointsText, currentLocationText;
    public lanroLia_Timer timer;
    public GameObject itemPrefab;
    public Transform originLeft, originRight;
    public float smoothingPosition = 0.1f;
    public float brakeForce = 2f;

    private lanroLia_UserMovement fc;
    private static lanroLia_ItemBar instance;
	public static lanroLia_ItemBar Instance
    {
        get
        {
			return instance;
        }
    }
    string currentLevel = string.Empty;

    private Transform referencePositionObject;
    private float internalSmoothingPosition;

    private lanroLia_SceneManager sceneManager;

    /// <summary>
    /// internalInit destroys every instance and refills only the level it opens, so the ContainsKey
    /// checks elsewhere skip slots of any other level.
    /// </summary>
    Dictionary<string, Dictionary<int, GameObject>> itemInstances;
    /// <summary>
    /// Set at the start of each fade, not at its end, so fadeInSidePanels and fadeOutSidePanels
    /// compare against the direction already under way.
    /// </summary>
    public bool sidePanelsFadedIn;

    public AnimationCurve fadeCurve;
    public float fadeSpeed;
    public Transform leftPanel, rightPanel;
    public Vector3 showPositionLeftPanel, hidePositionLeftPanel;
    public Vector3 showPositionRightPanel, hidePositionRightPanel;
    public Image generalBackground;

    private void OnDestroy()
    {
        Debug.Log("Destroyed item bar");
        // saveTime skips the write when the bar is inactive or the level has no save entry, so
        // destroying a bar that was never opened saves nothing.
        saveTime();
    }

    private void Awake()
    {
        // Destroy(this) removes only this component, and the existing instance is kept.
        if (instance != null)
        {
            Destroy(this);
            return;
        }

        instance = this;

        // at startup, Item Bar should be deactivated.
        gameObject.SetActive(false);

        sceneManager = FindObjectOfType<lanroLia_SceneManager>();
        fc = FindObjectOfType<lanroLia_UserMovement>();

        // The reference takes the bar's local position and rotation under the original parent,
        // then the bar moves to the scene root; Update lerps the bar toward this reference, so it
        // trails the parent instead of moving rigidly with it.
        referencePositionObject = Instantiate(new GameObject(), transform).transform;
        referencePositionObject.name = "ItemBar Reference";
        referencePositionObject.localPosition = Vector3.zero;
        referencePositionObject.localRotation = Quaternion.identity;

        referencePositionObject.SetParent(transform.parent);
        transform.SetParent(null);
    }

    /// <summary>
    /// Unity does not call Start on an inactive object, and Awake deactivates the bar, so the
    /// location listener is registered only once Init first activates it.
    /// </summary>
    void Start () {
        sceneManager.AddOnLocationChangeListener(this);
    }

    public int getTimeOfItemBar(string level)
    {
        int time = 0;
        // The open level reports the live timer; any other level reports its saved timeLeft, which
        // throws if that level has no save entry.
        if (currentLevel == level)
            time = (int)timer.getTime();
        else
        {
            time = lanroLia_SaveData.levelSaveData[level].timeLeft;
        }

        return time;
    }

    private void Update()
    {
        // X rotation from 25 to 75
        float xRot = fc.ForwardDirection.rotation.eulerAngles.x;
        // While the view pitches down between 25 and 75 degrees, the follow factor drops by
        // deltaTime times brakeForce per frame toward 0, which freezes the bar; otherwise it
        // climbs back to smoothingPosition. With brakeForce 2 at 50 frames per second a step is
        // 0.04, so it falls from 0.1 to 0 in three frames. A step may overshoot for one frame
        // before the else branch clamps it.
        if (xRot > 25f && xRot < 75)
        {
            if(internalSmoothingPosition > 0)
                internalSmoothingPosition -= Time.deltaTime * brakeForce;
            else
                internalSmoothingPosition = 0f;
        }
        else
        {
            if (internalSmoothingPosition <= smoothingPosition)
                internalSmoothingPosition += Time.deltaTime * brakeForce;
            else
                internalSmoothingPosition = smoothingPosition;
        }

        Vector3 newPos = referencePositionObject.position;
        // Height is pinned to -2.8 in world space and roll is dropped, so only the reference's
        // horizontal position, pitch and yaw are followed.
        newPos.y = -2.8f;
        Quaternion newRot = Quaternion.Euler(new Vector3(referencePositionObject.eulerAngles.x, referencePositionObject.eulerAngles.y, 0));

        // A Lerp factor of t closes that fraction of the remaining gap each frame, so 0.1 closes
        // 10% per frame and the approach slows near the target; Lerp clamps t to 0..1, so a brief
        // negative factor holds the bar still.
        transform.position =Vector3.Lerp(transform.position, newPos, internalSmoothingPosition);
        transform.rotation = Quaternion.Lerp(transform.rotation, newRot, internalSmoothingPosition);
    }

    public bool isCurrentLevelRunning()
    {
        bool ret = false;
        // Reads the saved status rather than the timer, so it agrees with what onEndTime and
        // onCollectedAllItems stored.
        if (lanroLia_SaveData.levelSaveData[currentLevel].status == LevelStatus.running)
            ret = true;

        return ret;
    }

    public void changeCustomIcon(int spotID, string iconName)
    {
        changeCustomIcon(spotID, iconName, currentLevel);
    }

    /// <summary>
    /// Only customIconName is stored; the button shows it only while status is customIcon, which
    /// this method does not set.
    /// </summary>
    public void changeCustomIcon(int spotID, string iconName, string level)
    {
        itemsFromXML[level][spotID].customIconName = iconName;

        // save into save data
        saveItem(spotID, level, itemsFromXML[level][spotID]);

        // Update, if current instance of this item for this level exists
        if (itemInstances.ContainsKey(level) && itemInstances[level].ContainsKey(spotID))
            initItem(itemsFromXML[currentLevel][spotID], itemInstances[currentLevel][spotID]);
    }

    public void removeItem(int spotID)
    {
        removeItem(spotID, currentLevel);
    }

    /// <summary>
    /// Puts the slot back to notFound, then raises onItemCollected just as a collection does,
    /// refreshes the button and counter, and shows the side panels for five seconds.
    /// </summary>
    public void removeItem(int spotID, string level)
    {
        if (lanroLia_SaveData.levelSaveData[level].status != LevelStatus.running)
            return;

        // save timer
        lanroLia_SaveData.levelSaveData[currentLevel].timeLeft = (int)timer.getTime();
        lanroLia_SaveData.Save();

        // Set status to not found already
        itemsFromXML[level][spotID].status = ItemStatus.notFound;
        // save into save data
        saveItem(spotID, level, itemsFromXML[level][spotID]);

        // notify custom event system about change
        levelInfos[level].onItemCollected();

        Debug.Log("Current Level: " + level);

        // Update, if current instance of this item for this level exists
        if (itemInstances.ContainsKey(level) && itemInstances[level].ContainsKey(spotID))
            initItem(itemsFromXML[level][spotID], itemInstances[level][spotID]);

        fadeInSidePanels();
        // Invoke finds the method by its name string, so renaming invokeFadeOutSidePanel means
        // changing this string too; every call schedules one more fade-out, and only the crosshair
        // handlers cancel pending ones.
        Invoke("invokeFadeOutSidePanel", 5);

    }

    public void collectItem(int spotID)
    {
        collectItem(spotID, currentLevel);
    }

    // Toggle each other between found and default for now
    public void collectItem(int spotID, string level)
    {
        // Once a level has ended by time or completion, its items can no longer be collected.
        if (lanroLia_SaveData.levelSaveData[level].status != LevelStatus.running)
            return;

        // save timer
        saveTime();

        // Set status to already found
        itemsFromXML[level][spotID].status = ItemStatus.found;
        // save into save data
        saveItem(spotID, level, itemsFromXML[level][spotID]);

        // notify custom event system about change
        levelInfos[level].onItemCollected();
        
        Debug.Log("Current Level: "+level);

        // Update, if current instance of this item for this level exists
        if (itemInstances.ContainsKey(level) && itemInstances[level].ContainsKey(spotID))
            initItem(itemsFromXML[level][spotID], itemInstances[level][spotID]);

        // Checked after the slot is stored as found, so the item just collected already counts
        // toward completion.
        if (AllItemsCollected())
            onCollectedAllItems();

        fadeInSidePanels();
        Invoke("invokeFadeOutSidePanel",5);
    }

    private void saveTime()
    {
        // levelSaveData may be null, the bar inactive, or currentLevel still empty before the
        // first Init; any of these skips the write.
        if (lanroLia_SaveData.levelSaveData != null && gameObject.activeInHierarchy && lanroLia_SaveData.levelSaveData.ContainsKey(currentLevel))
        {
            lanroLia_SaveData.levelSaveData[currentLevel].timeLeft = (int)timer.getTime();
            lanroLia_SaveData.Save();
        }
    }


    public void pauseTime()
    {
        timer.stopTimer();
    }

    public void playTime()
    {
        timer.continueTimer();
    }

    public void resetLevelData(string levelName)
    {
        lanroLia_SaveData.levelSaveData.Remove(levelName);
        lanroLia_SaveData.itemsSaveData.Remove(levelName);
        lanroLia_XML.Instance.loadGamificationModule();
    }

    private void saveItem(int spotID, string level, Item item)
    {
        // save stuff
        ItemSaveData itemSaveData = lanroLia_SaveData.itemsSaveData[level][spotID];
        itemSaveData.status = item.status;
        itemSaveData.customIconName = item.customIconName;
        lanroLia_SaveData.itemsSaveData[level][spotID] = itemSaveData;
        lanroLia_SaveData.Save();
    }

    public ItemStatus getStatusOfItem(int slot)
    {
        return itemsFromXML[currentLevel][slot].status;
    }

    public void Init(string level)
    {
        // Activation must come first, because StartCoroutine fails on an inactive object and
        // internalInit starts the panel coroutine.
        gameObject.SetActive(true);
        internalInit(level);
    }

    private void internalInit(string level)
    {
        currentLevel = level;
        float itemSpacing = 2.5f;
        Transform origin;
        // Read before the old buttons are destroyed, so a level without save data throws while the
        // previous bar is still intact.
        LevelSaveData levelSaveData = lanroLia_SaveData.levelSaveData[currentLevel];

        // destroy all old item instances
        if (itemInstances != null)
        {
            foreach (KeyValuePair<string, Dictionary<int, GameObject>> levelInstances in itemInstances)
            {
                foreach (KeyValuePair<int, GameObject> itemInstance in levelInstances.Value)
                    Destroy(itemInstance.Value);
            }
        }

        // Any level's leftover entries are dropped here, so afterwards only the opened level has
        // instances.
        itemInstances = new Dictionary<string, Dictionary<int, GameObject>>();
        Dictionary<int, GameObject> currentInstances = new Dictionary<int, GameObject>();

        foreach (KeyValuePair<int, Item> entry in itemsFromXML[level])
        {
            int direction = -1;
            Debug.Log("Spawn item");
            int indexOffset = 1;
            RectTransform itemTransform = Instantiate(itemPrefab).GetComponent<RectTransform>();

            // slots 1 to 6 go to the left side, all others to the right side
            if (entry.Key <= 6)
            {
                origin = originLeft;
            }
            else
            {
                origin = originRight;
                indexOffset = 7;
                direction = 1;
            }

            itemTransform.SetParent(origin);
            // initItem also refreshes the found/total text, so the counter is rewritten once per
            // spawned slot.
            initItem(entry.Value, itemTransform.gameObject);
            itemTransform.localScale = new Vector3(1f, 1f, 1f);
            itemTransform.localRotation = Quaternion.identity;

            // Worked positions at 2.5 spacing: slot 1 sits at x 0 and slot 3 at -5 under
            // originLeft, growing leftward; slot 7 sits at x 0 and slot 9 at +5 under originRight,
            // growing rightward.
            int finalIndex = entry.Key - indexOffset;
            Debug.Log("Final index: " + finalIndex);
            itemTransform.localPosition = new Vector3(finalIndex * itemSpacing * direction, 0f, 0f);

            currentInstances.Add(entry.Key, itemTransform.gameObject);
        }

        itemInstances.Add(currentLevel, currentInstances);

        currentLevelText.text = currentLevel;
        currentLocationText.text = sceneManager.CurrentLocationInfo.name;
        updateItemsCollectedText();

        // The timer always receives the saved seconds, but only a running level starts it, with
        // onEndTime as its callback.
        timer.InitialSeconds = levelSaveData.timeLeft;
        if (levelSaveData.status == LevelStatus.running)
            timer.startTimer(onEndTime);

        levelInfos[level].init();

        // Panels start hidden; instant skips the movement loop and snaps them to the hide
        // positions.
        StartCoroutine(fadeSidePanels(false, true, null));
    }

    public void toggleFadeSidePanels()
    {
        // StopAllCoroutines ends any fade in progress, and any other coroutine on this component,
        // before the new one starts.
        StopAllCoroutines();
        StartCoroutine(fadeSidePanels(!sidePanelsFadedIn, false, null));
    }

    public void onCrosshairEnter()
    {
        // Cancelling the pending fade-out keeps the panels shown while the crosshair stays on the
        // bar.
        CancelInvoke("invokeFadeOutSidePanel");
        fadeInSidePanels();
    }

    private void invokeFadeOutSidePanel()
    {
        fadeOutSidePanels();
    }

    public void onCrosshairLeave()
    {
        CancelInvoke("invokeFadeOutSidePanel");
        fadeOutSidePanels();
    }

    public void fadeInSidePanels()
    {
        if (!sidePanelsFadedIn)
        {
            StopAllCoroutines();
            StartCoroutine(fadeSidePanels(true, false, null));
        }
    }

    public void fadeOutSidePanels()
    {
        if (sidePanelsFadedIn)
        {
            StopAllCoroutines();
            StartCoroutine(fadeSidePanels(false, false, null));
        }
    }

    public bool AllItemsCollected()
    {
        // Example: five slots with one customIcon and three found compares 3 against 4 and returns
        // false; timeOver slots stay in the total, so a timed-out level cannot reach it.
        return numberOfItemsFound(currentLevel) == totalNumberOfItems(currentLevel);
    }

    private void onEndTime()
    {
        // The level-end event is raised before any item turns timeOver, so its handlers see the
        // statuses as they were when time ran out.
        levelInfos[currentLevel].onLevelEnd();

        // every item that was not found yet is marked as time over
        foreach (KeyValuePair<int, Item> entry in itemsFromXML[currentLevel])
        {
            if (entry.Value.status == ItemStatus.notFound)
            {
                entry.Value.status = ItemStatus.timeOver;
                saveItem(entry.Key, currentLevel, entry.Value);

                if (itemInstances.ContainsKey(currentLevel) && itemInstances[currentLevel].ContainsKey(entry.Key))
                    initItem(entry.Value, itemInstances[currentLevel][entry.Key]);
            }
        }

        lanroLia_SaveData.levelSaveData[currentLevel].status = LevelStatus.timeOver;
        lanroLia_SaveData.levelSaveData[currentLevel].timeLeft = (int)timer.getTime();
        lanroLia_SaveData.Save();
    }

    public void disable()
    {
        gameObject.SetActive(false);
    }

    private void onCollectedAllItems()
    {
        Debug.Log("Collected all items");
        // The timer is stopped before it is read, so the stored timeLeft is the time at the moment
        // of completion.
        timer.stopTimer();
        levelInfos[currentLevel].onLevelEnd();

        lanroLia_SaveData.levelSaveData[currentLevel].status = LevelStatus.allCollected;
        lanroLia_SaveData.levelSaveData[currentLevel].timeLeft = (int)timer.getTime();
        lanroLia_SaveData.Save();
    }

    private void updateItemsCollectedText()
    {
        // Shows found over total, e.g. 3/4, where customIcon slots are not counted in the total.
        itemsCollectedText.text = numberOfItemsFound(currentLevel) + "/" + totalNumberOfItems(currentLevel);
    }

    private IEnumerator fadeSidePanels(bool fadeIn, bool instant = false, Callback callback = null)
    {
        // Set before any movement so the fade-in and fade-out guards see the new direction
        // immediately.
        sidePanelsFadedIn = fadeIn;

        Vector3 targetLeft, targetRight;
        if (fadeIn)
        {
            targetLeft = showPositionLeftPanel;
            targetRight = showPositionRightPanel;
            // Panels are activated before they move in and are deactivated further down only after
            // they have reached the hidden position.
            leftPanel.gameObject.SetActive(true);
            rightPanel.gameObject.SetActive(true);
        }
        else
        {
            targetLeft = hidePositionLeftPanel;
            targetRight = hidePositionRightPanel;
        }

        float completeDistance = Vector3.Distance(leftPanel.localPosition, targetLeft);

        if (!instant)
        {
            while (leftPanel.localPosition != targetLeft && rightPanel.localPosition != targetRight)
            {
                // Progress runs from 0 to 1 along the left panel's path: with 10 units in all and
                // 4 left it is 0.6, and the step is fadeCurve at 0.6 times fadeSpeed times
                // deltaTime. The right panel moves by the same step, and the background alpha
                // follows progress.
                float progress = 1f - Vector3.Distance(leftPanel.localPosition, targetLeft) / completeDistance;
                float finalSpeed = fadeCurve.Evaluate(progress) * fadeSpeed * Time.deltaTime;

                leftPanel.localPosition = Vector3.MoveTowards(leftPanel.localPosition, targetLeft, finalSpeed);
                rightPanel.localPosition = Vector3.MoveTowards(rightPanel.localPosition, targetRight, finalSpeed);

                changeAlphaOfImage(generalBackground, fadeIn ? progress : 1f - progress);

                // One step per physics tick, since the coroutine resumes after each FixedUpdate.
                yield return new WaitForFixedUpdate();
            }
        }
        else
        {
            leftPanel.localPosition = targetLeft;
            rightPanel.localPosition = targetRight;
        }

        // The loop sets alpha from progress measured before the last move, so the end value is
        // snapped to exactly 0 or 1 here.
        if (!fadeIn)
        {
            leftPanel.gameObject.SetActive(false);
            rightPanel.gameObject.SetActive(false);
            changeAlphaOfImage(generalBackground, 0f);
        }
        else
        {
            changeAlphaOfImage(generalBackground, 1f);
        }

        if (callback != null)
            callback();
    }

    public void changeAlphaOfImage(Image image, float alpha)
    {
        // Color is a struct, so it is copied, changed and assigned back for the change to take
        // effect.
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    public int numberOfItemsFound(string level)
    {
        int count = 0;
        foreach (KeyValuePair<int, Item> entry in itemsFromXML[level])
        {
            if (entry.Value.status == ItemStatus.found)
                count++;
        }
        return count;
    }

    public int totalNumberOfItems(string level)
    {
        int count = 0;
        foreach (KeyValuePair<int, Item> entry in itemsFromXML[level])
        {
            // Every status except customIcon counts, timeOver included.
            if (entry.Value.status != ItemStatus.customIcon)
                count++;
        }
        return count;
    }

    private void initItem(Item entry, GameObject itemInstance)
    {
        // The button gets this slot's event list before Init rebuilds its icon from the item's
        // status.
        itemInstance.GetComponent<lanroLia_ItemButton>().allCustomEvents = entry.allCustomEvents;
        itemInstance.GetComponent<lanroLia_ItemButton>().Init(entry, sceneManager);
        updateItemsCollectedText();
    }

    public void OnBeforeLocationChange()
    {
    }

    public void OnLocationChanged()
    {
        // Reached through the listener that Start registers with the scene manager.
        currentLocationText.text = sceneManager.CurrentLocationInfo.name;
    }
}
