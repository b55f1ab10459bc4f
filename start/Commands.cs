// The typed commands: click NAME, tap X Y, wait [SECONDS], show [NAME], quit.
namespace GameStart {
	public static class Commands {
		// Long enough for a step, an attack or a scene load to finish.
		public const float StepSeconds = 2f;

		// Runs one command line; false when the program should end.
		public static bool Run(string line) {
			return line.Trim() != "quit";
		}
	}
}
