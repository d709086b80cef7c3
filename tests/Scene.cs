using System;
using System.Collections.Generic;
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;

/* The engine stand-in is static: one test at a time */
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: fresh PlayerPrefs and stand-ins for each test; the objects it made are destroyed after it.
/// </summary>
public abstract class Scene : IDisposable
{
	private readonly List<GameObject> made = new List<GameObject>();

	protected Scene()
	{
		PlayerPrefs.DeleteAll();
		PlayGameServices.signedIn = false;
		PlayGameServices.increments.Clear();
		UnityEngine.Purchasing.UnityPurchasing.paid = false;
		Melmera.DebugU.enabled = false;
	}

	protected GameObject Make(string name)
	{
		GameObject go = new GameObject(name);
		made.Add(go);
		return go;
	}

	/* A new object in place of the ones made before under this name */
	protected GameObject Remake(string name)
	{
		foreach (GameObject go in made) if (go.name == name) UnityEngine.Object.Destroy(go);
		return Make(name);
	}

	protected static void Frames(int count, float deltaTime = 0.1f)
	{
		for (int i = 0; i < count; i++) EngineLoop.Tick(deltaTime);
	}

	protected static string Logged(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); } finally { Console.SetOut(console); }
		return log.ToString();
	}

	public void Dispose()
	{
		foreach (GameObject go in made) UnityEngine.Object.Destroy(go);
		PopUpManager popup = UnityEngine.Object.FindObjectOfType<PopUpManager>();
		if (popup != null) UnityEngine.Object.Destroy(popup.gameObject);
	}
}
