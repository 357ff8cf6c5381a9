/*
 * Event hub for a connection: six events plus a dictionary of handlers keyed by request type, all
 * sharing one delegate signature whose argument carries a request, a string or raw bytes. Each On
 * method raises its event synchronously on the caller's thread and does nothing when there are no
 * subscribers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using golf;

public class NetworkEventHandler {
	public event EventHandler ConnectionSuccess;
	public event EventHandler ConnectionFail;
	public event EventHandler ConnectionLost;	
	public event EventHandler ExceptionMessage;
	public event EventHandler GenericMessage;
	public event EventHandler UdpMessage;
	public Dictionary<req.type_enum, EventHandler> MessageReceived;


	public class OnMessageReceivedEventArgs : EventArgs {
		public req response;
		public string message;
		public byte[] byteArray;

		/// <summary>
		/// Each constructor fills just one payload field and leaves the others null.
		/// </summary>
		public OnMessageReceivedEventArgs() {}

		public OnMessageReceivedEventArgs(string message) {
			this.message = message;
		}

		public OnMessageReceivedEventArgs(byte[] bytes) {
			this.byteArray = bytes;
		}

		public OnMessageReceivedEventArgs(req response) {
			this.response = response;
		}
	}

	public delegate void EventHandler(object sender, OnMessageReceivedEventArgs e);

	public NetworkEventHandler() {
	}

	public virtual void OnMessageReceived(OnMessageReceivedEventArgs e) {
		// Dereferences e.response, so it must be set; types with no dictionary entry are dropped
		// quietly.
		if(MessageReceived != null && MessageReceived.ContainsKey(e.response.type)) {
			MessageReceived[e.response.type](this, e);
		}
	}

	/// <summary>
	/// UdpConnection raises this for each datagram once the executor runs its task.
	/// </summary>
	public virtual void OnUdpMessageReceived(OnMessageReceivedEventArgs e) {
		if(UdpMessage != null) {
			UdpMessage(this, e);
		}
	}

	public virtual void OnGenericMessageReceived(OnMessageReceivedEventArgs e) {
		if(GenericMessage != null) {
			GenericMessage(this, e);
		}
	}

	public virtual void OnConnectionSuccess(OnMessageReceivedEventArgs e) {
		if(ConnectionSuccess != null) {
			ConnectionSuccess(this, e);
		}
	}

	public virtual void OnConnectionFail(OnMessageReceivedEventArgs e) {
		if(ConnectionFail != null) {
			ConnectionFail(this, e);
		}
	}

	public virtual void OnConnectionLost(OnMessageReceivedEventArgs e) {
		if(ConnectionLost != null) {
			ConnectionLost(this, e);
		}
	}

	public virtual void OnExceptionCatched(OnMessageReceivedEventArgs e) {
		if(ExceptionMessage != null) {
			ExceptionMessage(this, e);
		}
	}
}
