/*
 * Maps a numeric currency code string back to its ISO 4217 entry through one static table of
 * letter code, numeric code and name triples. GetCurrencyFromNumericCode is the only way into the
 * table: it rejects null, empty or whitespace input, then scans the entries in listed order and
 * returns the first whose numeric code ends the input. Instances are plain holders with settable
 * properties, and the table entries are such instances. Nothing in the class adds to or removes
 * from the table after type initialization. A lookup that matches nothing returns null, so callers
 * must handle both the rejected and the unmatched case.
 */
using System.Collections.Generic;
using System.Linq;

namespace DecodeUtils.Tools
{
    /// <summary>
    /// Each instance holds one currency's three strings. The table entries are instances too, so
    /// the lookup hands back one of them directly instead of building a new object.
    /// </summary>
    public class Iso4217CurrencyCode
    {
        /// <summary>
        /// Entries are listed in alphabetical order of letter code, and that order is also the
        /// search order. Numeric codes are strings so leading zeros survive: ALL is stored as
        /// "008", which matches input "008" or "1008" but not "8". All entries but two carry three
        /// digits; XFO and XFU hold "-1" and "-2" instead, which match only input ending in those
        /// two characters, so "-1" gives XFO. The field is static readonly, so the list reference
        /// is fixed once the type is initialized, though the List itself and its entries remain
        /// mutable objects.
        /// </summary>
        private static readonly List<Iso4217CurrencyCode> Currencies = new List<Iso4217CurrencyCode>
                                                                           {
                                                                               new Iso4217CurrencyCode("AED", "784", "UAE Dirham"),
                                                                               new Iso4217CurrencyCode("AFN", "971", "Afghani"),
                                                                               new Iso4217CurrencyCode("ALL", "008", "Lek"),
                                                                               new Iso4217CurrencyCode("AMD", "051", "Armenian Dram"),
                                                                               new Iso4217CurrencyCode("ANG", "532", "Netherlands Antillian Guilder"),
                                                                               new Iso4217CurrencyCode("AOA", "973", "Kwanza"),
                                                                               new Iso4217CurrencyCode("ARS", "032", "Argentine Peso"),
                                                                               new Iso4217CurrencyCode("AUD", "036", "Australian Dollar"),
                                                                               new Iso4217CurrencyCode("AWG", "533", "Aruban Guilder"),
                                                                               new Iso4217CurrencyCode("AZN", "944", "Azerbaijanian Manat"),
                                                                               new Iso4217CurrencyCode("BAM", "977", "Convertible Marks"),
                                                                               new Iso4217CurrencyCode("BBD", "052", "Barbados Dollar"),
                                                                               new Iso4217CurrencyCode("BDT", "050", "Taka"),
                                                                               new Iso4217CurrencyCode("BGN", "975", "Bulgarian Lev"),
                                                                               new Iso4217CurrencyCode("BHD", "048", "Bahraini Dinar"),
                                                                               new Iso4217CurrencyCode("BIF", "108", "Burundi Franc"),
                                                                               new Iso4217CurrencyCode("BMD", "060", "Bermudian Dollar"),
                                                                               new Iso4217CurrencyCode("BND", "096", "Brunei Dollar"),
                                                                               new Iso4217CurrencyCode("BOB", "068", "Boliviano"),
                                                                               new Iso4217CurrencyCode("BOV", "984", "Mvdol"),
                                                                               new Iso4217CurrencyCode("BRL", "986", "Brazilian Real"),
                                                                               new Iso4217CurrencyCode("BSD", "044", "Bahamian Dollar"),
                                                                               new Iso4217CurrencyCode("BTN", "064", "Ngultrum"),
                                                                               new Iso4217CurrencyCode("BWP", "072", "Pula"),
                                                                               new Iso4217CurrencyCode("BYR", "974", "Belarussian Ruble"),
                                                                               new Iso4217CurrencyCode("BZD", "084", "Belize Dollar"),
                                                                               new Iso4217CurrencyCode("CAD", "124", "Canadian Dollar"),
                                                                               new Iso4217CurrencyCode("CDF", "976", "Congolese Franc"),
                                                                               new Iso4217CurrencyCode("CHE", "947", "WIR Euro"),
                                                                               new Iso4217CurrencyCode("CHF", "756", "Swiss Franc"),
                                                                               new Iso4217CurrencyCode("CHW", "948", "WIR Franc"),
                                                                               new Iso4217CurrencyCode("CLF", "990", "Unidades de fomento"),
                                                                               new Iso4217CurrencyCode("CLP", "152", "Chilean Peso"),
                                                                               new Iso4217CurrencyCode("CNY", "156", "Yuan Renminbi"),
                                                                               new Iso4217CurrencyCode("COP", "170", "Colombian Peso"),
                                                                               new Iso4217CurrencyCode("COU", "970", "Unidad de Valor Real"),
                                                                               new Iso4217CurrencyCode("CRC", "188", "Costa Rican Colon"),
                                                                               new Iso4217CurrencyCode("CUP", "192", "Cuban Peso"),
                                                                               new Iso4217CurrencyCode("CVE", "132", "Cape Verde Escudo"),
                                                                               new Iso4217CurrencyCode("CYP", "196", "Cyprus Pound"),
                                                                               new Iso4217CurrencyCode("CZK", "203", "Czech Koruna"),
                                                                               new Iso4217CurrencyCode("DJF", "262", "Djibouti Franc"),
                                                                               new Iso4217CurrencyCode("DKK", "208", "Danish Krone"),
                                                                               new Iso4217CurrencyCode("DOP", "214", "Dominican Peso"),
                                                                               new Iso4217CurrencyCode("DZD", "012", "Algerian Dinar"),
                                                                               new Iso4217CurrencyCode("EEK", "233", "Kroon"),
                                                                               new Iso4217CurrencyCode("EGP", "818", "Egyptian Pound"),
                                                                               new Iso4217CurrencyCode("ERN", "232", "Nakfa"),
                                                                               new Iso4217CurrencyCode("ETB", "230", "Ethiopian Birr"),
                                                                               new Iso4217CurrencyCode("EUR", "978", "Euro"),
                                                                               new Iso4217CurrencyCode("FJD", "242", "Fiji Dollar"),
                                                                               new Iso4217CurrencyCode("FKP", "238", "Falkland Islands Pound"),
                                                                               new Iso4217CurrencyCode("GBP", "826", "Pound Sterling"),
                                                                               new Iso4217CurrencyCode("GEL", "981", "Lari"),
                                                                               new Iso4217CurrencyCode("GHS", "936", "Ghana Cedi"),
                                                                               new Iso4217CurrencyCode("GIP", "292", "Gibraltar Pound"),
                                                                               new Iso4217CurrencyCode("GMD", "270", "Dalasi"),
                                                                               new Iso4217CurrencyCode("GNF", "324", "Guinea Franc"),
                                                                               new Iso4217CurrencyCode("GTQ", "320", "Quetzal"),
                                                                               new Iso4217CurrencyCode("GYD", "328", "Guyana Dollar"),
                                                                               new Iso4217CurrencyCode("HKD", "344", "Hong Kong Dollar"),
                                                                               new Iso4217CurrencyCode("HNL", "340", "Lempira"),
                                                                               new Iso4217CurrencyCode("HRK", "191", "Croatian Kuna"),
                                                                               new Iso4217CurrencyCode("HTG", "332", "Gourde"),
                                                                               new Iso4217CurrencyCode("HUF", "348", "Forint"),
                                                                               new Iso4217CurrencyCode("IDR", "360", "Rupiah"),
                                                                               new Iso4217CurrencyCode("ILS", "376", "New Israeli Sheqel"),
                                                                               new Iso4217CurrencyCode("INR", "356", "Indian Rupee"),
                                                                               new Iso4217CurrencyCode("IQD", "368", "Iraqi Dinar"),
                                                                               new Iso4217CurrencyCode("IRR", "364", "Iranian Rial"),
                                                                               new Iso4217CurrencyCode("ISK", "352", "Iceland Krona"),
                                                                               new Iso4217CurrencyCode("JMD", "388", "Jamaican Dollar"),
                                                                               new Iso4217CurrencyCode("JOD", "400", "Jordanian Dinar"),
                                                                               new Iso4217CurrencyCode("JPY", "392", "Yen"),
                                                                               new Iso4217CurrencyCode("KES", "404", "Kenyan Shilling"),
                                                                               new Iso4217CurrencyCode("KGS", "417", "Som"),
                                                                               new Iso4217CurrencyCode("KHR", "116", "Riel"),
                                                                               new Iso4217CurrencyCode("KMF", "174", "Comoro Franc"),
                                                                               new Iso4217CurrencyCode("KPW", "408", "North Korean Won"),
                                                                               new Iso4217CurrencyCode("KRW", "410", "Won"),
                                                                               new Iso4217CurrencyCode("KWD", "414", "Kuwaiti Dinar"),
                                                                               new Iso4217CurrencyCode("KYD", "136", "Cayman Islands Dollar"),
                                                                               new Iso4217CurrencyCode("KZT", "398", "Tenge"),
                                                                               new Iso4217CurrencyCode("LAK", "418", "Kip"),
                                                                               new Iso4217CurrencyCode("LBP", "422", "Lebanese Pound"),
                                                                               new Iso4217CurrencyCode("LKR", "144", "Sri Lanka Rupee"),
                                                                               new Iso4217CurrencyCode("LRD", "430", "Liberian Dollar"),
                                                                               new Iso4217CurrencyCode("LSL", "426", "Loti"),
                                                                               new Iso4217CurrencyCode("LTL", "440", "Lithuanian Litas"),
                                                                               new Iso4217CurrencyCode("LVL", "428", "Latvian Lats"),
                                                                               new Iso4217CurrencyCode("LYD", "434", "Libyan Dinar"),
                                                                               new Iso4217CurrencyCode("MAD", "504", "Moroccan Dirham"),
                                                                               new Iso4217CurrencyCode("MDL", "498", "Moldovan Leu"),
                                                                               new Iso4217CurrencyCode("MGA", "969", "Malagasy Ariary"),
                                                                               new Iso4217CurrencyCode("MKD", "807", "Denar"),
                                                                               new Iso4217CurrencyCode("MMK", "104", "Kyat"),
                                                                               new Iso4217CurrencyCode("MNT", "496", "Tugrik"),
                                                                               new Iso4217CurrencyCode("MOP", "446", "Pataca"),
                                                                               new Iso4217CurrencyCode("MRO", "478", "Ouguiya"),
                                                                               new Iso4217CurrencyCode("MTL", "470", "Maltese Lira"),
                                                                               new Iso4217CurrencyCode("MUR", "480", "Mauritius Rupee"),
                                                                               new Iso4217CurrencyCode("MVR", "462", "Rufiyaa"),
                                                                               new Iso4217CurrencyCode("MWK", "454", "Kwacha"),
                                                                               new Iso4217CurrencyCode("MXN", "484", "Mexican Peso"),
                                                                               new Iso4217CurrencyCode("MXV", "979", "Mexican Unidad de Inversion (UDI)"),
                                                                               new Iso4217CurrencyCode("MYR", "458", "Malaysian Ringgit"),
                                                                               new Iso4217CurrencyCode("MZN", "943", "Metical"),
                                                                               new Iso4217CurrencyCode("NAD", "516", "Namibia Dollar"),
                                                                               new Iso4217CurrencyCode("NGN", "566", "Naira"),
                                                                               new Iso4217CurrencyCode("NIO", "558", "Cordoba Oro"),
                                                                               new Iso4217CurrencyCode("NOK", "578", "Norwegian Krone"),
                                                                               new Iso4217CurrencyCode("NPR", "524", "Nepalese Rupee"),
                                                                               new Iso4217CurrencyCode("NZD", "554", "New Zealand Dollar"),
                                                                               new Iso4217CurrencyCode("OMR", "512", "Rial Omani"),
                                                                               new Iso4217CurrencyCode("PAB", "590", "Balboa"),
                                                                               new Iso4217CurrencyCode("PEN", "604", "Nuevo Sol"),
                                                                               new Iso4217CurrencyCode("PGK", "598", "Kina"),
                                                                               new Iso4217CurrencyCode("PHP", "608", "Philippine Peso"),
                                                                               new Iso4217CurrencyCode("PKR", "586", "Pakistan Rupee"),
                                                                               new Iso4217CurrencyCode("PLN", "985", "Zloty"),
                                                                               new Iso4217CurrencyCode("PYG", "600", "Guarani"),
                                                                               new Iso4217CurrencyCode("QAR", "634", "Qatari Rial"),
                                                                               new Iso4217CurrencyCode("RON", "946", "New Leu"),
                                                                               new Iso4217CurrencyCode("RSD", "941", "Serbian Dinar"),
                                                                               new Iso4217CurrencyCode("RUB", "643", "Russian Ruble"),
                                                                               new Iso4217CurrencyCode("RWF", "646", "Rwanda Franc"),
                                                                               new Iso4217CurrencyCode("SAR", "682", "Saudi Riyal"),
                                                                               new Iso4217CurrencyCode("SBD", "090", "Solomon Islands Dollar"),
                                                                               new Iso4217CurrencyCode("SCR", "690", "Seychelles Rupee"),
                                                                               new Iso4217CurrencyCode("SDG", "938", "Sudanese Pound"),
                                                                               new Iso4217CurrencyCode("SEK", "752", "Swedish Krona"),
                                                                               new Iso4217CurrencyCode("SGD", "702", "Singapore Dollar"),
                                                                               new Iso4217CurrencyCode("SHP", "654", "Saint Helena Pound"),
                                                                               new Iso4217CurrencyCode("SLL", "694", "Leone"),
                                                                               new Iso4217CurrencyCode("SOS", "706", "Somali Shilling"),
                                                                               new Iso4217CurrencyCode("SRD", "968", "Surinam Dollar"),
                                                                               new Iso4217CurrencyCode("STD", "678", "Dobra"),
                                                                               new Iso4217CurrencyCode("SVC", "222", "El Salvador Colon"),
                                                                               new Iso4217CurrencyCode("SYP", "760", "Syrian Pound"),
                                                                               new Iso4217CurrencyCode("SZL", "748", "Lilangeni"),
                                                                               new Iso4217CurrencyCode("THB", "764", "Baht"),
                                                                               new Iso4217CurrencyCode("TJS", "972", "Somoni"),
                                                                               new Iso4217CurrencyCode("TMM", "795", "Manat"),
                                                                               new Iso4217CurrencyCode("TND", "788", "Tunisian Dinar"),
                                                                               new Iso4217CurrencyCode("TOP", "776", "Pa'anga"),
                                                                               new Iso4217CurrencyCode("TRY", "949", "New Turkish Lira"),
                                                                               new Iso4217CurrencyCode("TTD", "780", "Trinidad and Tobago Dollar"),
                                                                               new Iso4217CurrencyCode("TWD", "901", "New Taiwan Dollar"),
                                                                               new Iso4217CurrencyCode("TZS", "834", "Tanzanian Shilling"),
                                                                               new Iso4217CurrencyCode("UAH", "980", "Hryvnia"),
                                                                               new Iso4217CurrencyCode("UGX", "800", "Uganda Shilling"),
                                                                               new Iso4217CurrencyCode("USD", "840", "US Dollar"),
                                                                               new Iso4217CurrencyCode("USN", "997", "US Dollar (Next day)"),
                                                                               new Iso4217CurrencyCode("USS", "998", "US Dollar (Same day)"),
                                                                               new Iso4217CurrencyCode("UYI", "940", "Uruguay Peso en Unidades Indexadas"),
                                                                               new Iso4217CurrencyCode("UYU", "858", "Peso Uruguayo"),
                                                                               new Iso4217CurrencyCode("UZS", "860", "Uzbekistan Sum"),
                                                                               new Iso4217CurrencyCode("VEF", "937", "Bolivar Fuerte"),
                                                                               new Iso4217CurrencyCode("VND", "704", "Dong"),
                                                                               new Iso4217CurrencyCode("VUV", "548", "Vatu"),
                                                                               new Iso4217CurrencyCode("WST", "882", "Tala"),
                                                                               new Iso4217CurrencyCode("XAF", "950", "CFA Franc BEAC"),
                                                                               new Iso4217CurrencyCode("XAG", "961", "Silver"),
                                                                               new Iso4217CurrencyCode("XAU", "959", "Gold"),
                                                                               new Iso4217CurrencyCode("XBA", "955", "European Composite Unit (EURCO)"),
                                                                               new Iso4217CurrencyCode("XBB", "956", "European Monetary Unit (E.M.U.-6)"),
                                                                               new Iso4217CurrencyCode("XBC", "957", "European Unit of Account 9 (E.U.A.-9)"),
                                                                               new Iso4217CurrencyCode("XBD", "958", "European Unit of Account 17 (E.U.A.-17)"),
                                                                               new Iso4217CurrencyCode("XCD", "951", "East Caribbean Dollar"),
                                                                               new Iso4217CurrencyCode("XDR", "960", "Special Drawing Rights"),
                                                                               new Iso4217CurrencyCode("XFO", "-1", "Gold-Franc"),
                                                                               new Iso4217CurrencyCode("XFU", "-2", "UIC-Franc"),
                                                                               new Iso4217CurrencyCode("XOF", "952", "CFA Franc BCEAO"),
                                                                               new Iso4217CurrencyCode("XPD", "964", "Palladium"),
                                                                               new Iso4217CurrencyCode("XPF", "953", "CFP Franc"),
                                                                               new Iso4217CurrencyCode("XPT", "962", "Platinum"),
                                                                               new Iso4217CurrencyCode("XTS", "963", "Code for testing purposes"),
                                                                               new Iso4217CurrencyCode("XXX", "999", "No currency"),
                                                                               new Iso4217CurrencyCode("YER", "886", "Yemeni Rial"),
                                                                               new Iso4217CurrencyCode("ZAR", "710", "Rand"),
                                                                               new Iso4217CurrencyCode("ZMK", "894", "Zambian Kwacha"),
                                                                               new Iso4217CurrencyCode("ZWD", "716", "Zimbabwe Dollar")
                                                                           };

