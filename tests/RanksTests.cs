using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class RanksTests : GameTest
{
	static int FreePort()
	{
		// Port 0 lets the system pick a free port, and stopping the listener at once leaves an
		// address that refuses connections.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	static void OpenRanksAndWait()
	{
		Load("01MainMenu");
		Click("Ranks");
		// Polls for up to 500 frames, about five seconds with the sleeps, until the first rank
		// line is filled. It then draws one more frame so Shows can see the result.
		for (int i = 0; i < 500 && Game.inst.rankStr[0] == ""; i++) { StandIn.Step(); Thread.Sleep(10); }
		StandIn.Step();
	}

	[Fact]
	public void WithTheScoreboardStandInTheRanksTabShowsTheUsersStats()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "TurretWars.csproj"))) dir = Path.GetDirectoryName(dir);
		string dll = Path.Combine(dir, "stubs", "Scoreboard", "bin", new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "Scoreboard.dll");
		Process server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" 0") { RedirectStandardOutput = true });
		try
		{
			string url = server.StandardOutput.ReadLine().Split(' ')[3];
			new HttpClient().GetStringAsync(url + "post_score_20.asp?score=1234&userid=&shotsfired=4&directhits=1").Wait();
			Environment.SetEnvironmentVariable("HTTP_PROXY", url);
			OpenRanksAndWait();
			Assert.Equal("@", Game.inst.rankStr[Game.inst.rankStr.Length - 1]);
			Assert.True(Shows("TOT.SCORE"));
			Assert.True(Shows(".....1234"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("HTTP_PROXY", null);
			server.Kill();
		}
	}

	[Fact]
	public void WithNoScoreboardTheRanksReadUnableToConnect()
	{
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + FreePort() + "/");
		try
		{
			OpenRanksAndWait();
			Assert.Equal("Unable to connect to the server", Game.inst.rankStr[0]);
		}
		finally { Environment.SetEnvironmentVariable("HTTP_PROXY", null); }
	}
}
