// Stand-in for the Google VR SDK (GvrBaseArmModel): the base of the arm models that place a
// Daydream controller; no controller is present here.
using UnityEngine;

public abstract class GvrBaseArmModel : MonoBehaviour
{
}
