/*
 * Choices for removing ruling lines from a field image; each Description repeats the member name,
 * and None is 0 and the default.
 */
using System.ComponentModel;

namespace Galtarix.FormXtra.Engine.Interface {

  public enum LineRemovalMode {
    [Description ("None")]
    None,
    [Description ("VerticalLines")]
    VerticalLines,
    [Description ("HorizontalLines")]
    HorizontalLines,
    [Description ("VerticalAndHorizontalLines")]
    VerticalAndHorizontalLines,
    [Description ("VerticalAndHorizontalDashLines")]
    VerticalAndHorizontalDashLines
  }

}
