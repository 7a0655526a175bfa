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

	static GameObject Local => ClientScene.localPlayer;
	static GameObject Remote => GameObject.FindGameObjectsWithTag("Player").Single(p => p != Local);

	static Vector3[] Spawns(string tag) => GameObject.FindGameObjectsWithTag(tag).Select(g => g.transform.position).ToArray();

	[Fact]
	public void JoiningPlayersAlternateTeamsOnTheirOwnSpawnsAndOneLobbyManagerStays()
	{
		Load("GameScene");
		Step();
		Assert.False(Local.GetComponent<FlagPositionSync>().onRedTeam);
		Assert.Contains(Local.transform.position, Spawns("SpawnLocationB"));
		Assert.Equal(Color.blue, Local.GetComponent<SpriteRenderer>().color);
		Assert.True(Remote.GetComponent<FlagPositionSync>().onRedTeam);
		Assert.Contains(Remote.transform.position, Spawns("SpawnLocationR"));
		Assert.Equal(Color.red, Remote.GetComponent<SpriteRenderer>().color);

		GameObject second = new GameObject("LobbyManager") { tag = "LobbyManager" };
		second.AddComponent<NetworkManagerOverride>();
		Step();
		Assert.Single(GameObject.FindGameObjectsWithTag("LobbyManager"));
	}
}
