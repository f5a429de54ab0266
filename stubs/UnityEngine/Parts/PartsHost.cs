// Stand-in host hooks for the non-core UnityEngine parts (no Unity here): what the core's Host
// calls besides GUI.BeginFrame (each frame) and PlayerPrefs.Reload/Save.
namespace UnityEngine
{
    internal static class PartsHost
    {
        /// <summary>
        /// Host.Reset: the service records, counters and screen back to a fresh start.
        /// </summary>
        internal static void Reset()
        {
            GUI.BeginFrame();
            Handheld.VibrateCount = 0;
            Social.Reset();
            Purchasing.StoreStandIn.NextPurchasePaid = false;
            Screen.width = 1080;
            Screen.height = 1920;
        }
    }
}
