/*
 * Output of one recognition call: the whole text and its confidence, plus one Character per
 * recognized symbol with its own confidence and bounding box.
 */
using System;

namespace Galtarix.FormXtra.Engine.Interface {

  public class Character {

    /// <summary>
    /// Values are stored as given, with no range check on confidence or box coordinates.
    /// </summary>
    public Character(char result, int confidence, int left, int top, int width, int height) {
      Result = result;
      Confidence = confidence;
      Left = left;
      Top = top;
      Width = width;
      Height = height;
    }

    public char Result { get; }

    public int Confidence { get; }

    public int Left { get; }

    public int Top { get; }

    public int Width { get; }

    public int Height { get; }

  }

  public class RecognitionResult {

    public RecognitionResult(string textResult, int confidence, Character[] characters) {
      TextResult = textResult;
      Confidence = confidence;
      // Characters must not be null, so a result with nothing recognized needs an empty array;
      // textResult, by contrast, may be null.
      Characters = characters ?? throw new ArgumentNullException(nameof(characters));
    }

    public string TextResult { get; }

    public int Confidence { get; }

    public Character[] Characters { get; }

  }

}
