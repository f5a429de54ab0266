using System.Text;
using System.IO;
using System;
using UnityEngine;

/// <summary>
/// A collection of helper functions for paths.
/// </summary>
public static class PathTools {
	/// <summary>
	/// Combine paths to a full unless rooted, in which case return the final element.
	/// </summary>
	/// <param name="paths">Paths to combine.</param>
	public static string Combine(params string[] paths) {
		if (paths == null || paths.Length == 0) {
			return string.Empty;
		}
		else if (paths.Length == 1) {
			return paths[0];
		}
		else if (paths.Length == 2) {
			return Path.Combine(paths[0], paths[1]);
		}
		else {
			string ret = string.Empty;
			for (int i = 0; i < paths.Length; ++i) {
				ret = Path.Combine(ret, paths[i]);
			}
			return ret;
		}
	}

	/// <summary>
	/// Extracts the folder from a path
	/// </summary>
	/// <returns>The folder.</returns>
	/// <param name="path">Path of resource or folder.</param>
	public static string ExtractFolder(string path) {
		// Splits only on '/', so backslash-separated paths come back as a single element.
		string[] folders = path.Split('/');
		if (folders.Length < 2) {
			return folders[0];
		}
		StringBuilder sb = new StringBuilder();
		// Keeps every element but the last, each followed by '/'; "a/b/c.png" gives "a/b/".
		for (int i = 0; i < folders.Length - 1; i++) {
			sb.Append(folders[i]).Append("/");
		}
		return sb.ToString();
	}
}
