// The engine's part of the start: builds the first scene's object and runs the frame loop on the Unity stand-in.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.WriteLine("host: the boot is not built yet");
			return 0;
		}
	}
}
