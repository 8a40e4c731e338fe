// Stand-in for the game server's HTTP front: POST /<method> with the request's JSON as the body; the answer is {"ErrorKey", "Data"}.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GameServer
{
	public class Server
	{
		private TcpListener listener;

		private Game game;

		/// <summary>The loopback port bound by Start.</summary>
		public int port { get; private set; }

		public string url
		{
			get { return "http://127.0.0.1:" + port + "/"; }
		}

		/// <summary>Starts on the loopback port (0 = a free one) with a fresh state from the seed beside the program, or the given one.</summary>
		public void Start(int port, string seed = null)
		{
			game = new Game(seed ?? File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			this.port = ((IPEndPoint)listener.LocalEndpoint).Port;
			TcpListener current = listener;
			Task.Run(() => Accept(current));
		}

		public void Stop()
		{
			if (listener != null)
			{
				listener.Stop();
				listener = null;
			}
		}

		private async Task Accept(TcpListener current)
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await current.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Serve(client));
			}
		}

		private void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					string method;
					string body;
					if (!ReadRequest(stream, out method, out body))
					{
						return;
					}
					string reply = JsonConvert.SerializeObject(game.Call(method, body));
					byte[] content = Encoding.UTF8.GetBytes(reply);
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(content, 0, content.Length);
				}
				catch (IOException)
				{
				}
			}
		}

		/// <summary>Reads the request line, the headers and a body of Content-Length bytes; the path names the method.</summary>
		private static bool ReadRequest(Stream stream, out string method, out string body)
		{
			method = null;
			body = null;
			MemoryStream head = new MemoryStream();
			int b;
			while ((b = stream.ReadByte()) >= 0)
			{
				head.WriteByte((byte)b);
				long n = head.Length;
				byte[] h = head.GetBuffer();
				if (n >= 4 && h[n - 4] == '\r' && h[n - 3] == '\n' && h[n - 2] == '\r' && h[n - 1] == '\n')
				{
					break;
				}
			}
			string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
			string[] requestLine = lines[0].Split(' ');
			if (requestLine.Length < 2)
			{
				return false;
			}
			method = Uri.UnescapeDataString(requestLine[1].Trim('/'));
			int length = 0;
			foreach (string line in lines)
			{
				if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
				{
					length = int.Parse(line.Substring("Content-Length:".Length).Trim());
				}
			}
			byte[] data = new byte[length];
			int read = 0;
			while (read < length)
			{
				int got = stream.Read(data, read, length - read);
				if (got <= 0)
				{
					return false;
				}
				read += got;
			}
			body = Encoding.UTF8.GetString(data);
			return true;
		}
	}
}
