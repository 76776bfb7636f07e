using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh world: a fresh engine, fresh game statics and its own save folder.</summary>
public abstract class World : IDisposable
{
	protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected World()
	{
		Scenes.Boot(SaveFolder);
	}

	public void Dispose()
	{
		if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
	}

	/// <summary>Frames of 1/60 s until the condition holds, at most the given seconds; false if it never did.</summary>
	protected static bool Until(Func<bool> condition, float seconds = 10f)
	{
		for (float t = 0f; t < seconds; t += 1f / 60f)
		{
			if (condition()) return true;
			Engine.Frame();
		}
		return condition();
	}

	/// <summary>The character enters (or leaves) the zone of a garage car.</summary>
	protected static void Zone(int car, bool enter = true) =>
		GameObject.Find("Car" + car).SendMessage(enter ? "OnTriggerEnter" : "OnTriggerExit", Config.MyCharacter.GetComponent<Collider>());

	protected static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Engine.Frame();
		Input.SetKey(key, false);
		Engine.Frame();
	}
}
