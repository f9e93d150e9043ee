/*
 * Turns the native check usability analysis into a flat list of recognition result entries. The
 * static constructor builds three tables: image defects with the metric slots to read for each,
 * the fields to check with the page side each belongs to, and the property settings applied to
 * every field. Recognize opens a session in _hcu on first use, applies those settings once, loads
 * both images, runs CuAnalyzeCheck into a stack answer and then reads that answer through fixed
 * byte offsets. The session stays open across calls until DisposeOfUnmanaged closes it and clears
 * _hcu.
 */
using System;
using System.Collections.Generic;
using Galtarix.CheckRecognition.Engine.Interface;

namespace Galtarix.CheckUsability
{
	public partial class Engine
	{
		// Layout of each image usability entry in the task answer
		private const int IMAGE_USABILITY_ENTRY_SIZE = 40;
		/// <summary>
		/// Each image defect occupies a 40-byte entry found by its table index, and its flag int
		/// sits 4 bytes in, so defect 5 starts at byte 200 and its flag is read at 204.
		/// </summary>
		private const int IMAGE_USABILITY_FLAG_OFFSET = 4;
		/// <summary>
		/// Metric slot k is the int at byte 8 + 4k of the entry; with 40-byte entries this allows
		/// slots 0 to 7, which the corner and edge tables use in full.
		/// </summary>
		private const int IMAGE_USABILITY_VALUES_OFFSET = 8;

		// Layout of the field usability entries in the answer
		private const int CU_ANSWER_S_FIELD_USABILITY_OFFSET = 2560;
		private const int CU_ANSWER_S_FIELD_USABILITY_SIZE = 80;
		/// <summary>
		/// Within a field block the first four ints are read as left, top, right and bottom, and
		/// the presence, readability and writing-style ints follow at these offsets.
		/// </summary>
		private const int CU_FIELDUSABILITY_S_PRESENCE_OFFSET = 64;
		private const int CU_FIELDUSABILITY_S_READABILITY_OFFSET = 68;
		private const int CU_FIELDUSABILITY_S_WRPERCENT_OFFSET = 76;

