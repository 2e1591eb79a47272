using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class LevelEventsTests : GameTest
{
	readonly ITestOutputHelper o;
	public LevelEventsTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Probe()
	{
		var sw = System.Diagnostics.Stopwatch.StartNew();
		StartGame();
		o.WriteLine("start " + sw.ElapsedMilliseconds + " frame " + Time.frameCount);
		BomberCommandLogic cmd = (BomberCommandLogic)UnityEngine.Object.FindObjectOfType(typeof(BomberCommandLogic));
		o.WriteLine("cmd " + (cmd != null));
		foreach (var c in CPUs) o.WriteLine(c.name + " " + c.transform.position);
		o.WriteLine("me " + GameObject.FindWithTag("Me").transform.position);
		bool b = RunUntil(() => GameObject.FindWithTag("Bomber") != null, 120);
		o.WriteLine("bomber " + b + " t " + Time.time + " ms " + sw.ElapsedMilliseconds);
		StandIn.TakeLog();
		for (int i = 0; i < 600; i++)
		{
			StandIn.Step();
			var bomb = GameObject.Find("Bomb(Clone)");
			var bx = GameObject.Find("BigExplosion(Clone)");
			foreach (var l in StandIn.TakeLog()) o.WriteLine(Time.time + " " + l);
			if (bx != null) { o.WriteLine("expl " + bx.transform.position); break; }
		}
		foreach (var c in CPUs) o.WriteLine(c.name + " " + ((CPUDamageControl)c.GetComponent(typeof(CPUDamageControl))).armour);
		o.WriteLine("ms " + sw.ElapsedMilliseconds);
	}
}
