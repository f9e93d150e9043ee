/*
 * Lists the options for removing or uncovering boxes and combs in a field image, each with a
 * Description text; None is listed first, so it is the value 0 and the default.
 */
using System.ComponentModel;

namespace Galtarix.FormXtra.Engine.Interface {
  public enum BoxRemovalMode {
    [Description ("Do not remove boxes and/or combs.")]
    None,
    [Description ("Remove the box from the field image.")]
    RemoveBox,
    [Description ("Remove the box from the field image and clean area around the box.")]
    RemoveBoxAndAround,
    [Description ("Remove the combs from the field image.")]
    RemoveCombs,
    [Description ("Uncover boxed symbols in the field image.")]
    UncoverBoxedText,
    [Description ("Uncover spaced boxed symbols in the field image.")]
    UncoverSpacedBoxedText
  }
}
