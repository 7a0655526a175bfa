using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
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

	static GameObject Local => ClientScene.localPlayer;
	static GameObject Remote => GameObject.FindGameObjectsWithTag("Player").Single(p => p != Local);

	static Rigidbody2D Body => Local.GetComponent<Rigidbody2D>();

	static void Place(GameObject player, float x, float y)
	{
		player.transform.position = new Vector3(x, y);
	}

	static void SetVelocity(float x, float y)
	{
		Local.GetComponent<PlayerMovement>().setXVelocity(x);
		Local.GetComponent<PlayerMovement>().setYVelocity(y);
		Body.velocity = new Vector2(x, y);
	}

	static Vector3[] Spawns(string tag) => GameObject.FindGameObjectsWithTag(tag).Select(g => g.transform.position).ToArray();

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

	[Fact]
	public void ButtonOneOrTwoSkipsAnIntro()
	{
		Load("CydavikGamesIntroScene");
		Input.Hold("mouse0");
		Step();
		Assert.Equal("ValdeZoIntroScene", Scenes.current);
		Input.Hold("s");
		Step();
		Assert.Equal("GameScene", Scenes.current);
	}

	[Fact]
	public void JoiningPlayersAlternateTeamsOnTheirOwnSpawnsAndOneLobbyManagerStays()
	{
		Load("GameScene");
		// A host's own player that starts at the origin is placed all the same, and the step ends.
		Place(Local, 0, 0);
		Assert.True(Task.Run(() => Step()).Wait(10000));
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

	[Fact]
	public void ButtonOnePushesTowardTheMouseAndMudBrakesHarder()
	{
		Load("GameScene");
		Step();
		Vector3 from = Local.transform.position;
		Input.mousePosition = new Vector3(700, 100);
		Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Input.Hold("a");
		Step();
		double angle = Math.Atan2(mouse.y - from.y, mouse.x - from.x);
		Assert.Equal(9.9 * Math.Cos(angle), Body.velocity.x, 3);
		Assert.Equal(9.9 * Math.Sin(angle), Body.velocity.y, 3);
		Input.Hold();
		Step();
		Assert.Equal(9.9 * .99, Body.velocity.magnitude, 3);

		Load("GameScene");
		Step();
		Place(Local, -400, 60);
		Input.Hold("a");
		Step();
		Assert.Equal(9.5, Body.velocity.magnitude, 3);
	}

	[Fact]
	public void CameraEasesTowardThePlayerLedByItsVelocityAndTheBackgroundFollows()
	{
		Load("GameScene");
		Step();
		Transform camera = Camera.main.transform;
		Vector3 before = camera.position;
		SetVelocity(100, 0);
		Step();
		PlayerMovement movement = Local.GetComponent<PlayerMovement>();
		Vector3 target = Local.transform.position + new Vector3(movement.getXVelocity(), movement.getYVelocity());
		Assert.Equal(before.x + (target.x - before.x) * .03f, camera.position.x, 3);
		Assert.Equal(before.y + (target.y - before.y) * .03f, camera.position.y, 3);
		Assert.Equal((Vector2)camera.position, (Vector2)GameObject.Find("Background").transform.position);
	}

	[Fact]
	public void HittingThePillarPlaysCrashAndThrowsTwoParticlesThatGrowFadeAndGo()
	{
		Load("GameScene");
		Step();
		Place(Local, -150, -134);
		SetVelocity(0, -200);
		Step();
		Assert.Contains("sound: Crash", Step());
		Step();
		Assert.Single(Object.FindObjectsOfType<ParticleEmitterWallBounce>());
		ParticleFade[] particles = Object.FindObjectsOfType<ParticleFade>();
		Assert.Equal(2, particles.Length);
		Step(10);
		Assert.True(particles[0].transform.localScale.x > 0);
		Step(30);
		Assert.True(particles[0].GetComponent<SpriteRenderer>().color.a < 1);
		Step(110);
		Assert.Empty(Object.FindObjectsOfType<ParticleFade>());
		Assert.Empty(Object.FindObjectsOfType<ParticleEmitterWallBounce>());
	}

	[Fact]
	public void ButtonTwoReversesTheVelocityOnlyAtFullCharge()
	{
		Load("GameScene");
		Step();
		SetVelocity(50, 0);
		Input.Hold("s");
		Step();
		Assert.True(Body.velocity.x > 0);
		Input.Hold();
		Step(98);
		Assert.Equal(.5f, Object.FindObjectsOfType<HUDController>()[0].Button2Charge.transform.localScale.y, 3);
		Step(100);
		float x = Body.velocity.x;
		Input.Hold("s");
		Assert.Contains("sound: UsePowerUp", Step());
		Assert.Equal(-x * .99f, Body.velocity.x, 3);
		Assert.Equal(0, Local.GetComponent<PlayerMovement>().button2Charge);
	}

	[Fact]
	public void FallingOffDropsTheFlagShrinksAndRespawnsOnTheTeamsSpawn()
	{
		Load("GameScene");
		Step();
		FlagPositionSync blue = Local.GetComponent<FlagPositionSync>();
		blue.hasFlag = true;
		Place(Local, 0, 900);
		SetVelocity(100, 0);
		Step();
		Assert.False(blue.hasFlag);
		Assert.True(Local.GetComponent<PlayerVelocitySync>().getDying());
		Assert.Equal(new Vector2(0, 0), Body.velocity);
		Assert.Equal(.196f, Local.transform.localScale.x, 3);
		Step(60);
		Assert.Equal(.2f, Local.transform.localScale.x);
		Assert.Contains(Local.transform.position, Spawns("SpawnLocationB"));
		Assert.False(Local.GetComponent<PlayerVelocitySync>().getDying());
	}

	[Fact]
	public void PlayersWithinRadiusArePushedApartWithEachOthersSpeedAndExplode()
	{
		Load("GameScene");
		Step();
		Vector3 other = Remote.transform.position;
		Place(Local, other.x - 6, other.y);
		SetVelocity(30, 0);
		Step();
		Assert.Equal(new Vector2(45, 0), Remote.GetComponent<PlayerVelocitySync>().getVelocity());
		Assert.Equal(new Vector3(other.x - 3, other.y), Object.FindObjectsOfType<ParticleEmitterCustom>()[0].transform.position);
		Place(Local, 0, 0);
		Assert.Contains("sound: Bounce", Step());
		Assert.Equal(new Vector2(0, 0), Body.velocity);
		Assert.Equal(11 * Object.FindObjectsOfType<ParticleEmitterCustom>().Length, Object.FindObjectsOfType<ParticleFade>().Length);
	}

	[Fact]
	public void CarryingTheRedFlagHomeScoresAndSendsItBack()
	{
		Load("GameScene");
		Step();
		FlagPositionSync blue = Local.GetComponent<FlagPositionSync>();
		Transform redFlag = GameObject.Find("RedFlag").transform;
		Place(Local, 490, 0);
		Step();
		Assert.True(blue.hasFlag);
		Place(Local, 400, 50);
		Step(2);
		Assert.Equal(Local.transform.position, redFlag.position);
		Assert.Equal(Mathf.Atan2(50, -90) * 180 / Mathf.PI, redFlag.rotation.eulerAngles.z, 3);
		Assert.Contains(Object.FindObjectsOfType<FadesOut>(), f => f.GetComponent<SpriteRenderer>().color.r == 1 && f.GetComponent<SpriteRenderer>().color.b == 0);
		Place(Local, -500, 0);
		Step(2);
		Assert.Equal(1, blue.pointsScored);
		Assert.False(blue.hasFlag);
		Assert.Equal(new Vector3(500, 0), redFlag.position);
	}

	[Fact]
	public void OwnFlagIsNotTakenAndAScoreHoldsOffPickupAndScoring()
	{
		Load("GameScene");
		Step();
		FlagPositionSync blue = Local.GetComponent<FlagPositionSync>();
		Place(Local, -500, 0);
		Step();
		Assert.False(blue.hasFlag);
		Place(Local, 500, 0);
		Step();
		Place(Local, -500, 0);
		Step(2);
		Assert.Equal(1, blue.pointsScored);
		Place(Local, 500, 0);
		Step(60);
		Assert.False(blue.hasFlag);
		Step();
		Assert.True(blue.hasFlag);
		Place(Local, -500, 0);
		Step(2);
		Assert.False(blue.hasFlag);
		Assert.Equal(1, blue.pointsScored);
	}

	[Fact]
	public void HudShowsEachTeamsPointsAndTheClock()
	{
		Load("GameScene");
		HUDController hud = Object.FindObjectsOfType<HUDController>()[0];
		Local.GetComponent<FlagPositionSync>().pointsScored = 1;
		Step();
		Assert.Equal("9:59", hud.timer.text);
		Assert.Equal("1", hud.bluePointsText.text);
		Assert.Equal(1 / 3f, hud.blueBar.transform.localScale.x, 3);
		Assert.Equal("0", hud.redPointsText.text);
		Step(2700);
		Assert.Equal("9:05", hud.timer.text);
	}

	[Fact]
	public void ThreePointsEndTheGameIntoValdeZoAndTheClockIntoCydavik()
	{
		Load("GameScene");
		Local.GetComponent<FlagPositionSync>().pointsScored = 3;
		Step(2);
		Assert.Equal("ValdeZoIntroScene", Scenes.current);
		Assert.Null(GameObject.Find("LobbyManager"));

		Load("GameScene");
		Step(30000);
		Assert.Equal("GameScene", Scenes.current);
		Step();
		Assert.Equal("CydavikGamesIntroScene", Scenes.current);
		Assert.Null(GameObject.Find("LobbyManager"));
	}

	[Fact]
	public void PositionAndRealVelocityGoOutEverySeventhStepAndOtherCopiesCloseSeventyPercent()
	{
		Load("GameScene");
		Step(2);
		PlayerPositionSync position = Local.GetComponent<PlayerPositionSync>();
		PlayerVelocitySync velocity = Local.GetComponent<PlayerVelocitySync>();
		Vector3 spawn = Remote.transform.position;
		Place(Remote, spawn.x + 10, spawn.y);
		Input.mousePosition = new Vector3(400, 600);
		Input.Hold("a");
		Step();
		Assert.Equal(spawn.x + 3, Remote.transform.position.x, 3);
		Vector3 sent = position.getSyncPosition();
		Step(5);
		Assert.Equal(sent, position.getSyncPosition());
		Assert.Equal(new Vector2(0, 0), velocity.getMyRealVelocity());
		Step();
		Assert.NotEqual(sent, position.getSyncPosition());
		Assert.NotEqual(new Vector2(0, 0), velocity.getMyRealVelocity());
		Input.Hold();
		Step(87);
		Assert.Equal(50, Object.FindObjectsOfType<DiesOverTime>().Length);
	}

	[Fact]
	public void APushedVelocityIsTakenOnceAndOneAtMostIsSentPerFortySteps()
	{
		Load("GameScene");
		Step();
		PlayerVelocitySync sync = Local.GetComponent<PlayerVelocitySync>();
		sync.sendVelocity(new Vector2(100, 0));
		Assert.Contains("sound: Bounce", Step());
		Assert.Equal(99, Body.velocity.x, 3);
		sync.sendVelocity(new Vector2(0, 100));
		Assert.DoesNotContain("sound: Bounce", Step());
		Assert.Equal(99 * .99, Body.velocity.x, 3);
		Assert.Equal(0, Body.velocity.y);
		Step(37);
		sync.sendVelocity(new Vector2(0, 100));
		Step();
		Assert.Equal(0, Body.velocity.y);
		sync.sendVelocity(new Vector2(0, 100));
		Step();
		Assert.Equal(99, Body.velocity.y, 3);
	}

	[Fact]
	public void PlayerCountIsPublishedOnTheServerOnly()
	{
		Load("GameScene");
		PlayerCounter counter = new GameObject("PlayerCounter").AddComponent<PlayerCounter>();
		counter.transmitPlayers(2);
		Assert.Equal(2, counter.players);
		NetworkServer.active = false;
		counter.transmitPlayers(3);
		Assert.Equal(2, counter.players);
	}
}
