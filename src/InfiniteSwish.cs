/*
 * Testing feature that turns on GameManager's infiniteSwish flag.
 */
using UnityEngine;

public class InfiniteSwish : AbstractFeature
{
    public override void OnApplyTesting()
    {
        GameManager.instance.infiniteSwish = true;
    }
}
