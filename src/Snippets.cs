/*
 * Template behaviour with a button callback that reloads the active scene and a group of
 * references set in the inspector.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class Snippets : MonoBehaviour {
	[SerializeField] public EditorReferences references = new EditorReferences();
	
	public void CALLBACK_BUTTON_RestartGame() {
		// Loading the scene by name restarts it from its saved state.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void CALLBACK_BUTTON_XXXXX() {
		
	}

	void InputHandling() {
		
	}

	[System.Serializable]
	public class EditorReferences {
		public GameObject example;
	}
}
