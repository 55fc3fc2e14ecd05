using UnityEngine;


/// <summary>
/// Interface for a gameobject that is executing a spot.
/// </summary>
public interface lanroLia_iSpot {

    /// <summary>
    /// each gameobject must save his index for this spot.
    /// </summary>
    int GlobalSpotID { get; set; }

    /// <summary>
    /// execute the animation for the object
    /// what the object need to do for this spot
    /// </summary>
    void ExecuteSpot(); 
}
