/*
 * Exchanges ASCII text with devices over TCP on port 5055, either as a listener that answers each
 * message from any connected device with ACK, or as a client that connects to Address, sends one
 * fixed command string and reports each reply. RunListener and Handshake both loop with no exit,
 * polling DataAvailable instead of blocking on reads. ReadData and WriteData are the shared
 * helpers that convert between strings and bytes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace EVRALIX.Workbench.NetClient
{
    internal class TcpIpConfiguration
    {
        /// <summary>
        /// Starts as loopback, so Handshake connects to the local machine unless Address is set
        /// first.
        /// </summary>
        private IPAddress _address = IPAddress.Loopback;

        /// <summary>
        /// Drains only bytes already buffered, in chunks of up to 256, prefixing each chunk with
        /// "T"; with nothing waiting it returns empty, and 300 waiting bytes give "T" plus 256
        /// characters plus "T" plus 44.
        /// </summary>
        private string ReadData(NetworkStream network)
        {

            //Buffer for reading data
            var bytes = new Byte[256];
            var cmdReceived = string.Empty;

            int i;
            while (network.DataAvailable)
            {
                i = network.Read(bytes, 0, bytes.Length);
                cmdReceived += "T" + System.Text.Encoding.ASCII.GetString(bytes, 0, i);
            }
            return cmdReceived;
        }

        private void WriteData(NetworkStream stream, string cmd)
        {
            var data = System.Text.Encoding.ASCII.GetBytes(cmd);
            stream.Write(data, 0, data.Length);
        }

        public void RunListener()
        {
            var tcpClients = new List<TcpClient>();
            var tcpListener = new TcpListener(IPAddress.Any, 5055);

            tcpListener.Start();
            Console.WriteLine("Listening for devices");

            while (true)
            {
                // AcceptTcpClient blocks, so it is called only when a connection is waiting, which
                // keeps the loop polling the existing clients.
                if (tcpListener.Pending())
                {
                    tcpClients.Add(tcpListener.AcceptTcpClient());
                }

                foreach (var tcpClient in tcpClients)
                {
                    if (ReadData(tcpClient.GetStream()) != string.Empty)
                    {
                        Console.WriteLine("Data received from device");
                        SendAcknowledgement(tcpClient);
                    }
                }
            }
        }

        public IPAddress Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public void Handshake()
        {
            var client = new TcpClient();
            client.Connect(new IPEndPoint(_address, 5055));
            while (!client.Connected)
            {
            }
            // The command is sent once; every later non-empty read is only reported.
            WriteData(client.GetStream(), "DNA+DNIO+STS");
            while (true)
            {
                if (ReadData(client.GetStream()) != string.Empty)
                {
                    Console.WriteLine("Response received from device");
                }
            }
        }

        private bool SendAcknowledgement(TcpClient client)
        {
            WriteData(client.GetStream(), "ACK");
            return true;
        }
    }
}
