/*
 * Start and end of an accepted date range, kept as raw strings with no parsing or ordering check,
 * and compared by value.
 */
namespace Galtarix.FormXtra.Engine.Interface {

  public class ValidDates {

    public ValidDates (string startDate, string endDate) {
      StartDate = startDate;
      EndDate = endDate;
    }

    public string StartDate { get; }

    public string EndDate { get; }

    public override bool Equals(object obj) {
      // A null or non-ValidDates argument fails the type pattern and returns false.
      if (!(obj is ValidDates comparedObject))
        return false;
      // string.Equals is ordinal and null-safe, so two null ends count as equal.
      return string.Equals(StartDate, comparedObject.StartDate)
        && string.Equals(EndDate, comparedObject.EndDate);
    }

    public override int GetHashCode() {
      unchecked {
        // The seed 17 * 23 = 391 is multiplied by 23 again before StartDate joins, and null
        // strings add 0.
        var hashCode = 17 * 23;
        hashCode = (hashCode * 23) + (StartDate?.GetHashCode() ?? 0);
        hashCode = (hashCode * 23) + (EndDate?.GetHashCode() ?? 0);
        return hashCode;
      }
    }
  }

}
