// Stand-in for the check-recognition application: loads the check-usability engine through its
// IEngine, hands it the front and back image files of one check and prints the result entries.
using System;
using System.IO;
using Galtarix.CheckRecognition.Engine.Interface;
using Galtarix.CheckUsability;

namespace Galtarix.CheckRecognitionApp
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("Usage: Galtarix.CheckRecognitionApp FRONT_IMAGE BACK_IMAGE");
				return 2;
			}

			Engine engine = new Engine();
			try
			{
				IEngine checkEngine = engine;
				foreach (RecognitionResultEntry entry in checkEngine.Recognize(File.ReadAllBytes(args[0]), File.ReadAllBytes(args[1])))
				{
					Console.WriteLine($"{entry.Side} {entry.Key} = {entry.Value} (confidence {entry.Confidence}) box {entry.Left},{entry.Top} {entry.Width}x{entry.Height}");
				}
				return 0;
			}
			catch (ApplicationException ex)
			{
				Console.Error.WriteLine(ex.Message);
				return 1;
			}
			finally
			{
				engine.Dispose();
				Engine.Shutdown();
			}
		}
	}
}
