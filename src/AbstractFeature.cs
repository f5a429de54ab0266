/*
 * Runs the subclass hook OnApplyTesting only when two saved preferences match: the stored A/B
 * group must equal ABGroup and the stored install version must equal an entry of TestVersions.
 * ForceApplyTesting runs the hook with no checks.
 */
using UnityEngine;

public abstract class AbstractFeature : MonoBehaviour {
    public enum State {
        Testing,
        Disabled,
        Validated
    }

    public State state;
    public string[] TestVersions;
    public string ABGroup = string.Empty;

    public abstract void OnApplyTesting();

    public void ApplyTesting() {
        bool ABGroupOk = false;
        bool VersionOk = false;

        // A missing key reads as "default", so an ABGroup of "default" matches a device that has
        // no group saved.
        if (PlayerPrefs.GetString("ABGroupe", "default") == ABGroup) {
            ABGroupOk = true;
        }

        string currentVersion = PlayerPrefs.GetString ("App version install", string.Empty);
        foreach (string version in TestVersions) {
            if (currentVersion == version) {
                VersionOk = true;
            }
        }

        if (VersionOk && ABGroupOk)
            OnApplyTesting ();
    }

    public void ForceApplyTesting() {
        OnApplyTesting ();
    }
}
