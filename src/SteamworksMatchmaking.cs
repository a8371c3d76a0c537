/*
 * Empty class declared as a ManagerSingleton of itself, adding no members.
 */
using UnityEngine;

public class SteamworksMatchmaking : ManagerSingleton<SteamworksMatchmaking> {
}
