using Telretor.Entities;

namespace Telretor.Application.Screens
{
    /// <summary>
    /// Base screen for this app. Both hooks return false, so the default create and show run.
    /// </summary>
    public class Screen : Telretor.Screens.Screen
    {
        /// <summary>
        /// return true means there'll no default action.
        /// </summary>
        public override bool CustomShow()
        {
            return false;
        }

        public override bool CustomHide()
        {
            return false;
        }
    }
}
