/// <summary>
/// When testing is applied, sets GameManager's easierSkins flag to true.
/// </summary>
public class EasierSkins : AbstractFeature
{
    public override void OnApplyTesting()
    {
        GameManager.instance.easierSkins = true;
    }
}
