/*
 * Holds a synced player count that only the host's client side can change, by sending a command
 * that sets it on the server.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerCounter : NetworkBehaviour
{
	[SyncVar]
	public int players;

	[Command]
	void CmdProvidePlayersToServer(int newPlayers)
	{
		this.players = newPlayers;
	}

	[ClientCallback]
	public void transmitPlayers(int players)
	{
		if (!NetworkClient.active)
		{
			return;
		}
		// Non-server clients log and drop the request.
		if (!isServer)
		{
			Debug.Log("not server, skipping request");
			return;
		}
		Debug.Log("is server, processing request! " + players);
		CmdProvidePlayersToServer(players);
	}
}
