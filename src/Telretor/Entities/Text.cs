using UnityEngine;

namespace Telretor.Entities
{
    /// <summary>
    /// A node that holds a UI text.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    public class Text : Node
    {
        public string text
        {
            get { return GetComponent<UnityEngine.UI.Text>().text; }
            set { GetComponent<UnityEngine.UI.Text>().text = value; }
        }

        public void SetText(string value)
        {
            text = value;
        }
    }
}
