using System;
using UnityEngine;

/// <summary>
/// This is used for all custom logic events that can get triggered by custom logic actions 
/// When parsing an xml file "triggerCustomEvent" is called with a type. This event type gets stored here.
/// </summary>
public class lanroLia_CustomEvent
{
    public enum EventType { onClick, onLoad, onUpdate, onVideoEnd, onSlideshowClose, onLevelEnd, onItemCollected}
    public EventType currentEventType;
    public string functionString;
    public string conditionString;
    /// <summary>
    /// The type is parsed first, so an unknown type throws before any field is set.
    /// </summary>
    public lanroLia_CustomEvent(string type, string function, string condition)
    {
        SetType(type);
        functionString = function;
        conditionString = condition;
    }

    //sets event type from string to enum
    public void SetType(string typeString) { currentEventType = (EventType)Enum.Parse(typeof(EventType), typeString); }
}
