// Stand-in for the game's master server: a console program on port 49610 that speaks the game's
// packets. It keeps the games that said they serve, with their address as it sees it, tells each
// game that is not a server about them, and introduces a client to the server it asks for.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.Networking;

public class MasterServer {
	private const int PORT = 49610;

	public static void Main(string[] args) {
		NetworkTransport.Init();
		ConnectionConfig config = new ConnectionConfig();
		int channelID = config.AddChannel(QosType.ReliableSequenced);
		int hostID = NetworkTransport.AddHost(new HostTopology(config, 64), PORT);
		List<int> servers = new List<int>();
		Console.Out.WriteLine("Master server listening on port " + PORT);

		byte[] bytes = new byte[1024];
		while (true) {
			int outHostID, connectionID, outChannelID, receivedSize;
			byte error;
			NetworkEventType received = NetworkTransport.Receive(out outHostID, out connectionID, out outChannelID, bytes, bytes.Length, out receivedSize, out error);
			if (received == NetworkEventType.Nothing) {
				Thread.Sleep(5);
				continue;
			}
			string ip;
			int port;
			NetworkTransport.GetConnectionInfo(hostID, connectionID, out ip, out port, out error);
			if (received == NetworkEventType.ConnectEvent) {
				Console.Out.WriteLine("Game connected from " + ip + ":" + port);
				continue;
			}

			Buffer packet = new Buffer(bytes);
			PacketCode code = (PacketCode)packet.readInt();
			if (code == PacketCode.isServer) {
				if (packet.readBool()) {
					servers.Add(connectionID);
					Console.Out.WriteLine("Game at " + ip + ":" + port + " is a server");
				} else {
					Console.Out.WriteLine("Game at " + ip + ":" + port + " is a client");
					foreach (int server in servers) {
						string serverIP;
						int serverPort;
						NetworkTransport.GetConnectionInfo(hostID, server, out serverIP, out serverPort, out error);
						Buffer available = new Buffer(PacketCode.ServerAvailable);
						available.writeString(serverIP);
						available.writeInt(serverPort);
						NetworkTransport.Send(hostID, connectionID, channelID, available.getArray(), available.getLength(), out error);
						Console.Out.WriteLine("Told it of the server at " + serverIP + ":" + serverPort);
					}
				}
			} else if (code == PacketCode.tellServer) {
				string serverIP = packet.readString();
				int serverPort = packet.readInt();
				foreach (int server in servers) {
					string knownIP;
					int knownPort;
					NetworkTransport.GetConnectionInfo(hostID, server, out knownIP, out knownPort, out error);
					if (knownIP == serverIP && knownPort == serverPort) {
						Buffer tell = new Buffer(PacketCode.tellClient);
						tell.writeString(ip);
						tell.writeInt(port);
						NetworkTransport.Send(hostID, server, channelID, tell.getArray(), tell.getLength(), out error);
						Console.Out.WriteLine("Told the server at " + serverIP + ":" + serverPort + " of the client at " + ip + ":" + port);
					}
				}
			}
		}
	}
}
