/*
 * Places two pairs of tall side walls just outside the main camera's visible width at Start and
 * records the gap between the inner pair for side teleports. EnableWalls toggles only the inner
 * pair.
 */
using System;
using UnityEngine;


public class Walls : MonoBehaviour
{
	[Serializable]
	public class EditorReferences
	{
		public Transform leftWall;
		public Transform leftWall2;
		public Transform rightWall;
		public Transform rightWall2;
	}

	[SerializeField]
	public EditorReferences references = new EditorReferences();

	private float wallOffset;

	public void EnableWalls(bool leftWall, bool rightWall)
	{
		references.leftWall.gameObject.SetActive(leftWall);
		references.rightWall.gameObject.SetActive(rightWall);
	}

	private void Start()
	{
		// Ajustando proporção
		Camera c = Camera.main;
		float size = c.orthographicSize;
		float ratio = c.aspect;
		// wallSpace is half the visible width: orthographicSize 10 and aspect 0.5 give 5, so
		// leftWall lands at x -11, leftWall2 at -15, and all walls at y 90 with height scale 500.
		float wallSpace = size * ratio;

		references.leftWall.position = new Vector3(-wallSpace - 6f, size * 9f, 0f);
		references.leftWall.localScale = new Vector3(1f, size * 50f, 1f);
		references.rightWall.position = new Vector3(wallSpace + 6, size * 9f, 0f);
		references.rightWall.localScale = new Vector3(1f, size * 50f, 1f);
		references.leftWall2.position = new Vector3(-wallSpace - 10f, size * 9f, 0f);
		references.leftWall2.localScale = new Vector3(1f, size * 50f, 1f);
		references.rightWall2.position = new Vector3(wallSpace + 10, size * 9f, 0f);
		references.rightWall2.localScale = new Vector3(1f, size * 50f, 1f);

		// Equals the gap between leftWall and rightWall: with wallSpace 5, 11 - (-11) = 22.
		wallOffset = wallSpace * 2f + 12f;
	}

	public float WallOffset()
	{
		return wallOffset;
	}

}
