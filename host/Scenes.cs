// The scene builders: what the Unity scenes held for the scripts (objects, tags, components, inspector values)
// and the prefabs the scripts instantiate. Art is a named blank placeholder.
using System;
using UnityEngine;

public static partial class Scenes
{
	public static void RegisterAll()
	{
		RegisterMenuScenes();
		RegisterCanyons();
	}

	/// <summary>A new object, with its tag, under a parent, at a local position.</summary>
	public static GameObject Make(string name, string tag = "Untagged", Transform parent = null, Vector3 position = default(Vector3))
	{
		GameObject go = new GameObject(name) { tag = tag };
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>Adds a component and sets its inspector values.</summary>
	public static T Add<T>(GameObject go, Action<T> inspector = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (inspector != null) inspector(c);
		return c;
	}

	public static Texture2D Tex(string name) { return new Texture2D(name); }
	public static Texture2D[] Texs(params string[] names) { return Array.ConvertAll(names, Tex); }
	public static AudioClip Clip(string name) { return new AudioClip(name); }
	public static Mesh Mesh(string name, Vector3 size) { return new Mesh(name, new Bounds(Vector3.zero, size)); }
	public static GUISkin Skin(string name) { return new GUISkin { name = name }; }
}
