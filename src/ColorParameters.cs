/*
 * Asset holding the background color and the background and basket sprites for one look.
 */
using UnityEngine;

public class ColorParameters : ScriptableObject
{
    [Header("Game")]
    public Sprite gameBackground;
    public Color gameBackgroundColor;

    [Header("Basket")]
    public Sprite hoopBack;
    public Sprite hoopFront;
    public Sprite support;
}
