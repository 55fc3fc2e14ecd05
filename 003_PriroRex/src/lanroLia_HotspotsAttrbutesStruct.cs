/*
 * Plain data holder for one hotspot's menu attributes, filled by loadHotAttributes.
 */
using UnityEngine;

public class lanroLia_HotspotsAttrbutesStruct
{

    public int hotSpotsLinkType;
    /// <summary>
    /// 0 hidden, 1 visible, 2 on hover only.
    /// </summary>
    public int visibilityType;
    public string hotSpotName;
    public int hotSpotIndex;
    public bool isTourButton;
    public string selfID;
    public string currentLocID;
    public bool isTimerDependend;
    public string time1;
    public string time2;
    public string locationNumber;
    public string locationNameOfSelfID;


}
