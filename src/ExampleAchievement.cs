using UnityEngine;


public class ExampleAchievement : Achievement
{
    // Use this for retrieving the current state from wherever we are gathering it
    public override int GetRealCurrentState()
    {
        // Here we can get the current status in PlayerPrefs or whatever. For this example we get it from the AchievementManager class data retrieved at start
        return AchievementManager.instance.GetData(AchievementKeys.Example);
    }

    // Used in OnValidate to add anything needed in the editor when values are changed
    public override void OnValidate()
    {
		// OnValidate runs on every inspector edit, so this logs each time objective changes.
		Debug.Log("Pressed spacebar " + objective + " time");
    }
}
