/*
 * Only holds an inspector-editable float, activationSpeed2, which defaults to 3.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class lanroLia_ActivationSpeed46Extansion : MonoBehaviour
{
    public float activationSpeed2 = 3.0f;
}
