/*
 * Converts a 0xRRGGBB integer to a Color, with alpha passed separately. For example, 0x336699
 * gives 51, 102 and 153 over 255, that is 0.2, 0.4 and 0.6.
 */
using UnityEngine;

public class ColorUtils : MonoBehaviour
{
    public static Color HexToColor(uint HexVal, float alpha = 1)
    {
        float R = ((HexVal >> 16) & 0xFF);  
        float G = ((HexVal >> 8) & 0xFF);   
        float B = ((HexVal) & 0xFF);        

        return new Color(R / 255, G / 255, B / 255, alpha);
    }
}
