using UnityEngine;

/// <summary>
/// A edit function is a function that is only available in the <see cref="Editor"/>
/// </summary>
public abstract class lanroLia_EditFunction : lanroLia_MouseListener
{
    /// <summary>
    /// The targeted hotspot index
    /// </summary>
    public int hotspotIndex;

    /// <summary>
    /// Checks if script is in edit mode
    /// </summary>
    protected bool editing = false;

    /// <summary>
    /// Is the <see cref="Editor"/> update method
    /// </summary>
    public abstract bool editUpdate();

    /// <summary>
    /// Saves the changes
    /// </summary>
    public abstract void saveChanges();

    /// <summary>
    /// Enters the edit mode
    /// </summary>
    public abstract void enterEditMode();

    /// <summary>
    /// Exits the edit mode
    /// </summary>
    public abstract void exitEditMode();

    /// <summary>
    /// Switches the icon of the hotspot
    /// </summary>
    public abstract void switchIcon();

    /// <summary>
    /// Gets a value indicating whether this <see cref="EditorLevel.EditFunction"/> is editing
    /// </summary>
    public bool Editing
    {
        get
        {
            return this.editing;
        }
    }

    /// <summary>
    /// Does nothing
    /// </summary>
    public override void Execute()
    {
        //Does nothing
    }

    /// <summary>
    /// Awake this script
    /// </summary>
    void Awake()
    {
        // Every edit function registers its own GameObject with the hotspot factory on Awake; a
        // lanroLia_HotspotFactory must exist in the scene by then.
        addCustomSpot();
    }

    /// <summary>
    /// Adds the custom spot to the list
    /// </summary>
    public void addCustomSpot()
    {
        // FindObjectOfType returns the first active instance; with none, this throws.
        FindObjectOfType<lanroLia_HotspotFactory>().addCustomSpotAfterwardsToFadeList(gameObject);
    }
}