        /// <summary>
        /// Leaves CurrencyName, LetterCode and NumericCode null until they are set through their
        /// properties. An instance built this way is not in the lookup table, so
        /// GetCurrencyFromNumericCode can never return it.
        /// </summary>
        public Iso4217CurrencyCode()
        {
        }

        /// <summary>
        /// Stores the three strings as given, with no checks: nothing verifies that letterCode has
        /// three letters or that numericCode holds only digits, which is what lets the table hold
        /// the "-1" and "-2" entries.
        /// </summary>
        public Iso4217CurrencyCode(string letterCode, string numericCode, string currencyName)
        {
            // The assignment order differs from the parameter order; callers pass letter code
            // first, then numeric code, then name, as every table entry does.
            CurrencyName = currencyName;
            LetterCode = letterCode;
            NumericCode = numericCode;
        }

        /// <summary>
        /// Descriptive name of the currency as written in the table, for example "Euro" for numeric
        /// code "978". It plays no part in the lookup.
        /// </summary>
        public string CurrencyName
        {
            get; set;
        }

        /// <summary>
        /// Alphabetic code such as "EUR". The lookup never reads it; it only identifies the entry
        /// to whoever receives it.
        /// </summary>
        public string LetterCode
        {
            get; set;
        }

        /// <summary>
        /// Compared by suffix, not by equality, in GetCurrencyFromNumericCode. Because the lookup
        /// returns table entries by reference, setting this on a returned object changes that
        /// shared entry for every later lookup in the process.
        /// </summary>
        public string NumericCode
        {
            get; set;
        }

