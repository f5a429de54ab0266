/*
 * Grid compares value to find matches; SetValue also fires onValueChanged, which direct writes to
 * value skip.
 */
using System;
using UnityEngine;

public class GridCell : MonoBehaviour
{
	public bool isUnbreakable;
	public Action<int> onValueChanged;
	public Position position;
	public int value;

	public void SetValue(int val)
	{
		this.value = val;

		if (onValueChanged != null)
		{
			onValueChanged(val);
		}
	}
}
