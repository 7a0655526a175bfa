/*
 * Passes velocity overrides, each player's real velocity and its dying flag through commands and
 * SyncVars. Each override raises velocityCounter. A copy sees a new one while its local counter
 * lags behind.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerVelocitySync : NetworkBehaviour {
	[SyncVar]
	private Vector2 newVelocity;
	[SyncVar]
	private Vector2 myRealVelocity;
	[SyncVar]
	private bool dying;
	[SyncVar]
	private int velocityCounter;

	private int localVelocityCounter;
	private int sendVelocityCounter;

	public GameObject particleEmitterPlayerWalking;

	public bool needToUpdateVelocity() {
		// The counters differ after a new override arrives. getVelocity then catches the local
		// counter up, so each override is read once.
		return !(velocityCounter == localVelocityCounter);
	}

	public void FixedUpdate() {
		sendVelocityCounter--;
	}

	public void Update() {
		// Walking particles spawn every frame while the synced speed is above 1.
		if (myRealVelocity.magnitude > 1) {
			Instantiate(particleEmitterPlayerWalking, this.transform.position, Quaternion.identity);
		}
	}

	public Vector2 getVelocity() {
		localVelocityCounter = velocityCounter;
		return newVelocity;
	}

	public Vector2 getMyRealVelocity() {
		return myRealVelocity;
	}

	public bool getDying() {
		return dying;
	}

	[Command]
	void CmdProvideVelocityToServer(Vector2 velocity) {
		this.newVelocity = velocity;
		this.velocityCounter = velocityCounter + 1;
	}

	[ClientCallback]
	public void sendVelocity(Vector2 velocity) {
		if(!NetworkClient.active) {
			return;// This should only run on the client
		}
		if(sendVelocityCounter > 0) {
			return;// Don't spam the server with velocity redifinitions.
		}
		// After an override is sent, further ones are ignored for 40 physics steps.
		sendVelocityCounter = 40;
		CmdProvideVelocityToServer(velocity);
	}

	[Command]
	void CmdProvideMyRealVelocityToServer(Vector2 velocity) {
		this.myRealVelocity = velocity;
	}

	[ClientCallback]
	public void sendMyRealVelocity(Vector2 velocity) {
		if(!NetworkClient.active) {
			return;// This should only run on the client
		}
		if(isLocalPlayer) {
			CmdProvideMyRealVelocityToServer(velocity);
		}
	}

	[Command]
	void CmdProvideDyingToServer(bool dying) {
		this.dying = dying;
	}

	[ClientCallback]
	public void sendDying(bool dying) {
		if(!NetworkClient.active) {
			return;// This should only run on the client
		}
		if(isLocalPlayer) {
			CmdProvideDyingToServer(dying);
		}
	}


}
