/*
 * Plain data holder pairing a colour with an optional font chosen by number.
 */
using UnityEngine;

public class CustomStyleProperties
{
    public Color color;
    public bool useCustomFont;
    public int fontID;
}
