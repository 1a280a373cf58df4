// Does the engine's part for the game: builds the Main scene, runs frames and plays one round as a player
// would (see Round), printing what the game did. Exit code 0 when the round came back to the home screen.
// PlayerPrefs live in PlayerPrefs.txt in the working folder, deleted first so that every run is the same.
using System;
using System.IO;
using System.Text;

public static class Program
{
	public static int Main()
	{
		TextWriter output = Console.Out;
		// The stand-ins also write to the console (events, ads, logs); of that, only warnings and errors are kept.
		Console.SetOut(new WarningsOnly(output));
		bool home;
		try
		{
			home = Round.Play(output, "PlayerPrefs.txt");
		}
		finally
		{
			Console.SetOut(output);
		}
		output.WriteLine(home ? "back on the home screen: round complete" : "the round did not come back to the home screen");
		return home ? 0 : 1;
	}

	sealed class WarningsOnly : TextWriter
	{
		readonly TextWriter _output;

		public WarningsOnly(TextWriter output) { _output = output; }

		public override Encoding Encoding { get { return _output.Encoding; } }

		public override void WriteLine(string value)
		{
			if (value != null && (value.StartsWith("Error: ") || value.StartsWith("Warning: ")))
				_output.WriteLine("engine " + value);
		}
	}
}
