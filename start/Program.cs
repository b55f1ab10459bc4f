// The start program: loads the menu, then reads commands, one a line, from standard input.
using System;

namespace GameStart {
	public static class Program {
		public static void Main(string[] args) {
			// A seed given as the first argument makes the floors the same each run.
			Boot.Init(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
			string line;
			while ((line = Console.ReadLine()) != null) {
				if (!Commands.Run(line))
					return;
			}
			// The end of input leaves the app as quit does.
			Commands.Quit();
		}
	}
}
