using System;
using UnityEngine;

// The start: plays Unity's part for the game's scripts on the stand-in engine.
public static class Program
{
	public static int Main()
	{
		Console.WriteLine("Game starts");
		return 0;
	}
}
