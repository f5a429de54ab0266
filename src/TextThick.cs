using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps three stacked Text components in step: setting text writes all three, while reading
/// returns only the main one.
/// </summary>
public class TextThick : MonoBehaviour {
	[SerializeField] public EditorReferences references = new EditorReferences();

	public string text {
		get { return references.text.text;  }
		set
		{
			references.text.text = value;
			references.textThickness.text = value;
			references.textShadow.text = value;
		}
	}	

	[System.Serializable]
	public class EditorReferences {
		public Text text;
		public Text textShadow;
		public Text textThickness;
	}
}
