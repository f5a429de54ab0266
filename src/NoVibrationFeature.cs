/*
 * Disables GameManager vibrations whenever this testing feature is applied.
 */
using UnityEngine;

public class NoVibrationFeature : AbstractFeature
{

    public override void OnApplyTesting()
    {
        GameManager.instance.enableVibrations = false;
    }

}
