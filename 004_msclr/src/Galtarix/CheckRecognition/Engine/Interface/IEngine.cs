// A result entry's characters are the field-recognition interface's Character class.
global using Character = Galtarix.FormXtra.Engine.Interface.Character;

using System;

namespace Galtarix.CheckRecognition.Engine.Interface
{
	// The side of the check that a result entry belongs to.
	public enum PageSide
	{
		Front,
		Back
	}

	// One finding of a check recognition engine: its key and value with their confidence, and its
	// box on the page side.
	public class RecognitionResultEntry
	{
		public RecognitionResultEntry(PageSide side, string key, string value, int confidence, int left, int top, int width, int height, Character[] characters)
		{
			Side = side;
			Key = key;
			Value = value;
			Confidence = confidence;
			Left = left;
			Top = top;
			Width = width;
			Height = height;
			// Characters must not be null; pass an empty array when nothing was recognized.
			Characters = characters ?? throw new ArgumentNullException(nameof(characters));
		}

		public PageSide Side { get; }

		public string Key { get; }

		public string Value { get; }

		public int Confidence { get; }

		public int Left { get; }

		public int Top { get; }

		public int Width { get; }

		public int Height { get; }

		public Character[] Characters { get; }
	}

	// Implemented by each engine that the check recognition application loads.
	public interface IEngine
	{
		// Takes the encoded front and back images of one check and returns its result entries.
		RecognitionResultEntry[] Recognize(byte[] frontImage, byte[] backImage);
	}
}
