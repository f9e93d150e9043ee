/*
 * Bit values for recognition languages; All ORs the six languages into 0x3F.
 */
namespace Galtarix.FormXtra.Engine.Interface {

  public enum Language { None = 0, English = 0x01, German = 0x02, French = 0x04, Russian = 0x08, BrazilianPortuguese = 0x10, LatinAmericanSpanish = 0x20, All = English|German|French|Russian|BrazilianPortuguese|LatinAmericanSpanish };

}
