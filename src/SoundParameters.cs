using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for sound configuration assets loaded through ScriptableObjectParameters under the name
/// SoundParameters; each subclass supplies its clips.
/// </summary>
public abstract class SoundParameters : ScriptableObjectParameters<SoundParameters> {
	[HideInInspector] public string ClassName;

	public abstract AudioClip[] GetSources();
	
	[HideInInspector] public List<string> EnumList = new List<string>();
}
