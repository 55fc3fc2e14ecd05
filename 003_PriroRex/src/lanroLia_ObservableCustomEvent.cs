using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Observer PATTERN -> observable player btn.
/// use for icon and playbtn
/// </summary>
public interface lanroLia_ObservableCustomEvent : lanroLia_Observable
{
    /// <summary>
    /// Returns all custom events on this object
    /// </summary>
    /// <returns></returns>
    List<lanroLia_CustomEvent> getAllCustomEvents();

    /// <summary>
    /// Enable or disable the execution of his events
    /// </summary>
    /// <param name="enable"></param>
    void enableExecution(bool enable);

    /// <summary>
    /// Sets the visibility of the btn
    /// </summary>
    /// <param name="visibility"></param>
    void changeVisibility(IconVisiblity visibility);

    /// <summary>
    /// turns on or off clickable
    /// </summary>
    /// <param name="enable"></param>
    void isInteractive(bool enable);

    /// <summary>
    /// Sets text, anotha uses the default text
    /// </summary>
    /// <param name="text"></param>
    void setText(string text, string addInfo = "");

    /// <summary>
    /// This spot is executing his events
    /// </summary>
    void executeSpot();

    /// <summary>
    /// Changes the icon of the btn
    /// </summary>
    /// <param name="iconName"></param>
    void changeIcon(string iconName);
}


/// <summary>
/// Declaration order sets the values: Visible 0, Hidden 1, OnHover 2, TextOnHover 3. Inserting a
/// member shifts every later value.
/// </summary>
public enum IconVisiblity
{
    /// <summary>
    /// Being first, Visible is the value of an unset field.
    /// </summary>
    Visible,
    Hidden,
    OnHover,
    TextOnHover
}
