/*
 * Declares a private lobby-manager field and defines no behaviour of its own.
 */
using UnityEngine.Networking;
using UnityEngine;

public class AutoLobbyFinder : MonoBehaviour
{

	NetworkLobbyManager lobbyManager;

}
