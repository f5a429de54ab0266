/*
 * Drives the bloom intensity of a post-processing profile between minBloom and maxBloom, either
 * setting it at once (Init) or animating it with a DOTween tween (Bloom, FlashBloom). Each call
 * rebuilds the bloom settings from their defaults, so every bloom field except intensity goes back
 * to its default value, then writes them into the profile. The tween's setter repeats that write
 * on every step. bloomTween holds the running animation, and each new animation kills it first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.PostProcessing;

public class BloomWrapper : MonoBehaviour
{
    /// <summary>
    /// The running intensity tween, or null before the first animation. A new call kills it so that
    /// two tweens never write to the same profile.
    /// </summary>
    private Tween bloomTween = null;

    public PostProcessingProfile postProcessingProfile;
    public float maxBloom = 10;
    public float minBloom = 0.01f;

    public void Bloom(bool state, float duration)
    {
        var bloomSettings = BloomModel.BloomSettings.defaultSettings;

        var bloomModel = postProcessingProfile.bloom;

        var settings = BloomModel.Settings.defaultSettings;

        // The intensity first jumps to the opposite end. With state true it starts at minBloom and
        // rises to maxBloom; with false it starts at maxBloom and falls to minBloom.
        bloomSettings.intensity = state == false ? maxBloom : minBloom;
        settings.bloom = bloomSettings;
        bloomModel.settings = settings;

        if (bloomTween != null)
            bloomTween.Kill();

        bloomTween = DOTween.To(() => {
            return bloomSettings.intensity;
        }, x => {
            bloomSettings.intensity = x;
            settings.bloom = bloomSettings;
            bloomModel.settings = settings;
        }, state == false ? minBloom : maxBloom, duration);
    }

    public void FlashBloom(float duration)
    {
        var bloomSettings = BloomModel.BloomSettings.defaultSettings;

        var bloomModel = postProcessingProfile.bloom;

        var settings = BloomModel.Settings.defaultSettings;

        bloomSettings.intensity = maxBloom;
        settings.bloom = bloomSettings;
        bloomModel.settings = settings;

        if (bloomTween != null)
            bloomTween.Kill();

        bloomTween = DOTween.To(() => {
            return bloomSettings.intensity;
        }, x => {
            bloomSettings.intensity = x;
            settings.bloom = bloomSettings;
            bloomModel.settings = settings;
        }, minBloom, duration);
    }

    public void Init()
    {
        var bloomSettings = BloomModel.BloomSettings.defaultSettings;
        var bloomModel = postProcessingProfile.bloom;
        var settings = BloomModel.Settings.defaultSettings;

        bloomSettings.intensity = minBloom;
        settings.bloom = bloomSettings;
        bloomModel.settings = settings;
    }
}
