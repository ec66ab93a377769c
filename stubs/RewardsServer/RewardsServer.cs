// Stand-in for the game's rewards server (get_code.php, redeem_code.php, get_coins.php), plain-text HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class RewardsServer
{
	const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

	readonly object gate = new object();
	readonly Dictionary<string, int> unpaid = new Dictionary<string, int>(); // every issued code -> redemptions not yet paid
	readonly HashSet<string> pairs = new HashSet<string>();                  // redeemed pairs, either order
	readonly Random random = new Random();
	readonly int requestedPort;
	TcpListener listener;

	public RewardsServer(int port) { requestedPort = port; }

	public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	public void Start()
	{
		listener = new TcpListener(IPAddress.Loopback, requestedPort);
		listener.Start();
		Task.Run(AcceptLoop);
	}

	public void Stop() { listener.Stop(); }

	async Task AcceptLoop()
	{
		while (true)
		{
			TcpClient client;
			try { client = await listener.AcceptTcpClientAsync(); }
			catch (Exception) { return; } // stopped
			_ = Task.Run(() => Serve(client));
		}
	}

	void Serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string requestLine = reader.ReadLine() ?? "";
				while (!string.IsNullOrEmpty(reader.ReadLine())) { } // skip headers
				string[] parts = requestLine.Split(' ');
				string target = parts.Length > 1 ? parts[1] : "";
				int status;
				string body = Handle(target, out status);
				byte[] content = Encoding.ASCII.GetBytes(body);
				string head = "HTTP/1.1 " + (status == 200 ? "200 OK" : "404 Not Found") + "\r\n" +
					"Content-Type: text/plain\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
				byte[] headBytes = Encoding.ASCII.GetBytes(head);
				stream.Write(headBytes, 0, headBytes.Length);
				stream.Write(content, 0, content.Length);
			}
			catch (IOException) { }
		}
	}

	// target is "/path?query" (origin form) or "http://host/path?query" (proxy form).
	string Handle(string target, out int status)
	{
		int q = target.IndexOf('?');
		string path = q < 0 ? target : target.Substring(0, q);
		string page = path.Substring(path.LastIndexOf('/') + 1);
		Dictionary<string, string> query = new Dictionary<string, string>();
		if (q >= 0)
			foreach (string pair in target.Substring(q + 1).Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0)
					query[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1)).Trim().ToUpperInvariant();
			}
		string mine, friend;
		query.TryGetValue("mine", out mine);
		query.TryGetValue("friend", out friend);
		status = 200;
		lock (gate)
		{
			switch (page)
			{
				case "get_code.php": return NewCode();
				case "redeem_code.php": return Redeem(mine ?? "", friend ?? "");
				case "get_coins.php": return TakeCoins(mine ?? "").ToString();
			}
		}
		status = 404;
		return "not found";
	}

	string NewCode()
	{
		string code;
		do
		{
			char[] chars = new char[8];
			for (int i = 0; i < chars.Length; i++)
				chars[i] = Alphabet[random.Next(Alphabet.Length)];
			code = new string(chars);
		} while (unpaid.ContainsKey(code));
		unpaid[code] = 0;
		return code;
	}

	// "1" when redeemed; "0" + a reason the game shows after "ERROR IN CODE REDEMPTION: ".
	string Redeem(string mine, string friend)
	{
		if (!unpaid.ContainsKey(mine)) return "0YOUR CODE IS UNKNOWN";
		if (!unpaid.ContainsKey(friend)) return "0UNKNOWN CODE";
		if (mine == friend) return "0THIS IS YOUR OWN CODE";
		string key = string.CompareOrdinal(mine, friend) < 0 ? mine + "|" + friend : friend + "|" + mine;
		if (!pairs.Add(key)) return "0CODE ALREADY REDEEMED";
		unpaid[mine]++;
		unpaid[friend]++;
		return "1";
	}

	int TakeCoins(string mine)
	{
		int count;
		if (!unpaid.TryGetValue(mine, out count)) return 0;
		unpaid[mine] = 0;
		return count;
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		RewardsServer server = new RewardsServer(args.Length > 0 ? int.Parse(args[0]) : 8085);
		server.Start();
		Console.WriteLine("listening on 127.0.0.1:" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}
}
