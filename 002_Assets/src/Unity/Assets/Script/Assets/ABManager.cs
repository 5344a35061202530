/*
 * Keeps loaded asset bundles in a static map keyed by path. IsUpdated tests whether a bundle is
 * present, and LoadPrefab needs one for that path, using the path as both key and asset name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ABManager
{
	public static Dictionary<string, AssetBundle> m_ABs = new Dictionary<string, AssetBundle>();

	public static bool IsUpdated(string path)
	{
		return ABManager.m_ABs.ContainsKey(path);
	}

	public static GameObject LoadPrefab(string path)
	{
		string key = path;
		return ABManager.m_ABs[key].LoadAsset<GameObject>(path);
	}
}
