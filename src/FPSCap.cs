using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

[Serializable]
public class FPSCap : MonoBehaviour
{
	private const int maxFPS = 30;

	private Stopwatch frameTimer = Stopwatch.StartNew();

	// enabled from Game.CapCPU: sleep out the rest of each frame
	public void Update()
	{
		// The budget is 1000 / 30 = 33 ms per frame; only the remainder is slept, nothing when the
		// frame already took longer.
		int wait = 1000 / maxFPS - (int)frameTimer.ElapsedMilliseconds;
		if (wait > 0)
			Thread.Sleep(wait);
		frameTimer.Restart();
	}
}
