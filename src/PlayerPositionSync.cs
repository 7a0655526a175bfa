/*
 * Shares player positions. The local or server copy sends its transform to the server every 7th
 * physics step into a SyncVar, and the other copies move toward that value.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerPositionSync : NetworkBehaviour {
	[SyncVar]
	private Vector3 syncPosition;
	private Transform myTransform;
	private int sendPositionCounter;

	// Use this for initialization
	void Start () {
		myTransform = this.transform;
	}
	
	void FixedUpdate () {
		if (sendPositionCounter-- < 0) {
			transmitPosition();
			sendPositionCounter = 5;
		}
		LerpPosition();
	}

	void LerpPosition() {
		if(!isLocalPlayer) {
			// Each step covers 70% of the remaining distance: 10 units away becomes 3.
			myTransform.position = Vector3.Lerp(myTransform.position, this.syncPosition, .7f);
		}
	}

	[Command]
	void CmdProvidePositionToServer(Vector3 position) {
		this.syncPosition = position;
	}

	[ClientCallback]
	public void transmitPosition(){
		if(!NetworkClient.active) {
			return;
		}
		if(isLocalPlayer || isServer) {
			CmdProvidePositionToServer(myTransform.position);
		}
	}

	public Vector3 getSyncPosition() {
		return syncPosition;
	}

}
