// Stand-in for the field-recognition engine (Galtarix.FormXtra.Engine), whose assembly is not part
// of this project; compiled into the host. It reads no glyphs: it finds the ink in the field image
// and answers one '?' with confidence 0 for each run of adjacent columns that hold ink, boxed by
// that run's ink.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Galtarix.FormXtra.Engine.Interface;

namespace Galtarix.FormXtra.Engine
{
    public static class AppConfigReader
    {
        /// <summary>
        /// Reads the FieldReaderCacheSize setting of the host's App.config.
        /// </summary>
        public static int GetFieldReaderCacheSize()
        {
            return int.Parse(ConfigurationManager.AppSettings["FieldReaderCacheSize"]);
        }
    }

    public class Engine : IEngine
    {
        public RecognitionResult Recognize(Image image, RecognitionSettings settings)
        {
            var characters = new List<Character>();
            int left = -1, top = 0, bottom = 0;
            // The column past the right edge holds no ink, which closes a run that touches the edge.
            for (var x = 0; x <= image.Width; x++)
            {
                int inkTop = -1, inkBottom = -1;
                for (var y = 0; x < image.Width && y < image.Height; y++)
                {
                    if (IsInk(image, x, y))
                    {
                        if (inkTop < 0)
                            inkTop = y;
                        inkBottom = y;
                    }
                }

                if (inkTop >= 0 && left < 0)
                {
                    left = x;
                    top = inkTop;
                    bottom = inkBottom;
                }
                else if (inkTop >= 0)
                {
                    top = Math.Min(top, inkTop);
                    bottom = Math.Max(bottom, inkBottom);
                }
                else if (left >= 0)
                {
                    characters.Add(new Character('?', 0, left, top, x - left, bottom - top + 1));
                    left = -1;
                }
            }
            return new RecognitionResult(string.Concat(characters.Select(c => c.Result)), 0, characters.ToArray());
        }

        /// <summary>
        /// A pixel darker than mid-grey is ink; an 8bpp index is taken as its grey level, and a 0
        /// bit of 1bpp is black.
        /// </summary>
        private static bool IsInk(Image image, int x, int y)
        {
            var data = image.Data.Array;
            var row = image.Data.Offset + y * image.Stride;
            switch (image.PixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                    return (data[row + x / 8] & (0x80 >> (x % 8))) == 0;
                case PixelFormat.Format8bppIndexed:
                    return data[row + x] < 128;
                case PixelFormat.Format24bppRgb:
                    return data[row + 3 * x] + data[row + 3 * x + 1] + data[row + 3 * x + 2] < 3 * 128;
                default:
                    throw new NotSupportedException($"Pixel format {image.PixelFormat} is not supported.");
            }
        }
    }
}
