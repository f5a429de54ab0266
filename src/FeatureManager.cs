using UnityEngine;

public class FeatureManager : MonoBehaviour
{
    public static FeatureManager instance;

    public bool debugMode;
    
	// Use this for initialization
	void Awake ()
	{
	    // Other scripts reach this object through the static instance, so the last one to run
	    // Awake wins.
	    instance = this;
	}

    public void Start()
    {
        AbstractFeature[] features = GetComponentsInChildren<AbstractFeature>();

        // Validated features are force-applied, Testing ones start testing, and any other state
        // is left alone.
        foreach (AbstractFeature feature in features)
        {
            if (feature.state == AbstractFeature.State.Validated)
            {
                feature.ForceApplyTesting();
            }
            else if (feature.state == AbstractFeature.State.Testing)
            {
                feature.ApplyTesting();
            }
        }
    }
}
