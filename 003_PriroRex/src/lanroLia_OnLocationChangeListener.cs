/// <summary>
/// observe the loc change 
/// </summary>
public interface lanroLia_OnLocationChangeListener
{
    /// <summary>
    /// save panO start panorama is not loaded
    /// </summary>
    void OnBeforeLocationChange();

    /// <summary>
    /// pano is loaded put some event here
    /// </summary>
    void OnLocationChanged();
}
