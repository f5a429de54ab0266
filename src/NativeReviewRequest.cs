using UnityEngine;

/// <summary>
/// Native review request.
/// </summary>
public class NativeReviewRequest {

    /// <summary>
    /// Request a review
    /// </summary>
    public static void RequestReview() {
        // No native review here (see SupportNativeReview): the ads SDK's rate prompt asks instead.
        AdsManager.Instance.Rate();
    }

    /// <summary>
    /// Check if native review is supported on the current platform
    /// </summary>
    public static bool SupportNativeReview() {
        // Always false, so callers never get a native review here.
        return false;
    }
}
