// Stand-in for the game's web servers (time, rank and coupon), HTTP on 127.0.0.1: time_check answers
// the Unix time in seconds and ':'; rank keeps the posted scores per event and answers the poster's
// ranking; coupon_check looks the code up in the coupon list below.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

public class GameServer : IDisposable
{
	static readonly Dictionary<string, int> Coupons = new Dictionary<string, int>
	{
		{ "WELCOME", 100 },
		{ "CARDGAME", 300 },
	};

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, Dictionary<string, int>> scores = new Dictionary<string, Dictionary<string, int>>();
	/// <summary>Seconds added to the clock, so that a run can come back "later".</summary>
	public long ClockOffset;
	public string Url { get; }

	public GameServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			string reply;
			try { reply = Answer(context.Request); }
			catch (Exception e) { context.Response.StatusCode = 400; reply = e.Message; }
			byte[] body = System.Text.Encoding.UTF8.GetBytes(reply);
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	string Answer(HttpListenerRequest request)
	{
		switch (request.Url.AbsolutePath)
		{
			case "/time_check":
				return (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset) + ":";
			case "/rank":
				var post = JObject.Parse(new StreamReader(request.InputStream).ReadToEnd());
				string id = (string)post["id"] ?? "", ev = (string)post["event"];
				int score = Convert.ToInt32((string)post["score"]);
				lock (scores)
				{
					if (!scores.ContainsKey(ev)) scores[ev] = new Dictionary<string, int>();
					var board = scores[ev];
					if (!board.ContainsKey(id) || board[id] < score) board[id] = score;
					int ranking = 1 + board.Count(p => p.Value > board[id]);
					return "{\"ranking\":" + ranking + "}";
				}
			case "/coupon_check":
				string code = request.QueryString["code"] ?? "";
				return Coupons.TryGetValue(code, out int gems) ? "{\"gems\":" + gems + "}" : " -1";
			default:
				throw new InvalidOperationException("unknown path " + request.Url.AbsolutePath);
		}
	}

	public void Dispose() { listener.Close(); }
}
