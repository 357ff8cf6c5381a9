/*
 * Five network statuses, implicitly numbered Initializing 0 through NotConnected 4.
 */
using UnityEngine;

public enum NetStatus
{
	Initializing,
	Connecting,
	Connected,
	ClosingConnection,
	NotConnected
}
