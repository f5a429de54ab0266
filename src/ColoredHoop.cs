/*
 * Hoop variant tagged with a ColoredHoopColor value.
 */
using UnityEngine;

public class ColoredHoop : Hoop
{
    public ColoredHoopColor colorId;
}
