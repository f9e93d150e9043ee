/*
 * Holds the string keys of result entries in two groups: image usability names with the page
 * prefixes they combine with, and field names with the suffixes they combine with. Each group has
 * its own Key, and in both the first argument goes before the dot. Constants are sorted
 * alphabetically, so prefixes and suffixes sit among the names.
 */
namespace Galtarix.CheckRecognition.Engine.Interface
{
	// Names of the result entries. Each constant is its own name; Key joins a prefix and a name, or
	// a field and a suffix, with a dot, as in PAGE_FRONT.SKEW or FIELD_DATE.PRESENCE.
	public static class ResultKeys
	{
		/// <summary>
		/// Defect names, VALUE_ names and the two page prefixes. Key(PREFIX_PAGE_BACK,
		/// VALUE_OUT_OF_FOCUS_SCORE) gives "PAGE_BACK.VALUE_OUT_OF_FOCUS_SCORE".
		/// </summary>
		public static class ImageUsability
		{
			public const string BELOW_MINIMUM_COMPRESSED_SIZE = "BELOW_MINIMUM_COMPRESSED_SIZE";
			public const string DOCUMENT_FRAMING_ERROR = "DOCUMENT_FRAMING_ERROR";
			public const string EXCEEDS_MAXIMUM_COMPRESSED_SIZE = "EXCEEDS_MAXIMUM_COMPRESSED_SIZE";
			public const string EXCESSIVE_SPOT_NOISE = "EXCESSIVE_SPOT_NOISE";
			public const string FOLD_OR_TORN_CORNERS = "FOLD_OR_TORN_CORNERS";
			public const string FOLD_OR_TORN_EDGES = "FOLD_OR_TORN_EDGES";
			public const string FRONT_REAR_DIMENSION_MISMATCH = "FRONT_REAR_DIMENSION_MISMATCH";
			public const string HORIZONTAL_STREAKS = "HORIZONTAL_STREAKS";
			public const string OUT_OF_FOCUS = "OUT_OF_FOCUS";
			public const string OVERSIZE_IMAGE = "OVERSIZE_IMAGE";
			public const string PARTIAL_IMAGE = "PARTIAL_IMAGE";
			public const string PIGGYBACK_DOCUMENT = "PIGGYBACK_DOCUMENT";
			/// <summary>
			/// Unlike the other constants, the prefixes drop their PREFIX_ part: PREFIX_PAGE_BACK
			/// is "PAGE_BACK", so a key never contains the word PREFIX.
			/// </summary>
			public const string PREFIX_PAGE_BACK = "PAGE_BACK";
			public const string PREFIX_PAGE_FRONT = "PAGE_FRONT";
			/// <summary>
			/// SKEW and SKEW_ANGLE are separate names and give separate keys, such as
			/// PAGE_FRONT.SKEW and PAGE_FRONT.SKEW_ANGLE.
			/// </summary>
			public const string SKEW = "SKEW";
			public const string SKEW_ANGLE = "SKEW_ANGLE";
			public const string TOO_DARK = "TOO_DARK";
			public const string TOO_LIGHT = "TOO_LIGHT";
			public const string UNDERSIZE_IMAGE = "UNDERSIZE_IMAGE";
			public const string VALUE_CORNER_LEFT_BOTTOM_HEIGHT = "VALUE_CORNER_LEFT_BOTTOM_HEIGHT";
			public const string VALUE_CORNER_LEFT_BOTTOM_WIDTH = "VALUE_CORNER_LEFT_BOTTOM_WIDTH";
			public const string VALUE_CORNER_LEFT_TOP_HEIGHT = "VALUE_CORNER_LEFT_TOP_HEIGHT";
			public const string VALUE_CORNER_LEFT_TOP_WIDTH = "VALUE_CORNER_LEFT_TOP_WIDTH";
			public const string VALUE_CORNER_RIGHT_BOTTOM_HEIGHT = "VALUE_CORNER_RIGHT_BOTTOM_HEIGHT";
			public const string VALUE_CORNER_RIGHT_BOTTOM_WIDTH = "VALUE_CORNER_RIGHT_BOTTOM_WIDTH";
			public const string VALUE_CORNER_RIGHT_TOP_HEIGHT = "VALUE_CORNER_RIGHT_TOP_HEIGHT";
			public const string VALUE_CORNER_RIGHT_TOP_WIDTH = "VALUE_CORNER_RIGHT_TOP_WIDTH";
			public const string VALUE_EDGE_BOTTOM_HEIGHT = "VALUE_EDGE_BOTTOM_HEIGHT";
			public const string VALUE_EDGE_BOTTOM_WIDTH = "VALUE_EDGE_BOTTOM_WIDTH";
			public const string VALUE_EDGE_LEFT_HEIGHT = "VALUE_EDGE_LEFT_HEIGHT";
			public const string VALUE_EDGE_LEFT_WIDTH = "VALUE_EDGE_LEFT_WIDTH";
			public const string VALUE_EDGE_RIGHT_HEIGHT = "VALUE_EDGE_RIGHT_HEIGHT";
			public const string VALUE_EDGE_RIGHT_WIDTH = "VALUE_EDGE_RIGHT_WIDTH";
			public const string VALUE_EDGE_TOP_HEIGHT = "VALUE_EDGE_TOP_HEIGHT";
			public const string VALUE_EDGE_TOP_WIDTH = "VALUE_EDGE_TOP_WIDTH";
			public const string VALUE_FRAMING_BOTTOM_HEIGHT = "VALUE_FRAMING_BOTTOM_HEIGHT";
			/// <summary>
			/// Framing has one width or height per side rather than both, as the edges have, so it
			/// has four names.
			/// </summary>
			public const string VALUE_FRAMING_LEFT_WIDTH = "VALUE_FRAMING_LEFT_WIDTH";
			public const string VALUE_FRAMING_RIGHT_WIDTH = "VALUE_FRAMING_RIGHT_WIDTH";
			public const string VALUE_FRAMING_TOP_HEIGHT = "VALUE_FRAMING_TOP_HEIGHT";
			public const string VALUE_FRONT_REAR_MISMATCH_HEIGHT = "VALUE_FRONT_REAR_MISMATCH_HEIGHT";
			public const string VALUE_FRONT_REAR_MISMATCH_WIDTH = "VALUE_FRONT_REAR_MISMATCH_WIDTH";
			public const string VALUE_OUT_OF_FOCUS_SCORE = "VALUE_OUT_OF_FOCUS_SCORE";
			public const string VALUE_PARTIAL_IMAGE_LEFT_CONF = "VALUE_PARTIAL_IMAGE_LEFT_CONF";
			public const string VALUE_PARTIAL_IMAGE_RIGHT_CONF = "VALUE_PARTIAL_IMAGE_RIGHT_CONF";
			public const string VALUE_PERCENT_BLACK_PIXELS = "VALUE_PERCENT_BLACK_PIXELS";
			public const string VALUE_PERCENT_IMAGE_BRIGHTNESS = "VALUE_PERCENT_IMAGE_BRIGHTNESS";
			public const string VALUE_PERCENT_IMAGE_CONTRAST = "VALUE_PERCENT_IMAGE_CONTRAST";
			public const string VALUE_SPOT_NOISE_COUNT = "VALUE_SPOT_NOISE_COUNT";
			public const string VALUE_STREAKS_COUNT = "VALUE_STREAKS_COUNT";
			public const string VALUE_STREAKS_HEIGHT = "VALUE_STREAKS_HEIGHT";
			public const string VALUE_STREAKS_LOCATION = "VALUE_STREAKS_LOCATION";

