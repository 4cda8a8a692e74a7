// Stand-in for Unity's NetworkTransport over real UDP. Each datagram holds a kind (connect, accept
// or data), the sender's and the receiver's connection ids, then the bytes sent. Sends to a peer
// that is not there are dropped and the socket's errors about them ignored.
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine.Networking {
	public enum QosType {
		ReliableSequenced
	}

	public enum NetworkEventType {
		DataEvent,
		ConnectEvent,
		DisconnectEvent,
		Nothing
	}

	public class ConnectionConfig {
		private byte channels;

		public byte AddChannel(QosType value) {
			return channels++;
		}
	}

	public class HostTopology {
		public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections) {}
	}

	public static class NetworkTransport {
		private const byte CONNECT = 0, ACCEPT = 1, DATA = 2;

		private class Connection {
			public IPEndPoint remote;
			public int remoteId;
			public bool connected;
			public List<byte[]> pending = new List<byte[]>();
		}

		private class Host {
			public Socket socket;
			public List<Connection> connections = new List<Connection>();
			public Queue<KeyValuePair<int, byte[]>> events = new Queue<KeyValuePair<int, byte[]>>();
		}

		private static List<Host> hosts = new List<Host>();

		public static void Init() {}

		public static void Shutdown() {
			foreach (Host host in hosts) host.socket.Close();
			hosts.Clear();
		}

		/// <summary>
		/// Binds the port, or any free port when it is taken, and returns the host id.
		/// </summary>
		public static int AddHost(HostTopology topology, int port) {
			Host host = new Host();
			host.socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			host.socket.ReceiveBufferSize = 1 << 20;
			try {
				host.socket.Bind(new IPEndPoint(IPAddress.Any, port));
			} catch (SocketException) {
				host.socket.Bind(new IPEndPoint(IPAddress.Any, 0));
			}
			hosts.Add(host);
			return hosts.Count - 1;
		}

		/// <summary>
		/// Every call opens a new connection; its id, counted from 1, is returned at once and the
		/// ConnectEvent comes when the peer answers.
		/// </summary>
		public static int Connect(int hostId, string address, int port, int exceptionConnectionId, out byte error) {
			error = 0;
			Host host = hosts[hostId];
			Connection connection = new Connection();
			connection.remote = new IPEndPoint(IPAddress.Parse(address), port);
			host.connections.Add(connection);
			int id = host.connections.Count;
			SendDatagram(host, connection.remote, CONNECT, id, 0, new byte[0], 0);
			return id;
		}

		/// <summary>
		/// What is sent on a connection still being connected goes once it is connected.
		/// </summary>
		public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error) {
			error = 0;
			Host host = hosts[hostId];
			Connection connection = host.connections[connectionId - 1];
			byte[] bytes = new byte[size];
			System.Array.Copy(buffer, bytes, size);
			if (connection.connected) {
				SendDatagram(host, connection.remote, DATA, connectionId, connection.remoteId, bytes, size);
			} else {
				connection.pending.Add(bytes);
			}
			return true;
		}

		/// <summary>
		/// One event a call, from any host.
		/// </summary>
		public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error) {
			hostId = connectionId = channelId = receivedSize = 0;
			error = 0;
			for (int i = 0; i < hosts.Count; i++) {
				ReadDatagrams(hosts[i]);
				if (hosts[i].events.Count > 0) {
					KeyValuePair<int, byte[]> received = hosts[i].events.Dequeue();
					hostId = i;
					connectionId = received.Key;
					if (received.Value == null) return NetworkEventType.ConnectEvent;
					receivedSize = System.Math.Min(bufferSize, received.Value.Length);
					System.Array.Copy(received.Value, buffer, receivedSize);
					return NetworkEventType.DataEvent;
				}
			}
			return NetworkEventType.Nothing;
		}

		/// <summary>
		/// The address and port of the peer, as this host sees them.
		/// </summary>
		public static void GetConnectionInfo(int hostId, int connectionId, out string address, out int port, out byte error) {
			error = 0;
			IPEndPoint remote = hosts[hostId].connections[connectionId - 1].remote;
			address = remote.Address.ToString();
			port = remote.Port;
		}

		private static void ReadDatagrams(Host host) {
			byte[] datagram = new byte[65536];
			while (host.socket.Available > 0) {
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				int length;
				try {
					length = host.socket.ReceiveFrom(datagram, ref from);
				} catch (SocketException) {
					continue;
				}
				if (length < 9) continue;
				int sender = System.BitConverter.ToInt32(datagram, 1);
				int receiver = System.BitConverter.ToInt32(datagram, 5);
				if (datagram[0] == CONNECT) {
					Connection connection = new Connection();
					connection.remote = (IPEndPoint)from;
					connection.remoteId = sender;
					connection.connected = true;
					host.connections.Add(connection);
					host.events.Enqueue(new KeyValuePair<int, byte[]>(host.connections.Count, null));
					SendDatagram(host, connection.remote, ACCEPT, host.connections.Count, sender, new byte[0], 0);
				} else if (receiver >= 1 && receiver <= host.connections.Count) {
					Connection connection = host.connections[receiver - 1];
					if (datagram[0] == ACCEPT && !connection.connected) {
						connection.remoteId = sender;
						connection.connected = true;
						host.events.Enqueue(new KeyValuePair<int, byte[]>(receiver, null));
						foreach (byte[] bytes in connection.pending) {
							SendDatagram(host, connection.remote, DATA, receiver, sender, bytes, bytes.Length);
						}
						connection.pending.Clear();
					} else if (datagram[0] == DATA) {
						byte[] bytes = new byte[length - 9];
						System.Array.Copy(datagram, 9, bytes, 0, bytes.Length);
						host.events.Enqueue(new KeyValuePair<int, byte[]>(receiver, bytes));
					}
				}
			}
		}

		private static void SendDatagram(Host host, IPEndPoint remote, byte kind, int sender, int receiver, byte[] bytes, int size) {
			byte[] datagram = new byte[9 + size];
			datagram[0] = kind;
			System.BitConverter.GetBytes(sender).CopyTo(datagram, 1);
			System.BitConverter.GetBytes(receiver).CopyTo(datagram, 5);
			System.Array.Copy(bytes, 0, datagram, 9, size);
			try {
				host.socket.SendTo(datagram, remote);
			} catch (SocketException) {
			}
		}
	}
}
