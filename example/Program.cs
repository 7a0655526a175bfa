// The start: does the host's part that the Unity engine would, on its stand-in in stubs/UnityEngine. It
// builds the scenes that the scripts name, in code, steps frames with the input typed a line at a time
// (FRAMES [KEY...] [X,Y]) and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

Engine.buildScene = Scenes.Build;
Engine.Load(args.Length > 0 ? args[0] : "CydavikGamesIntroScene");
string[] keys = { "a", "s", "mouse0", "mouse1" };
string line;
while ((line = Console.ReadLine()) != null) {
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	string[] mouse = words.Skip(1).Where(w => w.Contains(',')).SelectMany(w => w.Split(',')).ToArray();
	float x = 0, y = 0;
	if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 0 || words.Skip(1).Any(w => !w.Contains(',') && !keys.Contains(w))
			|| mouse.Length > 0 && (mouse.Length != 2 || !float.TryParse(mouse[0], CultureInfo.InvariantCulture, out x) || !float.TryParse(mouse[1], CultureInfo.InvariantCulture, out y))) {
		Console.WriteLine("can't read: " + line);
		continue;
	}
	if (mouse.Length > 0) {
		Input.mousePosition = new Vector3(x, y);
	}
	Input.Hold(words.Skip(1).Where(keys.Contains).ToArray());
	for (int i = 0; i < frames; i++) {
		Engine.Step();
	}
	Scenes.Print();
}

// The game's scenes in their plainest form; art is left out, as nothing is drawn.
public static class Scenes
{
	public const int Standable = 8, Mud = 9, Flags = 10, Players = 11;
	public static string current;

	public static void Build(string name)
	{
		current = name;
		if (name == "CydavikGamesIntroScene" || name == "ValdeZoIntroScene") {
			new GameObject("GameController").AddComponent<InputController>();
			GameObject logo = new GameObject("Logo");
			logo.AddComponent<SpriteRenderer>();
			logo.AddComponent<FadesOutOnLoad>().levelToLoad = name == "ValdeZoIntroScene" ? "GameScene" : "ValdeZoIntroScene";
			logo.AddComponent<SwitchesSceneOnButtonPress>().levelToLoad = logo.GetComponent<FadesOutOnLoad>().levelToLoad;
		} else if (name == "GameScene") {
			BuildArena();
		} else {
			Console.WriteLine("no scene named " + name);
			Environment.Exit(1);
		}
	}

