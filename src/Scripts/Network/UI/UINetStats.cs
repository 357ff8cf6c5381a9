/*
 * Debug popup that polls TCP and UDP stats from the NetworkManager every frame and shows byte
 * totals, per-second rates, current, highest and mean round-trip time, plus a scrolling round-trip
 * graph. Rates refresh once per bytePerSecondsTime and the graph once per rttGraphDeltaTime, each
 * on its own timestamp. The graph keeps a window of 50 points in pointsList for the LineRenderer,
 * vertically rescaled so the window's highest value maps to 100.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UINetStats : UIPopup 
{
	private NetworkManager networkMng;

	public Transform root;
	public Text	CurrRtt;
	public Text	TcpByteSent;
	public Text	TcpByteReceived;
	public Text	TcpTotal;
	public Text	UdpByteSent;
	public Text	UdpByteReceived;
	public Text	UdpTotal;
	public Text	Scale;
	public Text	MeanRTT;
	public Text	MaxRTTEver;
	public Text	BpsTcpSent;
	public Text	BpsTcpReceived;
	public Text	TcpBpsTotal;
	public Text	BpsUdpSent;
	public Text	BpsUdpReceived;
	public Text	UdpBpsTotal;

	private float zOffset = -1f;
	private bool visible;
	/// <summary>
	/// Graph window; rendererPos is the index of its newest point and stays equal to positionCount
	/// minus one.
	/// </summary>
	private Vector3[] pointsList;
	private float deltaMovement = 15f;
	private const float maxInWindows = 100f;
	private float currentMaxInWindows;
	public LineRenderer GraphRenderer;
	private int rendererPos;
	private float rttGraphDeltaTime = 1f;
	private float lastPointTime;
	private float lastRTTSum;
	private int rttSamples;
	private float maxRTTValue;
	private float bytePerSecondsTime = 1f;
	private float lastBytesSentTcp;
	private float lastBytesReceivedTcp;
	private float lastBytesSentUdp;
	private float lastBytesReceivedUdp;
	private float lastBpsTcpTime;
	private float lastBpsUdpTime;

	public NetworkManager NetworkMng {
		set { networkMng = value; }
	}
		
	void Start()
	{
		networkMng = GolfNetworkManager.Instance.NetworkManager;
		ResetGraph();
		visible = false;
		// maxRTTValue is not reset anywhere here, so MaxRTTEver shows the highest value since the
		// popup started.
		MaxRTTEver.text = maxRTTValue.ToString(String.Format("F{0}", 1)) + " ms";
	}

	private void ResetGraph() {
		GraphRenderer.positionCount = 1;
		rendererPos = 0;
		lastPointTime = 0;
		currentMaxInWindows = maxInWindows;
		pointsList = new Vector3[50];
	}

	public void SwapVisibility() {
		if(visible) {
			root.gameObject.SetActive(false);
		} else {
			root.gameObject.SetActive(true);
		}
		visible = !visible; 
	}
	
	/// <summary>
	/// Rotates left by one, so {a, b, c} becomes {b, c, a}; the old first point lands in the last
	/// slot, where Update then writes the new point.
	/// </summary>
	private Vector3[] Shift (Vector3[] myArray) {
		Vector3[] newArray = new Vector3[myArray.Length];
		Vector3 value = myArray [0];
		System.Array.Copy (myArray, 1, newArray, 0, myArray.Length - 1);
		newArray[newArray.Length-1] = value;
		return newArray;
	}

	void Update()
	{
		if(networkMng != null ) {
			NetStats tcp = networkMng.GetStats(NetworkManager.ConnectionType.Tcp);
			NetStats udp = networkMng.GetStats(NetworkManager.ConnectionType.Udp);

			//byte sent and receveid
			float sentTcp = tcp.bytesSent;
			float sentUdp = udp.bytesSent;
			float receivedTcp = tcp.bytesReceived;
			float receivedUdp = udp.bytesReceived;
			TcpByteSent.text = sentTcp.ToString();
			TcpByteReceived.text = receivedTcp.ToString();
			UdpByteSent.text = sentUdp.ToString();
			UdpByteReceived.text = receivedUdp.ToString();

			//rtt stats
			int currentRtt = networkMng.GetStats(NetworkManager.ConnectionType.Tcp).currentRtt;
			CurrRtt.text = currentRtt.ToString(String.Format("F{0}", 1)) + "ms";
			if(currentRtt > maxRTTValue) {
				maxRTTValue = currentRtt;
				MaxRTTEver.text = maxRTTValue.ToString(String.Format("F{0}", 1)) + " ms";
			}

			//bps stats
			float time = Time.time;
			if (time - lastBpsTcpTime >= bytePerSecondsTime) {	
				lastBpsTcpTime = time;
				// Divides by the nominal one-second interval: totals going from 5000 to 6200 bytes
				// show 1200 Bytes/Sec.
				float currentTcpBpsSent = (sentTcp - lastBytesSentTcp) / bytePerSecondsTime;
				float currentTcpBpsReceived = (receivedTcp - lastBytesReceivedTcp) / bytePerSecondsTime;

				BpsTcpSent.text = " - " + currentTcpBpsSent.ToString(String.Format("F{0}", 1)) + "Bytes/Sec";
				lastBytesSentTcp = sentTcp;
				BpsTcpReceived.text = " - " + currentTcpBpsReceived.ToString(String.Format("F{0}", 1)) + "Bytes/Sec";
				lastBytesReceivedTcp = receivedTcp;

				TcpTotal.text = (sentTcp + receivedTcp).ToString();
				TcpBpsTotal.text = (currentTcpBpsSent + currentTcpBpsReceived).ToString(String.Format("F{0}", 1)) + "Bytes/Sec";
			}
			if (time - lastBpsUdpTime >= bytePerSecondsTime) {	
				lastBpsUdpTime = time;
				float currentUdpBpsSent = (sentUdp - lastBytesSentUdp) / bytePerSecondsTime;
				float currentUdpBpsReceived =  (receivedUdp - lastBytesReceivedUdp) / bytePerSecondsTime;

				BpsUdpSent.text = " - " + currentUdpBpsSent.ToString(String.Format("F{0}", 1)) + "Bytes/Sec";
				lastBytesSentUdp = sentUdp;
				BpsUdpReceived.text = " - " + currentUdpBpsReceived.ToString(String.Format("F{0}", 1)) + "Bytes/Sec";
				lastBytesReceivedUdp = receivedUdp;

				UdpTotal.text = (sentUdp + receivedUdp).ToString();
				UdpBpsTotal.text = (currentUdpBpsSent + currentUdpBpsReceived).ToString(String.Format("F{0}", 1)) + "Bytes/Sec";
			}

			//update graph
			if (time - lastPointTime >= rttGraphDeltaTime) {	
				// The mean covers one sample per graph interval since start, not every frame.
				rttSamples++;
				lastRTTSum += currentRtt;
				MeanRTT.text = (lastRTTSum / rttSamples).ToString(String.Format("F{0}", 1)) + "ms";

				currentMaxInWindows = 0;

				// Once the window is full it scrolls: points rotate left and all shift 15 units
				// left, while rendererPos stays on the last slot.
				if(GraphRenderer.positionCount >= pointsList.Length) {
					pointsList = Shift(pointsList);
					for(int i = 0; i < pointsList.Length; i++) {
						pointsList[i] = pointsList[i] - new Vector3(deltaMovement, 0, 0);
					}

				} else {
					GraphRenderer.positionCount++;
					rendererPos++;
				}

				// x is read from the renderer's previous point rather than pointsList, and the new
				// point sits one deltaMovement to its right.
				Vector3 lastPoint = new Vector3(GraphRenderer.GetPosition(rendererPos - 1).x + deltaMovement, currentRtt, zOffset);
				pointsList[rendererPos] = lastPoint;

				// The scan covers all 50 slots, including zero slots not yet filled.
				for(int i = 0; i < pointsList.Length; i++) {
					if(pointsList[i].y > currentMaxInWindows) {
						currentMaxInWindows = pointsList[i].y;
					}
				}
			
				// A window peak of 200 ms gives scale 0.5 and a Scale label of 280ms; an all-zero
				// window keeps scale 1 and shows 140ms.
				float normalizyerScale = currentMaxInWindows == 0 ? 1 : maxInWindows / currentMaxInWindows;
				GraphRenderer.transform.localScale = new Vector3(1, normalizyerScale, 1);

				lastPointTime = time;
				Scale.text = (140 / normalizyerScale).ToString() + "ms";
				GraphRenderer.SetPositions(pointsList);
			}
		}
	}	
}
