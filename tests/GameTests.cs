using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using Object = UnityEngine.Object;

// The tests share the engine stand-in's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads a scene of the start (example/) and steps it as the start does.
public class GameTests
{
	static void Load(string scene)
	{
		Engine.buildScene = Scenes.Build;
		Engine.Load(scene);
	}

	// Steps frames and returns what they printed: logs and sounds.
	static string Step(int frames = 1)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			for (int i = 0; i < frames; i++) {
				Engine.Step();
			}
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	[Fact]
	public void IntroHoldsFadesAndLoadsTheNextScene()
	{
		Load("CydavikGamesIntroScene");
		SpriteRenderer logo = GameObject.Find("Logo").GetComponent<SpriteRenderer>();
		Step(20);
		Assert.Equal(1f, logo.color.a);
		Step(40);
		Assert.Equal(.5f, logo.color.a, 3);
		Step(90);
		Assert.Equal("CydavikGamesIntroScene", Scenes.current);
		Step();
		Assert.Equal("ValdeZoIntroScene", Scenes.current);
	}
}
