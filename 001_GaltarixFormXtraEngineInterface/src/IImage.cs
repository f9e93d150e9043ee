/*
 * Raw bitmap passed to the engine: size, row stride, resolution, pixel format and pixel bytes, all
 * fixed at construction with no check that they agree with each other.
 */
using System;

namespace Galtarix.FormXtra.Engine.Interface {

  public enum PixelFormat {
    Format1bppIndexed = 0x30101,
    Format8bppIndexed = 0x30803,
    Format24bppRgb = 0x21808
  };

  public class Image {

    public Image(
      int width,
      int height,
      int stride,
      int dpi,
      PixelFormat pixelFormat,
      ArraySegment<byte> data) {
      Width = width;
      Height = height;
      Stride = stride;
      DPI = dpi;
      PixelFormat = pixelFormat;
      Data = data;
    }

    public int Width { get; }

    public int Height { get; }

    public int Stride { get; }

    public PixelFormat PixelFormat { get; }

    /// <summary>
    /// The segment refers to the caller's array, so the pixels are read in place and later writes
    /// to that array show through.
    /// </summary>
    public ArraySegment<byte> Data { get; }

    public int DPI { get; }

  }

}
