/// <summary>
/// Lists the three colors a colored hoop can take.
/// </summary>
public enum ColoredHoopColor
{
	RED,
	BLUE,
	GREEN
}
