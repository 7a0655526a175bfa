// Stand-in for Unity's UNet networking (UnityEngine.Networking), so that the game's scripts run here in
// one process as a host, server and local client at once: a SyncVar is a plain field, a command runs at
// once as UNet runs a host's own, and there is nothing to send. Only the members that the scripts, the
// example and the tests call; what is marked "stand-in only" is the host's side.
using System;

namespace UnityEngine.Networking
{
	public class SyncVarAttribute : Attribute
	{
	}

	public class CommandAttribute : Attribute
	{
	}

	public class ClientCallbackAttribute : Attribute
	{
	}

	public class NetworkBehaviour : MonoBehaviour
	{
		public bool isLocalPlayer => gameObject == ClientScene.localPlayer;
		public bool isServer => NetworkServer.active;
	}

	public static class NetworkServer
	{
		public static bool active = true;

		public static void Spawn(GameObject obj)
		{
		}
	}

	public static class NetworkClient
	{
		public static bool active = true;
	}

	public static class ClientScene
	{
		// Stand-in only: the game player of the host's own connection.
		public static GameObject localPlayer;

		public static void RegisterPrefab(GameObject prefab)
		{
		}
	}

	public class NetworkLobbyManager : MonoBehaviour
	{
		public GameObject gamePlayerPrefab;

		public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
		{
			return true;
		}

		// Stand-in only: once the host has built the play scene, a game player for each connection, the
		// first being the host's own, at the prefab's position; kept only where the hook answers true.
		public void MakeGamePlayers(int connections)
		{
			for (int i = 0; i < connections; i++) {
				GameObject player = Instantiate(gamePlayerPrefab, gamePlayerPrefab.transform.position, gamePlayerPrefab.transform.rotation) as GameObject;
				if (i == 0) {
					ClientScene.localPlayer = player;
				}
				if (!OnLobbyServerSceneLoadedForPlayer(null, player)) {
					Destroy(player);
				}
			}
		}
	}
}
