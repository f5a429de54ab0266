/*
 * Asset describing one ball: its id, home sprite, swish colors, prefab, perfect-shot texts and
 * whether to hide it while locked.
 */
using UnityEngine;

[CreateAssetMenu(menuName = ("MySubMenue/Create BallParameters"))]
public class BallParameters : ScriptableObject 
{
    public bool HideIfLocked;

    public Sprite homeSprite;

	public string Id;

	public Color NormalSwishColor;

	public Color OnFireSwishColor;

	public Ball Prefab;

	public string[] PerfectStrings = {"Great", "Hot", "Burning!", "Perfect!!", "Marvelous!!", "Amazing!!", "Nice Shot!!", "Smooth!!"};

}