        /// <summary>
        /// Returns the table entry whose numeric code ends the given string, or null. Since the
        /// match is a suffix test, the input may carry extra leading characters: "0978" and
        /// "EUR978" both give the Euro entry, while "978 " with a trailing space gives null because
        /// it ends in a space. Input shorter than every code, such as "78", matches nothing. The
        /// scan is linear, so an unmatched code walks the whole list before returning null.
        /// </summary>
        public static Iso4217CurrencyCode GetCurrencyFromNumericCode(string code)
        {
            // Null has to be caught before the scan, since calling EndsWith on a null code would
            // throw. Empty and whitespace-only strings are turned away here too, so "" and "   "
            // return null without scanning.
            if (string.IsNullOrWhiteSpace(code))
            {
                // Same result as an unmatched code, so callers cannot tell rejected input from a
                // code missing from the table.
                return null;
            }

            // FirstOrDefault stops at the first entry, in list order, whose numeric code is a
            // suffix of the input, and yields null when none is. For three-digit codes only the
            // last three characters of the input decide the match; for example "826" passes the
            // earlier entries and stops at GBP. The codes "-1" and "-2" match only input ending in
            // a hyphen and a digit, which no three-digit code can end. The string overload of
            // EndsWith compares using the current culture.
            return Currencies.FirstOrDefault(c => code.EndsWith(c.NumericCode));
        }
    }
}