		// Define the mappings of defect to metrics to check for it
		static Engine()
		{
			// Each key pairs the entry index used for the offset with the result key name, and
			// each value lists (slot, metric key) pairs to read from that entry.
			_imageMetricsByDefects = new Dictionary<KeyValuePair<int, string>, List<KeyValuePair<int, string>>>();

			// One empty list is shared by every defect that reports only its flag, so adding to it
			// would add metrics to all of them.
			List<KeyValuePair<int, string>> noMetrics = new List<KeyValuePair<int, string>>();

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(11,
				ResultKeys.ImageUsability.BELOW_MINIMUM_COMPRESSED_SIZE),
				noMetrics);
			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(12,
				ResultKeys.ImageUsability.EXCEEDS_MAXIMUM_COMPRESSED_SIZE),
				noMetrics);

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(7,
				ResultKeys.ImageUsability.PIGGYBACK_DOCUMENT),
				noMetrics);

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(6,
				ResultKeys.ImageUsability.OVERSIZE_IMAGE),
				noMetrics);

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(1,
				ResultKeys.ImageUsability.UNDERSIZE_IMAGE),
				noMetrics);

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(9,
				ResultKeys.ImageUsability.TOO_DARK),
				noMetrics);

			List<KeyValuePair<int, string>> metricsSkewAngle = new List<KeyValuePair<int, string>>();
			metricsSkewAngle.Add(new KeyValuePair<int, string>(0,
				ResultKeys.ImageUsability.SKEW_ANGLE));

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(5,
				ResultKeys.ImageUsability.SKEW),
				metricsSkewAngle);

			List<KeyValuePair<int, string>> metricsValueFramingWarning = new List<KeyValuePair<int, string>>();
			metricsValueFramingWarning.Add(new KeyValuePair<int, string>(1, ResultKeys.ImageUsability.VALUE_FRAMING_LEFT_WIDTH));
			metricsValueFramingWarning.Add(new KeyValuePair<int, string>(2, ResultKeys.ImageUsability.VALUE_FRAMING_TOP_HEIGHT));
			metricsValueFramingWarning.Add(new KeyValuePair<int, string>(3, ResultKeys.ImageUsability.VALUE_FRAMING_RIGHT_WIDTH));
			// List order sets the order of the output entries while the number picks the slot, so
			// bottom height is emitted last but read from slot 0, at byte 4 * 40 + 8 = 168 of the
			// side's answer.
			metricsValueFramingWarning.Add(new KeyValuePair<int, string>(0, ResultKeys.ImageUsability.VALUE_FRAMING_BOTTOM_HEIGHT));

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(4,
				ResultKeys.ImageUsability.DOCUMENT_FRAMING_ERROR),
				metricsValueFramingWarning);

			List<KeyValuePair<int, string>> metricsValueCornerWarning = new List<KeyValuePair<int, string>>();
			metricsValueCornerWarning.Add(new KeyValuePair<int, string>(4, ResultKeys.ImageUsability.VALUE_CORNER_LEFT_TOP_WIDTH));
			metricsValueCornerWarning.Add(new KeyValuePair<int, string>(5, ResultKeys.ImageUsability.VALUE_CORNER_LEFT_TOP_HEIGHT));
			metricsValueCornerWarning.Add(new KeyValuePair<int, string>(2, ResultKeys.ImageUsability.VALUE_CORNER_LEFT_BOTTOM_WIDTH));
			metricsValueCornerWarning.Add(new KeyValuePair<int, string>(3, ResultKeys.ImageUsability.VALUE_CORNER_LEFT_BOTTOM_HEIGHT));
			metricsValueCornerWarning.Add(new KeyValuePair<int, string>(6, ResultKeys.ImageUsability.VALUE_CORNER_RIGHT_TOP_WIDTH));
			metricsValueCornerWarning.Add(new KeyValuePair<int, string>(7, ResultKeys.ImageUsability.VALUE_CORNER_RIGHT_TOP_HEIGHT));
			metricsValueCornerWarning.Add(new KeyValuePair<int, string>(0, ResultKeys.ImageUsability.VALUE_CORNER_RIGHT_BOTTOM_WIDTH));
			metricsValueCornerWarning.Add(new KeyValuePair<int, string>(1, ResultKeys.ImageUsability.VALUE_CORNER_RIGHT_BOTTOM_HEIGHT));

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(2,
				ResultKeys.ImageUsability.FOLD_OR_TORN_CORNERS),
				metricsValueCornerWarning);

			List<KeyValuePair<int, string>> metricsValueEdgeWarning = new List<KeyValuePair<int, string>>();
			metricsValueEdgeWarning.Add(new KeyValuePair<int, string>(2, ResultKeys.ImageUsability.VALUE_EDGE_LEFT_WIDTH));
			metricsValueEdgeWarning.Add(new KeyValuePair<int, string>(3, ResultKeys.ImageUsability.VALUE_EDGE_LEFT_HEIGHT));
			metricsValueEdgeWarning.Add(new KeyValuePair<int, string>(0, ResultKeys.ImageUsability.VALUE_EDGE_BOTTOM_WIDTH));
			metricsValueEdgeWarning.Add(new KeyValuePair<int, string>(1, ResultKeys.ImageUsability.VALUE_EDGE_BOTTOM_HEIGHT));
			metricsValueEdgeWarning.Add(new KeyValuePair<int, string>(6, ResultKeys.ImageUsability.VALUE_EDGE_RIGHT_WIDTH));
			metricsValueEdgeWarning.Add(new KeyValuePair<int, string>(7, ResultKeys.ImageUsability.VALUE_EDGE_RIGHT_HEIGHT));
			metricsValueEdgeWarning.Add(new KeyValuePair<int, string>(4, ResultKeys.ImageUsability.VALUE_EDGE_TOP_WIDTH));
			metricsValueEdgeWarning.Add(new KeyValuePair<int, string>(5, ResultKeys.ImageUsability.VALUE_EDGE_TOP_HEIGHT));

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(3,
				ResultKeys.ImageUsability.FOLD_OR_TORN_EDGES),
				metricsValueEdgeWarning);

			List<KeyValuePair<int, string>> metricsValueSpotNoise = new List<KeyValuePair<int, string>>();
			metricsValueSpotNoise.Add(new KeyValuePair<int, string>(0, ResultKeys.ImageUsability.VALUE_SPOT_NOISE_COUNT));

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(13,
				ResultKeys.ImageUsability.EXCESSIVE_SPOT_NOISE),
				metricsValueSpotNoise);

			List<KeyValuePair<int, string>> metricsValueDimensionWarning = new List<KeyValuePair<int, string>>();
			metricsValueDimensionWarning.Add(new KeyValuePair<int, string>(0, ResultKeys.ImageUsability.VALUE_FRONT_REAR_MISMATCH_WIDTH));
			metricsValueDimensionWarning.Add(new KeyValuePair<int, string>(1, ResultKeys.ImageUsability.VALUE_FRONT_REAR_MISMATCH_HEIGHT));

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(14,
				ResultKeys.ImageUsability.FRONT_REAR_DIMENSION_MISMATCH),
				metricsValueDimensionWarning);

			List<KeyValuePair<int, string>> metricsValueStreakWarning = new List<KeyValuePair<int, string>>();
			metricsValueStreakWarning.Add(new KeyValuePair<int, string>(0, ResultKeys.ImageUsability.VALUE_STREAKS_COUNT));
			metricsValueStreakWarning.Add(new KeyValuePair<int, string>(1, ResultKeys.ImageUsability.VALUE_STREAKS_HEIGHT));
			metricsValueStreakWarning.Add(new KeyValuePair<int, string>(2, ResultKeys.ImageUsability.VALUE_STREAKS_LOCATION));

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(10,
				ResultKeys.ImageUsability.HORIZONTAL_STREAKS),
				metricsValueStreakWarning);

			List<KeyValuePair<int, string>> metricsValueOutOfFocus = new List<KeyValuePair<int, string>>();
			metricsValueOutOfFocus.Add(new KeyValuePair<int, string>(0, ResultKeys.ImageUsability.VALUE_OUT_OF_FOCUS_SCORE));

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(16,
				ResultKeys.ImageUsability.OUT_OF_FOCUS),
				metricsValueOutOfFocus);

			List<KeyValuePair<int, string>> metricsValueLighting = new List<KeyValuePair<int, string>>();
			metricsValueLighting.Add(new KeyValuePair<int, string>(0, ResultKeys.ImageUsability.VALUE_PERCENT_BLACK_PIXELS));
			metricsValueLighting.Add(new KeyValuePair<int, string>(1, ResultKeys.ImageUsability.VALUE_PERCENT_IMAGE_BRIGHTNESS));
			metricsValueLighting.Add(new KeyValuePair<int, string>(2, ResultKeys.ImageUsability.VALUE_PERCENT_IMAGE_CONTRAST));

			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(8,
				ResultKeys.ImageUsability.TOO_LIGHT),
				metricsValueLighting);

			List<KeyValuePair<int, string>> metricsValuePartialImage = new List<KeyValuePair<int, string>>();
			metricsValuePartialImage.Add(new KeyValuePair<int, string>(0, ResultKeys.ImageUsability.VALUE_PARTIAL_IMAGE_LEFT_CONF));
			metricsValuePartialImage.Add(new KeyValuePair<int, string>(1, ResultKeys.ImageUsability.VALUE_PARTIAL_IMAGE_RIGHT_CONF));

			// Index 21 places this entry at bytes 840 to 879 of each side's answer.
			_imageMetricsByDefects.Add(new KeyValuePair<int, string>(21,
				ResultKeys.ImageUsability.PARTIAL_IMAGE),
				metricsValuePartialImage);

			// Setup fields to check for usability
			_usabilityFields = new List<Tuple<int, string, PageSide>>();

			// Each tuple holds the field id, which both CuSetFieldProperty and the block offset
			// use, then the result key name and the side reported in the field's entries.
			_usabilityFields.Add(new Tuple<int, string, PageSide>(1, ResultKeys.FieldUsability.FIELD_DATE, PageSide.Front));
			_usabilityFields.Add(new Tuple<int, string, PageSide>(2, ResultKeys.FieldUsability.FIELD_PAYEE, PageSide.Front));
			_usabilityFields.Add(new Tuple<int, string, PageSide>(3, ResultKeys.FieldUsability.FIELD_COURTESY_AMOUNT, PageSide.Front));
			_usabilityFields.Add(new Tuple<int, string, PageSide>(4, ResultKeys.FieldUsability.FIELD_LEGAL_AMOUNT, PageSide.Front));
			_usabilityFields.Add(new Tuple<int, string, PageSide>(5, ResultKeys.FieldUsability.FIELD_SIGNATURE, PageSide.Front));
			_usabilityFields.Add(new Tuple<int, string, PageSide>(6, ResultKeys.FieldUsability.FIELD_PAYOR_NAME, PageSide.Front));
			_usabilityFields.Add(new Tuple<int, string, PageSide>(7, ResultKeys.FieldUsability.FIELD_MICR, PageSide.Front));
			_usabilityFields.Add(new Tuple<int, string, PageSide>(8, ResultKeys.FieldUsability.FIELD_MEMO, PageSide.Front));

			_usabilityFields.Add(new Tuple<int, string, PageSide>(9, ResultKeys.FieldUsability.FIELD_PAYOR_BANK_NAME, PageSide.Front));

			// Back-side fields are still read from the same block area of the whole answer; the
			// side only labels their result entries.
			_usabilityFields.Add(new Tuple<int, string, PageSide>(10, ResultKeys.FieldUsability.FIELD_PAYEE_ENDORSEMENT, PageSide.Back));
			_usabilityFields.Add(new Tuple<int, string, PageSide>(11, ResultKeys.FieldUsability.FIELD_BANK_OF_FIRST_DEPOSIT_ENDORSEMENT, PageSide.Back));
			_usabilityFields.Add(new Tuple<int, string, PageSide>(12, ResultKeys.FieldUsability.FIELD_TRANSIT_ENDORSEMENT, PageSide.Back));

			// Setup metrics to take from each field result
			_usabilityFieldMetrics = new List<KeyValuePair<int, int>>();

			// Each (property, value) pair is set on every field, giving 36 CuSetFieldProperty
			// calls for the 12 fields.
			_usabilityFieldMetrics.Add(new KeyValuePair<int, int>(1, 1));
			_usabilityFieldMetrics.Add(new KeyValuePair<int, int>(2, 1));
			_usabilityFieldMetrics.Add(new KeyValuePair<int, int>(4, 1));
		}

		/// <summary>
		/// Releases the image framework and then the usability library for the whole process; it is
		/// static and does not call CuCloseSession on any engine's handle.
		/// </summary>
		public static void Shutdown()
		{
			PimImage.Shutdown();
			Module1.CuExit();
		}

		// Analyses one check: opens the usability session on first use, loads both images and
		// returns the usability of the front, then of the back, then of the fields.
		public unsafe RecognitionResultEntry[] Recognize(byte[] frontImage, byte[] backImage)
		{
			// A zero handle means no open session, so the field properties are applied once per
			// opened session rather than once per check.
			if (_hcu == 0)
			{
				_hcu = Module1.CuOpenSession();
				SetupFieldsUsabilityDetection();
			}

			// The using blocks destroy both image handles once the answer has been read, and if
			// loading the back image throws, the front one is still disposed.
			using (PimImage front = new PimImage(frontImage))
			using (PimImage back = new PimImage(backImage))
			{
				// The answer lives on the stack and is filled by the native call; a zero return
				// means failure and throws before any entries are built.
				CU_ANSWER_structure answer;
				if (Module1.CuAnalyzeCheck(_hcu, front.PimHandle, back.PimHandle, &answer) == 0)
				{
					throw new ApplicationException("Error: CuAnalyzeCheck() failed.");
				}

				// Entries come out as all front image results, then all back image results, then
				// three entries per field.
				List<RecognitionResultEntry> resultEntries = new List<RecognitionResultEntry>();
				// Passing the address of each side's part makes the defect offsets relative to
				// that part, so one defect table serves both sides.
				CollectImageUsabilityResults(PageSide.Front, resultEntries, &answer.Front);
				CollectImageUsabilityResults(PageSide.Back, resultEntries, &answer.Back);
				CollectFieldsUsabilityResults(resultEntries, &answer);
				return resultEntries.ToArray();
			}
		}

		// Releases the usability session.
		private void DisposeOfUnmanaged()
		{
			// Zeroing the handle makes a repeated dispose close nothing and makes a later
			// Recognize open a fresh session.
			if (_hcu != 0)
			{
				Module1.CuCloseSession(_hcu);
				_hcu = 0;
			}
		}

		/// <summary>
		/// Adds one entry for each defect's flag followed by one per listed metric, with key names
		/// prefixed by the side, confidence fixed at 100 and zero coordinates.
		/// </summary>
		private unsafe void CollectImageUsabilityResults(PageSide side, List<RecognitionResultEntry> resultEntries, CU_TASK_ANSWER_structure* pAnswer)
		{
			string prefix;

			if (side == PageSide.Front)
			{
				prefix = ResultKeys.ImageUsability.PREFIX_PAGE_FRONT;
			}
			else
			{
				prefix = ResultKeys.ImageUsability.PREFIX_PAGE_BACK;
			}

			// Collect findings for each result based on available metrics
			foreach (KeyValuePair<KeyValuePair<int, string>, List<KeyValuePair<int, string>>> metricsByDefect in _imageMetricsByDefects)
			{
				// The entry starts at the defect index times 40 from the side's answer; the skew
				// entry at index 5 begins at byte 200.
				byte* defectAnswer = (byte*)pAnswer + metricsByDefect.Key.Key * IMAGE_USABILITY_ENTRY_SIZE;

				// Collect main defect (e.g. skew, undersized)
				int defectFlag = *(int*)(defectAnswer + IMAGE_USABILITY_FLAG_OFFSET);

				resultEntries.Add(new RecognitionResultEntry(side,
					ResultKeys.ImageUsability.Key(prefix, metricsByDefect.Key.Value),
					defectFlag.ToString(),
					100,
					0, 0, 0, 0, // no coordinates yet
					Array.Empty<Character>())); // no characters

				// Collect all main defect-specific metrics
				foreach (KeyValuePair<int, string> metric in metricsByDefect.Value)
				{
					// For horizontal streaks at index 10, the location in slot 2 is read at 400 +
					// 8 + 2 * 4 = byte 416.
					int metricValue = *(int*)(defectAnswer + IMAGE_USABILITY_VALUES_OFFSET + metric.Key * sizeof(int));

					resultEntries.Add(new RecognitionResultEntry(side,
						ResultKeys.ImageUsability.Key(prefix, metric.Value),
						metricValue.ToString(),
						100,
						0, 0, 0, 0, // no coordinates yet
						Array.Empty<Character>())); // no characters
				}
			}
		}

		/// <summary>
		/// Configures every field with every property pair on the current session; it throws on the
		/// first failing call, so whenever it returns the status is 1.
		/// </summary>
		private int SetupFieldsUsabilityDetection()
		{
			// Setup check usability task to calculate metrics for the fields that we can verify
			int status = 1;

			foreach (Tuple<int, string, PageSide> field in _usabilityFields)
			{
				foreach (KeyValuePair<int, int> metric in _usabilityFieldMetrics)
				{
					// Status stays 1 only while every call so far has returned nonzero.
					status = (status != 0 && Module1.CuSetFieldProperty(_hcu, field.Item1, metric.Key, metric.Value) != 0) ? 1 : 0;

					if (status == 0)
					{
						// The message shows the whole tuple for {0}, followed by the property and
						// its value.
						throw new ApplicationException(string.Format("Error on setting property {1} for field {0} to {2}.", field, metric.Key, metric.Value));
					}
				}
			}

			return status;
		}

		/// <summary>
		/// Adds presence, readability and writing-style entries for each field, all carrying the
		/// field's box and using Module1 helpers to turn each raw int into result text and a
		/// confidence.
		/// </summary>
		private unsafe void CollectFieldsUsabilityResults(List<RecognitionResultEntry> resultEntries, CU_ANSWER_structure* pAnswer)
		{
			foreach (Tuple<int, string, PageSide> field in _usabilityFields)
			{
				// Field 1 starts at 2560 + 80 = byte 2640 of the answer.
				byte* fieldUsability = (byte*)pAnswer + CU_ANSWER_S_FIELD_USABILITY_OFFSET + (field.Item1 * CU_ANSWER_S_FIELD_USABILITY_SIZE);
				int* fieldCoords = (int*)fieldUsability;

				int left = fieldCoords[0];
				int top = fieldCoords[1];
				// Width and height are differences of opposite edges, so left 100 and right 350
				// give width 250.
				int width = fieldCoords[2] - fieldCoords[0];
				int height = fieldCoords[3] - fieldCoords[1];

				int presenceMetric = *(int*)(fieldUsability + CU_FIELDUSABILITY_S_PRESENCE_OFFSET);

				resultEntries.Add(new RecognitionResultEntry(
					field.Item3,
					ResultKeys.FieldUsability.Key(field.Item2, ResultKeys.FieldUsability.SUFFIX_PRESENCE),
					Module1.FieldUsabilityMetricToResult(presenceMetric, true),
					Module1.FieldUsabilityMetricToConfidence(presenceMetric, true),
					left, top, width, height,
					Array.Empty<Character>())); // no characters

				int readabilityMetric = *(int*)(fieldUsability + CU_FIELDUSABILITY_S_READABILITY_OFFSET);

				resultEntries.Add(new RecognitionResultEntry(
					field.Item3,
					ResultKeys.FieldUsability.Key(field.Item2, ResultKeys.FieldUsability.SUFFIX_READABILITY),
					Module1.FieldUsabilityMetricToResult(readabilityMetric, true),
					Module1.FieldUsabilityMetricToConfidence(readabilityMetric, true),
					left, top, width, height,
					Array.Empty<Character>())); // no characters

				// Writing style passes false to both Module1 helpers, where presence and
				// readability pass true.
				int writestyleMetric = *(int*)(fieldUsability + CU_FIELDUSABILITY_S_WRPERCENT_OFFSET);

				resultEntries.Add(new RecognitionResultEntry(
					field.Item3,
					ResultKeys.FieldUsability.Key(field.Item2, ResultKeys.FieldUsability.SUFFIX_WRITING_STYLE),
					Module1.FieldUsabilityMetricToResult(writestyleMetric, false),
					Module1.FieldUsabilityMetricToConfidence(writestyleMetric, false),
					left, top, width, height,
					Array.Empty<Character>())); // no characters
			}
		}
	}
}
