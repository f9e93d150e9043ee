// Stand-in for the Check Usability SDK and the Galtarix Image Framework: the native part of Module1
// (its Cu* and Pim* functions and the answer structures), only what the engine calls. Compiled into
// Galtarix.CheckUsability. It decodes the images to grey with StbImageSharp and fills the answer
// from what it measures in their pixels and byte counts.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using StbImageSharp;

// 32 image usability entries of 40 bytes, one per defect id: the id, the defect flag, then eight
// metrics, all ints.
internal unsafe struct CU_TASK_ANSWER_structure
{
	public fixed int Entries[32 * 10];
}

// The front and back task answers, then 13 field entries of 80 bytes from byte 2560, one per field
// id: left, top, right and bottom, then presence at byte 64, readability at 68 and writing style at
// 76, all ints.
internal unsafe struct CU_ANSWER_structure
{
	public CU_TASK_ANSWER_structure Front;
	public CU_TASK_ANSWER_structure Back;
	public fixed int Fields[13 * 20];
}

internal static unsafe partial class Module1
{
	// Bounds of a check image: its encoded size in bytes, and its size at 200 dpi, from 5.5 x 2.5
	// to 9 x 4.25 inches.
	private const int MINIMUM_COMPRESSED_SIZE = 1000;
	private const int MAXIMUM_COMPRESSED_SIZE = 100000;
	private const int MINIMUM_WIDTH = 1100;
	private const int MINIMUM_HEIGHT = 500;
	private const int MAXIMUM_WIDTH = 1800;
	private const int MAXIMUM_HEIGHT = 850;
	// Too light below 1 percent of black pixels, too dark above 50.
	private const int MINIMUM_BLACK_PERCENT = 1;
	private const int MAXIMUM_BLACK_PERCENT = 50;

	// Field properties: presence, readability and writing style.
	private static readonly int[] FieldProperties = { 1, 2, 4 };

	// The enabled field properties of each open session, as (field, property) pairs.
	private static readonly Dictionary<uint, HashSet<(int, int)>> _sessions = new Dictionary<uint, HashSet<(int, int)>>();
	private static uint _lastSession;

	// An image handle points to one of these.
	private class PimData
	{
		public int Width;
		public int Height;
		public int EncodedSize;
		public byte[] Grey;
	}

	internal static int PimInit()
	{
		return 1;
	}

	internal static void PimExit()
	{
	}

	// Returns a null handle when the data is no image.
	internal static void* PimLoadFromMemory(byte* data, int size)
	{
		ImageResult image;
		try
		{
			image = ImageResult.FromMemory(new ReadOnlySpan<byte>(data, size).ToArray(), ColorComponents.Grey);
		}
		catch (Exception)
		{
			return null;
		}
		PimData pim = new PimData { Width = image.Width, Height = image.Height, EncodedSize = size, Grey = image.Data };
		return GCHandle.ToIntPtr(GCHandle.Alloc(pim)).ToPointer();
	}

	internal static void PimDestroy(void* hpim)
	{
		GCHandle.FromIntPtr((IntPtr)hpim).Free();
	}

	internal static uint CuOpenSession()
	{
		_sessions.Add(++_lastSession, new HashSet<(int, int)>());
		return _lastSession;
	}

	internal static void CuCloseSession(uint hcu)
	{
		_sessions.Remove(hcu);
	}

	internal static void CuExit()
	{
		_sessions.Clear();
	}

	// Enables (value not 0) or disables a property of a field; an unknown session, field or
	// property answers 0.
	internal static int CuSetFieldProperty(uint hcu, int field, int property, int value)
	{
		if (!_sessions.TryGetValue(hcu, out HashSet<(int, int)> enabled) || field < 1 || field > 12 || Array.IndexOf(FieldProperties, property) < 0)
		{
			return 0;
		}
		if (value != 0)
		{
			enabled.Add((field, property));
		}
		else
		{
			enabled.Remove((field, property));
		}
		return 1;
	}

