using UnityEngine;

/// <summary>
/// Base for executable commands; subclasses implement Command and override only the hooks they
/// need.
/// </summary>
public abstract class lanroLia_Execute : MonoBehaviour {
    /// <summary>
    /// This is the main method, which is called as an event
    /// </summary>
    public abstract void Command();

    /// <summary>
    /// This is set to true, if the attention of this object is gained, for example through a hover over it.
    /// </summary>
    public bool Interactive;

    /// <summary>
    /// Method is called as soon as interactivity is gained. 
    /// </summary>
    public virtual void AttentionGained() {
    }

    /// <summary>
    /// Method is called as soon as interactivity is lost. 
    /// </summary>
    public virtual void AttentionLost() {
    }

    /// <summary>
    /// Crosshair enter and leave hooks, empty by default.
    /// </summary>
    public virtual void OnCrosshairIncoming() {
    }

    public virtual void OnCrosshairLeaving() {
    }
}
