using System;

// The module's own helpers, beside the native functions of the Check Usability SDK.
internal static partial class Module1
{
	/// <summary>
	/// A metric is a score from 0 to 100. A flag (presence, readability) is "1" from 50 up, else
	/// "0"; any other metric (writing style, a percentage) is the number itself.
	/// </summary>
	internal static string FieldUsabilityMetricToResult(int metric, bool isFlag)
	{
		if (isFlag)
		{
			return (metric >= 50) ? "1" : "0";
		}
		return metric.ToString();
	}

	/// <summary>
	/// A flag is as sure as its score is far from 50: 0 and 100 give 100, 50 gives 0. Any other
	/// metric has confidence 100, as the image metrics have.
	/// </summary>
	internal static int FieldUsabilityMetricToConfidence(int metric, bool isFlag)
	{
		if (isFlag)
		{
			return Math.Abs(metric - 50) * 2;
		}
		return 100;
	}
}