	// Fills the answer for the front and back images of one check; an unknown session answers 0.
	internal static int CuAnalyzeCheck(uint hcu, void* hpimFront, void* hpimBack, CU_ANSWER_structure* answer)
	{
		if (!_sessions.TryGetValue(hcu, out HashSet<(int, int)> enabled))
		{
			return 0;
		}
		PimData front = (PimData)GCHandle.FromIntPtr((IntPtr)hpimFront).Target;
		PimData back = (PimData)GCHandle.FromIntPtr((IntPtr)hpimBack).Target;

		*answer = default;
		AnalyzeImage(front, back, answer->Front.Entries);
		AnalyzeImage(back, front, answer->Back.Entries);

		// Nine equal bands of the front hold fields 1 to 9, three of the back fields 10 to 12.
		for (int field = 1; field <= 12; field++)
		{
			PimData image = field <= 9 ? front : back;
			int bands = field <= 9 ? 9 : 3;
			int band = field <= 9 ? field - 1 : field - 10;
			int* entry = answer->Fields + field * 20;
			entry[0] = 0;
			entry[1] = image.Height * band / bands;
			entry[2] = image.Width;
			entry[3] = image.Height * (band + 1) / bands;

			// Writing style (property 4) is not measured and stays 0.
			Measure(image, entry[1], entry[3], out int black, out int pixels, out int brightness, out int contrast);
			if (enabled.Contains((field, 1)))
			{
				entry[16] = pixels == 0 ? 0 : Math.Min(100, 1000 * black / pixels);
			}
			if (enabled.Contains((field, 2)))
			{
				entry[17] = contrast;
			}
		}
		return 1;
	}

	// Frees native memory, as the C++ delete operator does.
	internal static void delete(void* p)
	{
		Marshal.FreeHGlobal((IntPtr)p);
	}

	// Fills the defects that the pixels and byte count show; every other defect stays 0.
	private static void AnalyzeImage(PimData image, PimData other, int* entries)
	{
		for (int id = 0; id < 32; id++)
		{
			entries[id * 10] = id;
		}
		Measure(image, 0, image.Height, out int black, out int pixels, out int brightness, out int contrast);
		int blackPercent = pixels == 0 ? 0 : 100 * black / pixels;

		SetDefect(entries, 11, image.EncodedSize < MINIMUM_COMPRESSED_SIZE);
		SetDefect(entries, 12, image.EncodedSize > MAXIMUM_COMPRESSED_SIZE);
		SetDefect(entries, 1, image.Width < MINIMUM_WIDTH || image.Height < MINIMUM_HEIGHT);
		SetDefect(entries, 6, image.Width > MAXIMUM_WIDTH || image.Height > MAXIMUM_HEIGHT);
		SetDefect(entries, 9, blackPercent > MAXIMUM_BLACK_PERCENT);
		SetDefect(entries, 8, blackPercent < MINIMUM_BLACK_PERCENT, blackPercent, brightness, contrast);
		SetDefect(entries, 14, image.Width != other.Width || image.Height != other.Height,
			Math.Abs(image.Width - other.Width), Math.Abs(image.Height - other.Height));
	}

	private static void SetDefect(int* entries, int id, bool detected, params int[] metrics)
	{
		entries[id * 10 + 1] = detected ? 1 : 0;
		for (int i = 0; i < metrics.Length; i++)
		{
			entries[id * 10 + 2 + i] = metrics[i];
		}
	}

	// Counts the black pixels (darker than mid-grey) of rows top to bottom, and gives their mean
	// brightness and their contrast (darkest to lightest) in percent of white.
	private static void Measure(PimData image, int top, int bottom, out int black, out int pixels, out int brightness, out int contrast)
	{
		black = 0;
		pixels = (bottom - top) * image.Width;
		long sum = 0;
		int darkest = 255;
		int lightest = 0;
		for (int i = top * image.Width; i < bottom * image.Width; i++)
		{
			int grey = image.Grey[i];
			black += grey < 128 ? 1 : 0;
			sum += grey;
			darkest = Math.Min(darkest, grey);
			lightest = Math.Max(lightest, grey);
		}
		brightness = pixels == 0 ? 0 : (int)(sum * 100 / (255L * pixels));
		contrast = pixels == 0 ? 0 : (lightest - darkest) * 100 / 255;
	}
}
