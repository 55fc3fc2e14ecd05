using UnityEngine;

/// <summary>
/// A cardboardandpctriggerboolean that can be included into other classes with $using lanroLia$
/// </summary>
public class lanroLia_CardboardAndPCTriggerBoolean : MonoBehaviour
{
    /// <summary>
    /// Gets whether the primary mouse button was pressed in this frame
    /// </summary>
    public static bool IsTriggered
    {
        get
        {
            // Mouse button 0 only, and only in the frame it goes down, so holding it does not
            // count again.
            bool isTriggered = false;

            if ((Input.GetMouseButtonDown(0)))
            {
                isTriggered = true;
            }

            return isTriggered;
        }
    }
}