			/// <summary>
			/// Plain concatenation with no checks: order matters, and a null argument counts as
			/// empty, so Key(null, SKEW) gives ".SKEW".
			/// </summary>
			public static string Key(string a, string b)
			{
				return a + "." + b;
			}
		}

		/// <summary>
		/// Twelve FIELD_ names and three suffixes; the field goes first, as in Key(FIELD_MICR,
		/// SUFFIX_READABILITY), which gives "FIELD_MICR.READABILITY".
		/// </summary>
		public static class FieldUsability
		{
			/// <summary>
			/// The field names keep their FIELD_ part inside the value, so it appears in every
			/// field key, unlike PREFIX_ and SUFFIX_.
			/// </summary>
			public const string FIELD_BANK_OF_FIRST_DEPOSIT_ENDORSEMENT = "FIELD_BANK_OF_FIRST_DEPOSIT_ENDORSEMENT";
			public const string FIELD_COURTESY_AMOUNT = "FIELD_COURTESY_AMOUNT";
			public const string FIELD_DATE = "FIELD_DATE";
			public const string FIELD_LEGAL_AMOUNT = "FIELD_LEGAL_AMOUNT";
			public const string FIELD_MEMO = "FIELD_MEMO";
			public const string FIELD_MICR = "FIELD_MICR";
			public const string FIELD_PAYEE = "FIELD_PAYEE";
			public const string FIELD_PAYEE_ENDORSEMENT = "FIELD_PAYEE_ENDORSEMENT";
			public const string FIELD_PAYOR_BANK_NAME = "FIELD_PAYOR_BANK_NAME";
			public const string FIELD_PAYOR_NAME = "FIELD_PAYOR_NAME";
			public const string FIELD_SIGNATURE = "FIELD_SIGNATURE";
			public const string FIELD_TRANSIT_ENDORSEMENT = "FIELD_TRANSIT_ENDORSEMENT";
			/// <summary>
			/// Like the page prefixes, the suffix values drop their SUFFIX_ part: SUFFIX_PRESENCE
			/// is "PRESENCE".
			/// </summary>
			public const string SUFFIX_PRESENCE = "PRESENCE";
			public const string SUFFIX_READABILITY = "READABILITY";
			public const string SUFFIX_WRITING_STYLE = "WRITING_STYLE";

			/// <summary>
			/// This is the same join as ImageUsability.Key; swapping the arguments gives a
			/// different key, "PRESENCE.FIELD_DATE" instead of "FIELD_DATE.PRESENCE".
			/// </summary>
			public static string Key(string a, string b)
			{
				return a + "." + b;
			}
		}
	}
}
