/*
 * A TLS-over-TCP client. It opens a TcpClient, wraps it in an SslStream, and exchanges golf.req
 * messages wrapped in envelopes that protobuf serializes with a 4-byte big-endian length prefix.
 * ConnectOnly connects synchronously on the caller's thread and reports the result there.
 * ConnectAndListen starts a single background thread that connects and then loops reading
 * envelopes, handing every decoded request and status event to TaskExecutorScript instead of
 * raising them itself. Sends are written directly on the caller's thread. When the read loop ends,
 * the thread closes the socket and schedules OnThreadEnded, which reports ConnectionLost.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Collections.Generic;
using ProtoBuf;

public class TcpConnection : Connection
{
    TcpClient clientTcp;
    System.Net.Security.SslStream stream;
    /// <summary>
    /// Guards the creation and closing of clientTcp inside Connect.
    /// </summary>
    private object _clientTcpLock = new object();
    private Thread networkThread;
    /// <summary>
    /// Only cleared after a failed write; Send writes straight to the stream.
    /// </summary>
    private Queue<golf.req> writeQueue = new Queue<golf.req>();

    private TaskExecutorScript executorScript;

    /// <summary>
    /// Passed to AddEnvelope as its threshold for every outgoing request.
    /// </summary>
    private const int packetCompressTreshold = 80;

    /// <summary>
    /// True while the listening thread should keep reading. CloseConnection also checks it before
    /// closing anything.
    /// </summary>
    bool threadLooping = true;

    public TcpConnection()
    {
        executorScript = TaskExecutorScript.Instance;

        // Starts false, so CloseConnection does nothing until StartListening has run.
        threadLooping = false;
        LogActive = false;
        LogPrefix = "*** TCP CONNECTION: ";
        LogColor = "yellow";
        NetStatus = NetStatus.Initializing;
    }

    public override Socket GetClient()
    {
        return clientTcp.Client;
    }

    /// <summary>
    /// TcpClient.Connected reflects the last socket operation rather than a live probe; any
    /// exception counts as not connected.
    /// </summary>
    public override bool IsConnected()
    {
        try
        {
            if (clientTcp != null)
            {
                return clientTcp.Connected;
            }
            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public override void ConnectOnly(string ipAddress, int port)
    {
        LogInternal("ConnectOnly - host: " + ipAddress + " - port: " + port);
        NetStatus = NetStatus.Connecting;
        Connect(ipAddress, port, true);
    }

    public override void ConnectAndListen(string ipAddress, int port)
    {
        LogInternal("ConnectAndListen - host: " + ipAddress + " - port: " + port);
        NetStatus = NetStatus.Connecting;
        StartListening(ipAddress, port);
    }

    /// <summary>
    /// Tears down any existing stream and client, opens a new TcpClient, and runs the TLS handshake
    /// with ipAddress as the expected server name. Errors are logged, not thrown, so callers learn
    /// the outcome only through IsConnected. Only the generic catch closes the client.
    /// </summary>
    private void Connect(string ipAddress, int port, bool sendCallback)
    {
        try
        {
            if (stream != null)
            {
                stream.Close();
                stream = null;
            }

            if (clientTcp != null)
            {
                lock (_clientTcpLock)
                {
                    clientTcp.Close();
                    clientTcp = null;
                }
            }

            // After the teardown above this is always null, so every call builds a new client.
            if (clientTcp == null)
            {
                lock (_clientTcpLock)
                {
                    clientTcp = new TcpClient();
                }
                clientTcp.Connect(ipAddress, port);
            }

            if (stream == null)
            {
                stream = new SslStream(clientTcp.GetStream(), false, new RemoteCertificateValidationCallback(ValidateServerCertificate), null);
                // If ValidateServerCertificate rejects the certificate, the handshake throws and
                // the generic catch closes the client.
                stream.AuthenticateAsClient(ipAddress);
            }
        }
        catch (ArgumentNullException e)
        {
            LogInternal("--: ArgumentNullException " + e.Message, "red");
        }
        catch (SocketException e)
        {
            LogInternal("--: SocketException " + e.Message, "red");
        }
        catch (Exception e)
        {
            LogInternal("--: Exception " + e.Message, "red");
            lock (_clientTcpLock)
            {
                if (clientTcp != null)
                {
                    clientTcp.Close();
                    clientTcp = null;
                }
            }
        }

        // ConnectOnly passes true and gets the result on its own thread. The listening thread
        // passes false and schedules the callback through the executor instead.
        if (sendCallback)
        {
            ClientConnectedCallback(ipAddress, port);
        }
    }

    public void ClientConnectedCallback(string ipAddress, int port)
    {
        // On success the endpoint is recorded in NetStats and ConnectionSuccess is raised;
        // otherwise ConnectionFail is raised and NetStatus is left as it was.
        bool connected = IsConnected();
        if (connected)
        {
            LogInternal("connection result -> success", "green");
            NetStatus = NetStatus.Connected;
            this.NetStats.address = ipAddress;
            this.NetStats.port = port;
            EventsHandler.OnConnectionSuccess(new NetworkEventHandler.OnMessageReceivedEventArgs("tcp"));
        } else
        {
            LogInternal("connection result -> fail", "red");
            EventsHandler.OnConnectionFail(new NetworkEventHandler.OnMessageReceivedEventArgs("tcp"));
        }
    }

    public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        // A certificate is accepted only when no name, chain or availability errors are reported.
        return sslPolicyErrors == SslPolicyErrors.None;
    }

    public override void CloseConnection()
    {
        // Both guards must pass, and only StartListening sets threadLooping, so a connection
        // opened with ConnectOnly is not closed here.
        if (!IsConnected ()) {
            return;
        }
        
        if (!threadLooping)
        {
            return;
        }

        LogInternal("CloseConnection called");
        NetStatus = NetStatus.ClosingConnection;

        // We need to finish the writing thread first and then close all sockets
        threadLooping = false;

        // Ends the connecting thread
        networkThread.Interrupt();

        // Ends all sockets
        if (stream != null)
        {
            // threadLooping is already false at this point, so the read loop exits once its
            // current read returns or throws.
            stream.Flush();
            stream.Close();
        }
        stream = null;

        if (clientTcp != null)
        {
            clientTcp.Close();
        }
        clientTcp = null;
    }

    public override void Send(byte[] byteArray)
    {

    }

    /// <summary>
    /// Wraps the request in an envelope, writes the length prefix and body, then flushes. For
    /// example, a 100-byte envelope goes out as 00 00 00 64 followed by the 100 bytes. An
    /// IOException is only logged; other exceptions also raise ExceptionCatched with the request
    /// type.
    /// </summary>
    private void WriteInternal(golf.req r)
    {
        try
        {
            golf.envelope envelope = AddEnvelope(r, packetCompressTreshold);

            Serializer.SerializeWithLengthPrefix(stream, envelope, PrefixStyle.Fixed32BigEndian);

            stream.Flush();
        }
        catch (System.IO.IOException e)
        {
            LogInternal("--: Stream IOException " + e.Message, "red");
            writeQueue.Clear();
        }
        catch (Exception e)
        {
            LogInternal("--: Exception SendRequest " + e.Message, "red");
            CatchExceptionEvent("Send message error -> " + e.Message, r.type.ToString());
            writeQueue.Clear();
        }
    }

    public override void Send(golf.req r)
    {
        // No write is attempted without a connected socket; the request type is reported through
        // ExceptionCatched instead.
        if (!IsConnected())
        {
            LogInternal("connection lost!!!!!! " + r.type);
            CatchExceptionEvent("Server connection lost", r.type.ToString());
        }
        else
        {
            WriteInternal(r);
        }
    }

    // Overriden methods from Connection class

    public override void StartListening(string ipAddress, int port)
    {
        // One network thread per connection: a second call while one is running logs and returns
        // without reconnecting.
        if (networkThread != null)
        {
            LogInternal("THREAD ALREADY RUNNING: ABORT");
            return;
        }

        threadLooping = true;

        if (networkThread == null)
        {
            networkThread = new Thread(() =>
            {
                // Connects without the immediate callback; the result reaches listeners through
                // the task scheduled below.
                Connect(ipAddress, port, false);

                LogInternal("--: TCP connected? " + IsConnected(), "yellow");

                executorScript.ScheduleTask(new Task(() =>
                {
                    ClientConnectedCallback(ipAddress, port);
                }));

                // Each pass blocks reading one length-prefixed envelope. The loop ends when
                // threadLooping is cleared, the socket disconnects, or deserialization returns
                // null. IO and disposal errors are only logged before the loop condition is
                // checked again; any other exception is reported through the executor.
                while (threadLooping && IsConnected())
                {
                    try
                    {
                        golf.envelope envelope = new golf.envelope();

                        if (IsConnected())
                        {
                            envelope = Serializer.DeserializeWithLengthPrefix<golf.envelope>(stream, PrefixStyle.Fixed32BigEndian);
                        }

                        if (envelope != null)
                        {
                            // request is declared inside the loop, so each scheduled closure
                            // captures its own request.
                            golf.req request = RemoveEnvelope(envelope);

                            Task task = null;
                            if (request != null)
                            {
                                task = new Task(() =>
                                {
                                    Receive(request);
                                });
                            }
                            if (executorScript != null && task != null)
                            {
                                executorScript.ScheduleTask(task);
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    catch (ObjectDisposedException e)
                    {
                        LogInternal("--: Stream disposed error " + e.Message, "yellow");
                    }
                    catch (System.IO.IOException e)
                    {
                        LogInternal("--: Stream IOException " + e.Message, "red");
                    }
                    catch (Exception e)
                    {
                        LogInternal("--: Exception networkThread " + e.Message, "red");
                        Task taskMsg = new Task(() =>
                        {
                            CatchExceptionEvent("2 -> message" + e.Message, "writing stream");
                        });
                        executorScript.ScheduleTask(taskMsg);
                    }
                }


                // Cleanup order: close a remaining client, schedule OnThreadEnded, then clear
                // networkThread so StartListening can start a new thread.
                if (clientTcp != null)
                {
                    CloseConnection();
                }
                executorScript.ScheduleTask(new Task(OnThreadEnded));
                networkThread = null;

                NetStatus = NetStatus.NotConnected;

                LogInternal("worker thread TCP: terminating gracefully.", "orange");
            });



            networkThread.IsBackground = true;
            networkThread.Start();
        }
        else
        {
            threadLooping = false;
        }
    }

    public override void Receive(golf.req r)
    {
        // Execute in Main thread
        EventsHandler.OnGenericMessageReceived(new NetworkEventHandler.OnMessageReceivedEventArgs(r));
    }

    public override void Receive(string message)
    {
        // Not used by TCP
    }

    public override void Receive(byte[] byteArray)
    {
        // Not used by TCP
    }

    /// <summary>
    /// Runs through the executor after every end of the listening thread. That includes a failed
    /// connect, where ConnectionFail is followed by ConnectionLost.
    /// </summary>
    private void OnThreadEnded()
    {
        LogInternal("OnThreadEnded.");
        NetStatus = NetStatus.NotConnected;
        executorScript.ResetQueue();
        EventsHandler.OnConnectionLost(new NetworkEventHandler.OnMessageReceivedEventArgs());
    }

    private void CatchExceptionEvent(string _motivation, string messageType = "")
    {
        // Called directly from Send and WriteInternal on the caller's thread, but only through the
        // executor from the network thread.
        LogInternal("CatchExceptionEvent: " + messageType);
        EventsHandler.OnExceptionCatched(new NetworkEventHandler.OnMessageReceivedEventArgs(messageType));
    }
}
