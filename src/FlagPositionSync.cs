/*
 * Replicates a player's team, flag possession and score: client-side transmit methods send
 * commands that set SyncVars on the server, which then propagate to every client. Scoring is
 * rate-limited by a counter that FixedUpdate counts down.
 */
using UnityEngine;
using UnityEngine.Networking;

public class FlagPositionSync : NetworkBehaviour
{
	[SyncVar]
	public bool hasFlag;
	[SyncVar]
	public bool onRedTeam;
	[SyncVar]
	public int pointsScored;

	[Command]
	void CmdProvideTeamToServer(bool onRedTeam)
	{
		this.onRedTeam = onRedTeam;
	}

	[ClientCallback]
	public void transmitTeam(bool onRedTeam)
	{
		if (!NetworkClient.active)
		{
			return;
		}
		Debug.Log(isLocalPlayer + " " + isServer + " " + onRedTeam);
		// Only the local player or the server issues the team command.
		if (isLocalPlayer || isServer)
		{ CmdProvideTeamToServer(onRedTeam); }
	}

	[Command]
	void CmdProvideHasFlagToServer(bool hasFlag)
	{
		this.hasFlag = hasFlag;
	}

	[ClientCallback]
	public void transmitHasFlag(bool hasFlag)
	{
		if (!NetworkClient.active)
		{
			return;
		}

		CmdProvideHasFlagToServer(hasFlag);
	}

	int scoreCounter = 0;

	[Command]
	void CmdProvideScoreToServer()
	{
		this.pointsScored = pointsScored + 1;
	}

	[ClientCallback]
	public void transmitScore()
	{
		if (!NetworkClient.active)
		{
			return;
		}

		CmdProvideScoreToServer();
	}

	public void score()
	{
		if (!isLocalPlayer) { return; }
		if (scoreCounter > 0)
		{
			return;
		}
		// Blocks further scoring for 120 fixed-update ticks.
		scoreCounter = 120;
		Debug.Log("Scoring!");
		transmitScore();


	}


	public void FixedUpdate()
	{
		if (scoreCounter > 0)
		{
			scoreCounter--;
		}

	}


}