	// The arena: a round ground of radius 800 with the flags 1000 apart, sized to speeds of some hundred
	// units a second.
	static void BuildArena()
	{
		GameObject camera = Make("Main Camera", 0, 0);
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraMovement>();
		GameObject background = Make("Background", 0, 0);
		background.AddComponent<SpriteRenderer>();
		background.AddComponent<FollowsCamera>();
		GameObject controller = Make("GameController", 0, 0);
		controller.AddComponent<InputController>();
		HUDController hud = controller.AddComponent<HUDController>();
		hud.timer = Make("Timer", 0, 0).AddComponent<Text>();
		hud.timer.text = "10:00";
		hud.bluePointsText = Make("BluePoints", 0, 0).AddComponent<Text>();
		hud.redPointsText = Make("RedPoints", 0, 0).AddComponent<Text>();
		hud.blueBar = Make("BlueBar", 0, 0).AddComponent<Image>();
		hud.redBar = Make("RedBar", 0, 0).AddComponent<Image>();
		hud.Button2Charge = Make("Button2Charge", 0, 0).AddComponent<Image>();
		foreach (string sound in new[] { "Bounce", "Crash", "UsePowerUp" }) {
			Make(sound, 0, 0).AddComponent<AudioSource>();
		}
		foreach (int y in new[] { 30, -30 }) {
			Make("SpawnLocationB", -300, y).tag = "SpawnLocationB";
			Make("SpawnLocationR", 300, y).tag = "SpawnLocationR";
		}
		Circle(Make("Ground", 0, 0), 800, Standable);
		Circle(Make("Mud", -400, 60), 40, Mud);
		Circle(Make("Pillar", -150, -200), 60, 0).isTrigger = false;
		GameObject trail = Make("FlagTrail", 0, 0).MakePrefab();
		trail.AddComponent<SpriteRenderer>();
		trail.AddComponent<FadesOut>();
		foreach (bool red in new[] { true, false }) {
			GameObject flag = Make(red ? "RedFlag" : "BlueFlag", red ? 500 : -500, 0);
			Circle(flag, 40, Flags);
			FlagMovement home = flag.AddComponent<FlagMovement>();
			home.redFlag = red;
			home.flagColor = red ? Color.red : Color.blue;
			home.originalPosition = flag.transform.position;
			home.flagPrefab = trail;
		}

		GameObject player = Make("Player", 0, 100).MakePrefab();
		player.tag = "Player";
		player.transform.localScale = new Vector3(.2f, .2f, 1);
		player.AddComponent<SpriteRenderer>();
		player.AddComponent<Rigidbody2D>();
		Circle(player, 5, Players);
		PlayerMovement movement = player.AddComponent<PlayerMovement>();
		movement.mudLayerMask = 1 << Mud;
		movement.flagLayerMask = 1 << Flags;
		movement.standableLayerMask = 1 << Standable;
		movement.particleEmitterWallBounce = Make("ParticleEmitterWallBounce", 0, 0).MakePrefab();
		movement.particleEmitterWallBounce.AddComponent<ParticleEmitterWallBounce>().particle = Particle(.5f);
		GameObject walking = Make("WalkingParticle", 0, 0).MakePrefab();
		walking.AddComponent<SpriteRenderer>();
		walking.AddComponent<DiesOverTime>().secondsToDieAfter = 1;
		player.AddComponent<PlayerVelocitySync>().particleEmitterPlayerWalking = walking;
		player.AddComponent<PlayerPositionSync>();
		player.AddComponent<FlagPositionSync>();
		PlayerCollisionManager collisions = player.AddComponent<PlayerCollisionManager>();
		collisions.radius = 5;
		collisions.otherPlayers = 1 << Players;
		collisions.customParticleEmiter = Make("ParticleEmitterCustom", 0, 0).MakePrefab();
		ParticleEmitterCustom explosion = collisions.customParticleEmiter.AddComponent<ParticleEmitterCustom>();
		explosion.bigExplosion = Particle(2);
		explosion.mediumExplosion = Particle(1);
		explosion.smallExplosion = Particle(.5f);

		GameObject lobby = Make("LobbyManager", 0, 0);
		lobby.tag = "LobbyManager";
		NetworkManagerOverride manager = lobby.AddComponent<NetworkManagerOverride>();
		manager.gamePlayerPrefab = player;
		// The host's own connection and a second one, whose client is not here.
		manager.MakeGamePlayers(2);
	}

	static GameObject Make(string name, float x, float y)
	{
		GameObject made = new GameObject(name);
		made.transform.position = new Vector3(x, y);
		return made;
	}

	static CircleCollider2D Circle(GameObject owner, float radius, int layer)
	{
		owner.layer = layer;
		CircleCollider2D circle = owner.AddComponent<CircleCollider2D>();
		circle.radius = radius;
		circle.isTrigger = true;
		return circle;
	}

	static GameObject Particle(float scale)
	{
		GameObject particle = Make("Particle", 0, 0).MakePrefab();
		particle.transform.localScale = new Vector3(scale, scale, 1);
		particle.AddComponent<SpriteRenderer>();
		particle.AddComponent<Rigidbody2D>();
		particle.AddComponent<ParticleFade>();
		return particle;
	}

	static string Show(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", v.x, v.y);

	public static void Print()
	{
		Console.WriteLine("frame " + Engine.frame + " " + current);
		foreach (FadesOutOnLoad logo in Object.FindObjectsOfType<FadesOutOnLoad>()) {
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  logo alpha {0:0.00}", logo.GetComponent<SpriteRenderer>().color.a));
		}
		foreach (HUDController hud in Object.FindObjectsOfType<HUDController>()) {
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  HUD clock {0} blue {1} red {2} charge {3:0.00}", hud.timer.text,
				hud.bluePointsText.text, hud.redPointsText.text, hud.Button2Charge.transform.localScale.y));
		}
		foreach (Camera camera in Object.FindObjectsOfType<Camera>()) {
			Console.WriteLine("  camera " + Show(camera.transform.position));
		}
		foreach (FlagPositionSync player in Object.FindObjectsOfType<FlagPositionSync>()) {
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  player {0} {1} at {2} velocity {3} scale {4:0.000} {5}flag points {6}",
				player.onRedTeam ? "red" : "blue", player.isLocalPlayer ? "local" : "remote", Show(player.transform.position),
				Show(player.GetComponent<Rigidbody2D>().velocity), player.transform.localScale.x, player.hasFlag ? "with " : "no ", player.pointsScored));
		}
		foreach (FlagMovement flag in Object.FindObjectsOfType<FlagMovement>()) {
			Console.WriteLine("  " + flag.gameObject.name + " at " + Show(flag.transform.position));
		}
	}
}
