/*
 * One recognition call: an Image and its RecognitionSettings go in, and recognized text with
 * per-character detail comes out.
 */
namespace Galtarix.FormXtra.Engine.Interface {

  public interface IEngine {

    RecognitionResult Recognize(Image image, RecognitionSettings settings);

  }

}
