/// <summary>
/// Reports this achievement's current progress as AchievementManager's stored value for the
/// WaitAndSee key.
/// </summary>
public class WaitAndSee : Achievement
{
	public override int GetRealCurrentState()
	{
		return AchievementManager.instance.GetData(AchievementKeys.WaitAndSee);
	}
}
