/*
 * Two-letter country codes used as the CountryISO setting, with Unknown listed first.
 */
namespace Galtarix.FormXtra.Engine.Interface {

  public enum Country {
    /// <summary>
    /// Unknown is 0, so settings that never assign a country report Unknown; the other codes are
    /// numbered in the order listed, which is not alphabetical, so inserting or reordering codes
    /// changes their numbers.
    /// </summary>
    Unknown,
    US, DZ, AD, AO, AR, AW, AU, AT, AZ, BS,
    BH, BD, BE, BZ, BM, BA, BR, BN, BG, BF,
    BI, CM, CA, TD, CL, CN, CO, CG, CR, HR,
    CU, CY, CZ, DK, DO, EE, ET, FO, FI, FR,
    PF, GA, DE, GH, GI, GR, GL, GD, GG, HK,
    HU, IS, IN, ID, IE, IM, IL, IT, CI, JM,
    JP, JE, KE, KW, LV, LB, LI, LT, LU, MO,
    MK, MG, MY, ML, MT, MH, MU, MX, MC, MA,
    MZ, NR, NL, NC, NZ, NE, NO, OM, PK, PA,
    PE, PL, PT, QA, RO, RU, LC, VC, WS, SM,
    ST, SA, SN, SC, SG, SI, SK, ZA, KR, ES,
    SD, SE, CH, TJ, TH, TN, TR, UG, AE, GB,
    UY, VU, VA, VN
  };

}
