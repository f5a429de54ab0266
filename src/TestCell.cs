/*
 * Colours a sprite from the value of the GridCell on the same object: 0 is black, 1 white and 2
 * red, and any other value leaves the colour as it was.
 */
using UnityEngine;

public class TestCell : MonoBehaviour {
	private GridCell cell;
	public SpriteRenderer spriteRenderer;

	private void Awake() {
		this.cell = this.GetComponent<GridCell>();
		this.cell.onValueChanged += this.OnValueChanged;
	}

	private void OnValueChanged(int val) {
		switch (val) {
		case 0:
			this.spriteRenderer.color = Color.black;
			break;
		case 1:
			this.spriteRenderer.color = Color.white;
			break;
		case 2:
			this.spriteRenderer.color = Color.red;
			break;
		}
	}
}
