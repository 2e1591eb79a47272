// Multiplayer: this process is the game's server, started from the menu; raw TCP sockets speaking the
// stand-in's line protocol (stubs/UnityEngine/NetworkTransport.cs) are the players who join it, or a second host
// is; for the Join list a second host serves the game.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkTests : GameTest, IDisposable
{
	readonly List<TcpClient> sockets = new List<TcpClient>();

	public void Dispose()
	{
		foreach (TcpClient s in sockets) s.Close();
		StandIn.Reset();
	}

	/// <summary>A player joins: it connects, says hello, and reads lines while the server runs frames.</summary>
	List<string> Join(int port, Func<List<string>, bool> until)
	{
		TcpClient t = new TcpClient();
		t.Connect(IPAddress.Loopback, port);
		sockets.Add(t);
		// An empty second field sends "hello" followed by a tab.
		Send(t, "hello", "");
		return Read(t, until);
	}
	/// <summary>One line of the protocol, its fields joined by tabs.</summary>
	static void Send(TcpClient t, params object[] fields)
	{
		// AutoFlush sends the line at once. "\n" is the line end on every platform.
		new StreamWriter(t.GetStream()) { AutoFlush = true, NewLine = "\n" }.WriteLine(string.Join("\t", fields));
	}
	static List<string> Read(TcpClient t, Func<List<string>, bool> until)
	{
		List<string> lines = new List<string>();
		StreamReader r = new StreamReader(t.GetStream());
		// Up to 200 rounds of one server frame plus 5 ms; lines are read only while bytes are
		// waiting, so an idle socket does not stop the frames.
		for (int i = 0; i < 200 && !until(lines); i++)
		{
			StandIn.Step();
			Thread.Sleep(5);
			while (t.Available > 0) lines.Add(r.ReadLine());
		}
		return lines;
	}

	static void StartLanServerForOneHuman()
	{
		Load("01MainMenu");
		Click("Change");
		// The add-human button is found by its tooltip rather than its text.
		StandIn.Click(StandIn.Widgets.First(w => w.tooltip == "Add a human opponent to the game").index);
		StandIn.Step();
		Click("Save and Return");
		Click("Advance Server Settings (Optional)");
		Click("This will be a LAN Server");
		Click("Save and Return");
		Click("Start A Game");
		Assert.True(Shows("Server Started"));
	}

	[Fact]
	public void TheServerAcceptsOnePlayerRefusesTheNextAndOneWhoJoinsAfterTheStart()
	{
		StartLanServerForOneHuman();
		List<string> first = Join(25001, l => l.Any(x => x.Contains("YouCanConnect")));
		Assert.StartsWith("welcome\tp:1,", first[0]);
		Assert.Contains(first, x => x.Contains("Server has accepted your connection!"));
		// The second player gets only a refuse line, carrying the error as its integer value.
		Assert.Equal(new[] { "refuse\t" + (int)NetworkConnectionError.TooManyConnectedPlayers }, Join(25001, l => l.Count > 0));

		Click("Start Game...");
		Assert.True(RunUntil(() => Game.inst.beginPlay, 30));
		// The first player leaves once play has begun; the late joiner is refused but is still
		// sent the game's instantiations and names.
		sockets[0].Close();
		StandIn.Run(0.5f);
		List<string> late = Join(25001, l => l.Any(x => x.Contains("YouCannotConnect")));
		Assert.Contains(late, x => x.Contains("Game has started! Sorry please find another server."));
		Assert.Contains(late, x => x.StartsWith("inst\tPlayer_"));
		Assert.Contains(late, x => x.Contains("DisplayThisName") && x.EndsWith("s:" + Game.inst.pprefsUserName));
	}

	[Fact]
	public void APlayerWhoLeavesTheLobbyFreesItsPlaceAndIsNotWaitedForAtTheStart()
	{
		StartLanServerForOneHuman();
		// Ann joins, announces herself as the game's client does, and leaves before the start
		List<string> ann = Join(25001, l => l.Any(x => x.Contains("YouCanConnect")));
		string[] accepted = ann.First(x => x.Contains("YouCanConnect")).Split('\t');
		// The fields come from the accept line (fields 1 and 2) and the welcome line's field 1, in
		// the order the game's client sends them.
		Send(sockets[0], "rpc", accepted[1], accepted[2], "AnnounceToServer", (int)RPCMode.Server, -1, "n:", ann[0].Split('\t')[1], "s:Ann");
		Assert.True(RunUntil(() => Shows("Ann has connected to me"), 2));
		sockets[0].Close();
		// The sleep between frames gives the closed socket time to reach the server.
		Assert.True(RunUntil(() => { Thread.Sleep(5); return Shows("Number of clients left to join: 1"); }, 2));

		// her place is free for the next, who leaves too; the game then starts without them
		Assert.Contains(Join(25001, l => l.Any(x => x.Contains("Connect\t"))), x => x.Contains("Server has accepted your connection!"));
		sockets[1].Close();
		StandIn.Run(0.5f);
		Click("Start Game...");
		Assert.True(RunUntil(() => Game.inst.beginPlay, 30), "the server waited for a player who had left");
	}

	/// <summary>A second host, another player on this machine, given these commands; its output goes to the list given.</summary>
	static Process AnotherHost(List<string> output, params string[] commands)
	{
		// host.dll from the test output, with a prefs file of its own so it shares no settings
		// with this process.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "host.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true };
		start.Environment["TW_PREFS"] = Path.Combine(Path.GetTempPath(), "tw_test_" + Guid.NewGuid().ToString("N") + ".txt");
		Process host = Process.Start(start);
		// Output arrives on another thread, hence the lock; null Data marks the end of the stream.
		host.OutputDataReceived += (o, e) => { if (output != null && e.Data != null) lock (output) output.Add(e.Data); };
		host.BeginOutputReadLine();
		foreach (string command in commands) host.StandardInput.WriteLine(command);
		return host;
	}

	/// <summary>Runs frames here, and as many in the other host, until the condition holds.</summary>
	static bool RunBothUntil(Process other, Func<bool> condition, float seconds)
	{
		// One "wait 0.02" per local frame keeps both hosts stepping 0.02 s at a time.
		return RunUntil(() => { other.StandardInput.WriteLine("wait 0.02"); Thread.Sleep(2); return condition(); }, seconds);
	}

	[Fact]
	public void AClientToldTheGameIsOverWhenTheServersTimeRunsOutShowsOutOfTime()
	{
		StartLanServerForOneHuman();
		List<string> output = new List<string>();
		Process client = AnotherHost(output, "click Join A Game", "click Switch To Local/LAN Game", "type 13 127.0.0.1", "click Connect To Server");
		try
		{
			Assert.True(RunBothUntil(client, () => Shows("has connected to me"), 20), "the client did not join");
			Click("Start Game...");
			Assert.True(RunBothUntil(client, () => Game.inst.runGameTimer, 30), "the game did not begin");
			CeaseFire();
			Game.inst.timeLeft = 2;
			Assert.True(RunBothUntil(client, () => Game.inst.gameOver, 5));
			// Runs both hosts 3 s more so the client receives the game over.
			RunBothUntil(client, () => false, 3);
			// Closing its input ends the client's commands, and it is then expected to exit within
			// 30 s.
			client.StandardInput.Close();
			Assert.True(client.WaitForExit(30000));
			client.WaitForExit(); // and its output read to the end
			Assert.Contains(output, l => l.Contains("<gameover_outoftime>"));
			Assert.DoesNotContain(output, l => l.Contains("<gameover_lastturret>"));
		}
		finally { if (!client.HasExited) client.Kill(); }
	}

	[Fact]
	public void TheJoinListShowsTheServersRegisteredWithTheMasterServer()
	{
		string file = Path.Combine(Path.GetTempPath(), "tw_ms_" + Guid.NewGuid().ToString("N") + ".txt");
		// Set before the second host starts; ProcessStartInfo copies this process's environment,
		// so both hosts use the same master server file.
		Environment.SetEnvironmentVariable("TW_MASTERSERVER", file);
		// another host on this machine, Bob's, serves an internet game for one human
		Process server = AnotherHost(null, "type 11 Bob", "click Change", "click 16", "click Save and Return", "click Start A Game", "wait 0.1");
		try
		{
			Load("01MainMenu");
			Click("Join A Game");
			Assert.True(RunUntil(() => { Thread.Sleep(10); return Shows("Bob's game, lvl: Canyons"); }, 10), "the join list did not show Bob's game");
			// One of two places taken.
			Assert.True(Shows("1/2"));
		}
		finally
		{
			server.StandardInput.Close();
			server.WaitForExit(10000);
			// Cleared so later tests use no master server file.
			Environment.SetEnvironmentVariable("TW_MASTERSERVER", null);
		}
	}
}
