/*
 * Lobby manager that gathers tagged spawn points, assigns each new player a team and a spawn
 * position, and pushes both through the player's sync components.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkManagerOverride : NetworkLobbyManager
{
	public GameObject[] redSpawnLocations;
	public GameObject[] blueSpawnLocations;

	void Start()
	{
		redSpawnLocations = GameObject.FindGameObjectsWithTag("SpawnLocationR");
		blueSpawnLocations = GameObject.FindGameObjectsWithTag("SpawnLocationB");
	}

	public override bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
	{
		return true;
	}

	public Vector3 getRandomSpawnLocation(bool onRedTeam)
	{
		// Re-scans by tag for as long as no red spawn is found, so the call does not return until
		// one exists.
		while (redSpawnLocations == null || redSpawnLocations.Length == 0)
		{
			Start();
		}
		if (onRedTeam)
		{
			return redSpawnLocations[Random.Range(0, redSpawnLocations.Length)].transform.position;
		}
		else
		{
			return blueSpawnLocations[Random.Range(0, blueSpawnLocations.Length)].transform.position;
		}
	}

	int playerCounter = 0;

	public void initPlayer(GameObject player)
	{
		if (redSpawnLocations == null || blueSpawnLocations == null)
		{
			Start();
		}

		playerCounter++;
		// Odd counts go blue and even counts red: the first player is blue, the second red.
		bool onRedTeam = playerCounter % 2 == 0;
		Debug.Log("Red team: " + onRedTeam + " ");
		Vector3 position = getRandomSpawnLocation(onRedTeam);
		player.transform.position = position;
		// Position and team are set locally and then transmitted so the other peers receive them.
		player.GetComponent<PlayerPositionSync>().transmitPosition();
		player.GetComponent<FlagPositionSync>().transmitTeam(onRedTeam);
	}

	public void Update()
	{
		// When several objects carry the LobbyManager tag, the one found by name destroys itself.
		if (GameObject.Find("LobbyManager") == this.gameObject && GameObject.FindGameObjectsWithTag("LobbyManager").Length > 1)
		{
			Destroy(gameObject);
		}
	}
}
