using UnityEngine;


/// <summary>
/// OBSERVABLE interface.
/// A class thats uses this pattern must use this interface
/// </summary>
public interface lanroLia_Observable
{
    /// <summary>
    /// All observable must add this event and can observe an another class
    /// type 0 -> down,
    /// type 1 -> enter,
    /// type 2 -> exit,
    /// type 3 -> up,
    /// type 4 -> hover
    /// </summary>
    event OnBtnEvents OnBtnEvents;
}


/// <summary>
/// Delegate to inform observer when a button is enabled
/// </summary>
/// <param name="sender">     the class which invoked the event        </param>
/// <param name="functionType">     the type of the function </param>
public delegate void OnBtnEvents(lanroLia_Observable sender, lanroLia_CustomEvent.EventType functionType);
