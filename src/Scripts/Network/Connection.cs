/*
 * Abstract base for a network transport: it owns the event hub, traffic stats and status, and maps
 * subscription requests onto the hub's events, while subclasses supply connecting, sending,
 * receiving and closing. As an Envelope it also gives subclasses the request wrapping methods.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using Logger = Log.Logger;

public abstract class Connection : Envelope, INetwork {
	public NetworkEventHandler EventsHandler;
	public NetStats NetStats;
	public NetStatus NetStatus;
	public string LogPrefix = "*** CONNECTION: ";
	public string LogColor = "yellow";
	public bool LogActive { get; set; }

	/// <summary>
	/// Creates the hub with an empty per-type handler dictionary, so message dispatch can look up
	/// types before any handler is added.
	/// </summary>
	public Connection() {
		EventsHandler = new NetworkEventHandler();
		EventsHandler.MessageReceived = new Dictionary<golf.req.type_enum, NetworkEventHandler.EventHandler>();
		NetStats = new NetStats();
		NetStatus = NetStatus.NotConnected;
	}

	public NetStats GetNetStats() {
		return this.NetStats;
	}

	public void LogInternal(string message) {
	}

	public void LogInternal(string message, string messageColor) {

	}

	/// <summary>
	/// ExceptionCatched feeds the ExceptionMessage event, and any other type value is ignored
	/// without error. Handlers are added with +=, so subscribing the same handler twice makes it
	/// run twice.
	/// </summary>
	public void SubscribeToEvent(NetworkManager.EventType type, NetworkEventHandler.EventHandler subscribeHandler) {
		if(type == NetworkManager.EventType.ConnectionSuccess) {
			EventsHandler.ConnectionSuccess += subscribeHandler;
		} else if(type == NetworkManager.EventType.ConnectionFail) {
			EventsHandler.ConnectionFail += subscribeHandler;
		} else if(type == NetworkManager.EventType.ConnectionLost) {
			EventsHandler.ConnectionLost += subscribeHandler;
		} else if(type == NetworkManager.EventType.ExceptionCatched) {
			EventsHandler.ExceptionMessage += subscribeHandler;
		} else if(type == NetworkManager.EventType.Message) {
			EventsHandler.GenericMessage += subscribeHandler;
		} else if(type == NetworkManager.EventType.UdpMessage) {
			EventsHandler.UdpMessage += subscribeHandler;
		}
	}

	/// <summary>
	/// Transport operations left to subclasses; in UdpConnection, ConnectAndListen is Connect
	/// followed by StartListening.
	/// </summary>
	public abstract void ConnectOnly(string ipAddress, int port);
	public abstract void ConnectAndListen(string ipAddress, int port);
	public abstract void StartListening(string ipAddress, int port);
	public abstract bool IsConnected();
	public abstract void Send(byte[] byteArray);
	public abstract void Send(golf.req r);
	public abstract void Receive(golf.req r);
	public abstract void Receive(string message);
	public abstract void Receive(byte[] byteArray);
	public abstract void CloseConnection();
	public abstract Socket GetClient();
}
