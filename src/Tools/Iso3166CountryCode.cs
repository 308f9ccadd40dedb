/*
 * Maps an ISO 3166 numeric country code to a country record that also holds the country's name and
 * its two- and three-letter codes. The records live in one private static list that is built when
 * the class is first used and is never modified afterwards by this class.
 * GetCountryFromNumericCode is the only lookup. It scans that list in declaration order and
 * returns the first entry whose numeric code the input string ends with, or null when the input is
 * blank or nothing matches. Callers get the shared list instances themselves, so setting a
 * property on a returned object changes the entry that every later lookup sees.
 */
using System.Collections.Generic;
using System.Linq;

namespace DecodeUtils.Tools
{
    /// <summary>
    /// Country code
    /// </summary>
    public class Iso3166CountryCode
    {
        /// <summary>
        /// Name of country
        /// </summary>
        public string CountryName { get; set; }

        /// <summary>
        /// ISO Code on 2 letters
        /// </summary>
        public string TwoLettersCode { get; set; }

        /// <summary>
        /// Iso code on 3 letters
        /// </summary>
        public string ThreeLettersCode { get; set; }

        /// <summary>
        /// Default nummeric code
        /// </summary>
        public string NumericCode { get; set; }

        /// <summary>
        /// Leaves every property null, so the caller has to fill them through the public setters.
        /// An instance built this way is never in the lookup list, because the list is built only
        /// with the four-argument constructor below.
        /// </summary>
        public Iso3166CountryCode()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Iso3166CountryCode(string countryName, string twoLettersCode, string threeLettersCode, string numericCode)
        {
            // The four values are stored exactly as given, with no check on length, case or
            // format. The numeric code stays a string on purpose, so codes with leading zeros such
            // as "004" keep all three characters. If it became the integer 4, the suffix match in
            // GetCountryFromNumericCode would compare against "4" and would match any input ending
            // in 4.
            CountryName = countryName;
            // The two-letter code is kept as passed and is not normalised, so any comparison
            // against it elsewhere depends on the case used in the list, which is upper case for
            // every entry.
            TwoLettersCode = twoLettersCode;
            // The three-letter code is stored unchanged, just like the two-letter code. Nothing
            // here relates it to the two-letter code, so the list entries alone keep the two
            // consistent.
            ThreeLettersCode = threeLettersCode;
            // This is the only field GetCountryFromNumericCode matches on. Its exact characters,
            // including leading zeros, decide which inputs resolve to this country.
            NumericCode = numericCode;
        }

        /// <summary>
        /// Retreives country code from numeric code 
        /// </summary>
        public static Iso3166CountryCode GetCountryFromNumericCode(string code)
        {
            // A null, empty or whitespace-only code returns null straight away. Without this guard
            // a null input would throw when EndsWith is called on it. Empty or blank input would
            // reach the scan and simply find no three-digit suffix.
            if (string.IsNullOrWhiteSpace(code))
            {
                // Null is the same "no country" result that the query below returns when no entry
                // matches. Callers therefore cannot tell a blank input from an unknown code.
                return null;
            }

            // This is a suffix match, not an equality test. Every entry in the list carries a
            // three-digit code, so in effect the last three characters of the input decide the
            // result. For example, "250" returns France, and so do "0250" and "X250", because each
            // ends with "250". "840" returns United States. "40" returns null, because a
            // two-character string cannot end with any three-character code. "250 " also returns
            // null, because the trailing space stops the suffix from matching; the input is not
            // trimmed. The list is scanned in declaration order and FirstOrDefault stops at the
            // first hit, so the order of entries would decide the result if two entries ever
            // shared a suffix. FirstOrDefault yields null when the scan finds no match.
            return (from c in Countries where code.EndsWith(c.NumericCode) select c).FirstOrDefault();
        }

        #region ISO3166 code country list

        /// <summary>
        /// List of countries
        /// </summary>
        private static readonly List<Iso3166CountryCode> Countries = new List<Iso3166CountryCode>
            {
new Iso3166CountryCode("Afghanistan", "AF", "AFG", "004"),
new Iso3166CountryCode("Åland Islands", "AX", "ALA", "248"),
new Iso3166CountryCode("Albania", "AL", "ALB", "008"),
new Iso3166CountryCode("Algeria", "DZ", "DZA", "012"),
new Iso3166CountryCode("American Samoa", "AS", "ASM", "016"),
new Iso3166CountryCode("Andorra", "AD", "AND", "020"),
new Iso3166CountryCode("Angola", "AO", "AGO", "024"),
new Iso3166CountryCode("Anguilla", "AI", "AIA", "660"),
new Iso3166CountryCode("Antarctica", "AQ", "ATA", "010"),
new Iso3166CountryCode("Antigua and Barbuda", "AG", "ATG", "028"),
new Iso3166CountryCode("Argentina", "AR", "ARG", "032"),
new Iso3166CountryCode("Armenia", "AM", "ARM", "051"),
new Iso3166CountryCode("Aruba", "AW", "ABW", "533"),
new Iso3166CountryCode("Australia", "AU", "AUS", "036"),
new Iso3166CountryCode("Austria", "AT", "AUT", "040"),
new Iso3166CountryCode("Azerbaijan", "AZ", "AZE", "031"),
new Iso3166CountryCode("Bahamas", "BS", "BHS", "044"),
new Iso3166CountryCode("Bahrain", "BH", "BHR", "048"),
new Iso3166CountryCode("Bangladesh", "BD", "BGD", "050"),
new Iso3166CountryCode("Barbados", "BB", "BRB", "052"),
new Iso3166CountryCode("Belarus", "BY", "BLR", "112"),
new Iso3166CountryCode("Belgium", "BE", "BEL", "056"),
new Iso3166CountryCode("Belize", "BZ", "BLZ", "084"),
new Iso3166CountryCode("Benin", "BJ", "BEN", "204"),
new Iso3166CountryCode("Bermuda", "BM", "BMU", "060"),
new Iso3166CountryCode("Bhutan", "BT", "BTN", "064"),
new Iso3166CountryCode("Bolivia, Plurinational State of", "BO", "BOL", "068"),
new Iso3166CountryCode("Bonaire, Sint Eustatius and Saba", "BQ", "BES", "535"),
new Iso3166CountryCode("Bosnia and Herzegovina", "BA", "BIH", "070"),
new Iso3166CountryCode("Botswana", "BW", "BWA", "072"),
new Iso3166CountryCode("Bouvet Island", "BV", "BVT", "074"),
new Iso3166CountryCode("Brazil", "BR", "BRA", "076"),
new Iso3166CountryCode("British Indian Ocean Territory", "IO", "IOT", "086"),
new Iso3166CountryCode("Brunei Darussalam", "BN", "BRN", "096"),
new Iso3166CountryCode("Bulgaria", "BG", "BGR", "100"),
new Iso3166CountryCode("Burkina Faso", "BF", "BFA", "854"),
new Iso3166CountryCode("Burundi", "BI", "BDI", "108"),
new Iso3166CountryCode("Cambodia", "KH", "KHM", "116"),
new Iso3166CountryCode("Cameroon", "CM", "CMR", "120"),
new Iso3166CountryCode("Canada", "CA", "CAN", "124"),
new Iso3166CountryCode("Cabo Verde", "CV", "CPV", "132"),
new Iso3166CountryCode("Cayman Islands", "KY", "CYM", "136"),
new Iso3166CountryCode("Central African Republic", "CF", "CAF", "140"),
new Iso3166CountryCode("Chad", "TD", "TCD", "148"),
new Iso3166CountryCode("Chile", "CL", "CHL", "152"),
new Iso3166CountryCode("China", "CN", "CHN", "156"),
new Iso3166CountryCode("Christmas Island", "CX", "CXR", "162"),
new Iso3166CountryCode("Cocos (Keeling) Islands", "CC", "CCK", "166"),
new Iso3166CountryCode("Colombia", "CO", "COL", "170"),
new Iso3166CountryCode("Comoros", "KM", "COM", "174"),
new Iso3166CountryCode("Congo", "CG", "COG", "178"),
new Iso3166CountryCode("Congo, Democratic Republic of the", "CD", "COD", "180"),
new Iso3166CountryCode("Cook Islands", "CK", "COK", "184"),
new Iso3166CountryCode("Costa Rica", "CR", "CRI", "188"),
new Iso3166CountryCode("Côte d'Ivoire", "CI", "CIV", "384"),
new Iso3166CountryCode("Croatia", "HR", "HRV", "191"),
new Iso3166CountryCode("Cuba", "CU", "CUB", "192"),
new Iso3166CountryCode("Curaçao", "CW", "CUW", "531"),
new Iso3166CountryCode("Cyprus", "CY", "CYP", "196"),
new Iso3166CountryCode("Czech Republic", "CZ", "CZE", "203"),
new Iso3166CountryCode("Denmark", "DK", "DNK", "208"),
new Iso3166CountryCode("Djibouti", "DJ", "DJI", "262"),
new Iso3166CountryCode("Dominica", "DM", "DMA", "212"),
new Iso3166CountryCode("Dominican Republic", "DO", "DOM", "214"),
new Iso3166CountryCode("Ecuador", "EC", "ECU", "218"),
new Iso3166CountryCode("Egypt", "EG", "EGY", "818"),
new Iso3166CountryCode("El Salvador", "SV", "SLV", "222"),
new Iso3166CountryCode("Equatorial Guinea", "GQ", "GNQ", "226"),
new Iso3166CountryCode("Eritrea", "ER", "ERI", "232"),
new Iso3166CountryCode("Estonia", "EE", "EST", "233"),
new Iso3166CountryCode("Ethiopia", "ET", "ETH", "231"),
new Iso3166CountryCode("Falkland Islands (Malvinas)", "FK", "FLK", "238"),
new Iso3166CountryCode("Faroe Islands", "FO", "FRO", "234"),
new Iso3166CountryCode("Fiji", "FJ", "FJI", "242"),
new Iso3166CountryCode("Finland", "FI", "FIN", "246"),
new Iso3166CountryCode("France", "FR", "FRA", "250"),
new Iso3166CountryCode("French Guiana", "GF", "GUF", "254"),
new Iso3166CountryCode("French Polynesia", "PF", "PYF", "258"),
new Iso3166CountryCode("French Southern Territories", "TF", "ATF", "260"),
new Iso3166CountryCode("Gabon", "GA", "GAB", "266"),
new Iso3166CountryCode("Gambia", "GM", "GMB", "270"),
new Iso3166CountryCode("Georgia", "GE", "GEO", "268"),
new Iso3166CountryCode("Germany", "DE", "DEU", "276"),
new Iso3166CountryCode("Ghana", "GH", "GHA", "288"),
new Iso3166CountryCode("Gibraltar", "GI", "GIB", "292"),
new Iso3166CountryCode("Greece", "GR", "GRC", "300"),
new Iso3166CountryCode("Greenland", "GL", "GRL", "304"),
new Iso3166CountryCode("Grenada", "GD", "GRD", "308"),
new Iso3166CountryCode("Guadeloupe", "GP", "GLP", "312"),
new Iso3166CountryCode("Guam", "GU", "GUM", "316"),
new Iso3166CountryCode("Guatemala", "GT", "GTM", "320"),
new Iso3166CountryCode("Guernsey", "GG", "GGY", "831"),
new Iso3166CountryCode("Guinea", "GN", "GIN", "324"),
new Iso3166CountryCode("Guinea-Bissau", "GW", "GNB", "624"),
new Iso3166CountryCode("Guyana", "GY", "GUY", "328"),
new Iso3166CountryCode("Haiti", "HT", "HTI", "332"),
new Iso3166CountryCode("Heard Island and McDonald Islands", "HM", "HMD", "334"),
new Iso3166CountryCode("Holy See (Vatican City State)", "VA", "VAT", "336"),
new Iso3166CountryCode("Honduras", "HN", "HND", "340"),
new Iso3166CountryCode("Hong Kong", "HK", "HKG", "344"),
new Iso3166CountryCode("Hungary", "HU", "HUN", "348"),
new Iso3166CountryCode("Iceland", "IS", "ISL", "352"),
new Iso3166CountryCode("India", "IN", "IND", "356"),
new Iso3166CountryCode("Indonesia", "ID", "IDN", "360"),
new Iso3166CountryCode("Iran, Islamic Republic of", "IR", "IRN", "364"),
new Iso3166CountryCode("Iraq", "IQ", "IRQ", "368"),
new Iso3166CountryCode("Ireland", "IE", "IRL", "372"),
new Iso3166CountryCode("Isle of Man", "IM", "IMN", "833"),
new Iso3166CountryCode("Israel", "IL", "ISR", "376"),
new Iso3166CountryCode("Italy", "IT", "ITA", "380"),
new Iso3166CountryCode("Jamaica", "JM", "JAM", "388"),
new Iso3166CountryCode("Japan", "JP", "JPN", "392"),
new Iso3166CountryCode("Jersey", "JE", "JEY", "832"),
new Iso3166CountryCode("Jordan", "JO", "JOR", "400"),
new Iso3166CountryCode("Kazakhstan", "KZ", "KAZ", "398"),
new Iso3166CountryCode("Kenya", "KE", "KEN", "404"),
new Iso3166CountryCode("Kiribati", "KI", "KIR", "296"),
new Iso3166CountryCode("Korea, Democratic People's Republic of", "KP", "PRK", "408"),
new Iso3166CountryCode("Korea, Republic of", "KR", "KOR", "410"),
new Iso3166CountryCode("Kuwait", "KW", "KWT", "414"),
new Iso3166CountryCode("Kyrgyzstan", "KG", "KGZ", "417"),
new Iso3166CountryCode("Lao People's Democratic Republic", "LA", "LAO", "418"),
new Iso3166CountryCode("Latvia", "LV", "LVA", "428"),
new Iso3166CountryCode("Lebanon", "LB", "LBN", "422"),
new Iso3166CountryCode("Lesotho", "LS", "LSO", "426"),
new Iso3166CountryCode("Liberia", "LR", "LBR", "430"),
new Iso3166CountryCode("Libya", "LY", "LBY", "434"),
new Iso3166CountryCode("Liechtenstein", "LI", "LIE", "438"),
new Iso3166CountryCode("Lithuania", "LT", "LTU", "440"),
new Iso3166CountryCode("Luxembourg", "LU", "LUX", "442"),
new Iso3166CountryCode("Macao", "MO", "MAC", "446"),
new Iso3166CountryCode("Macedonia, the former Yugoslav Republic of", "MK", "MKD", "807"),
new Iso3166CountryCode("Madagascar", "MG", "MDG", "450"),
new Iso3166CountryCode("Malawi", "MW", "MWI", "454"),
new Iso3166CountryCode("Malaysia", "MY", "MYS", "458"),
new Iso3166CountryCode("Maldives", "MV", "MDV", "462"),
new Iso3166CountryCode("Mali", "ML", "MLI", "466"),
new Iso3166CountryCode("Malta", "MT", "MLT", "470"),
new Iso3166CountryCode("Marshall Islands", "MH", "MHL", "584"),
new Iso3166CountryCode("Martinique", "MQ", "MTQ", "474"),
new Iso3166CountryCode("Mauritania", "MR", "MRT", "478"),
new Iso3166CountryCode("Mauritius", "MU", "MUS", "480"),
new Iso3166CountryCode("Mayotte", "YT", "MYT", "175"),
new Iso3166CountryCode("Mexico", "MX", "MEX", "484"),
new Iso3166CountryCode("Micronesia, Federated States of", "FM", "FSM", "583"),
new Iso3166CountryCode("Moldova, Republic of", "MD", "MDA", "498"),
new Iso3166CountryCode("Monaco", "MC", "MCO", "492"),
new Iso3166CountryCode("Mongolia", "MN", "MNG", "496"),
new Iso3166CountryCode("Montenegro", "ME", "MNE", "499"),
new Iso3166CountryCode("Montserrat", "MS", "MSR", "500"),
new Iso3166CountryCode("Morocco", "MA", "MAR", "504"),
new Iso3166CountryCode("Mozambique", "MZ", "MOZ", "508"),
new Iso3166CountryCode("Myanmar", "MM", "MMR", "104"),
new Iso3166CountryCode("Namibia", "NA", "NAM", "516"),
new Iso3166CountryCode("Nauru", "NR", "NRU", "520"),
new Iso3166CountryCode("Nepal", "NP", "NPL", "524"),
new Iso3166CountryCode("Netherlands", "NL", "NLD", "528"),
new Iso3166CountryCode("New Caledonia", "NC", "NCL", "540"),
new Iso3166CountryCode("New Zealand", "NZ", "NZL", "554"),
new Iso3166CountryCode("Nicaragua", "NI", "NIC", "558"),
new Iso3166CountryCode("Niger", "NE", "NER", "562"),
new Iso3166CountryCode("Nigeria", "NG", "NGA", "566"),
new Iso3166CountryCode("Niue", "NU", "NIU", "570"),
new Iso3166CountryCode("Norfolk Island", "NF", "NFK", "574"),
new Iso3166CountryCode("Northern Mariana Islands", "MP", "MNP", "580"),
new Iso3166CountryCode("Norway", "NO", "NOR", "578"),
new Iso3166CountryCode("Oman", "OM", "OMN", "512"),
new Iso3166CountryCode("Pakistan", "PK", "PAK", "586"),
new Iso3166CountryCode("Palau", "PW", "PLW", "585"),
new Iso3166CountryCode("Palestine, State of", "PS", "PSE", "275"),
new Iso3166CountryCode("Panama", "PA", "PAN", "591"),
new Iso3166CountryCode("Papua New Guinea", "PG", "PNG", "598"),
new Iso3166CountryCode("Paraguay", "PY", "PRY", "600"),
new Iso3166CountryCode("Peru", "PE", "PER", "604"),
new Iso3166CountryCode("Philippines", "PH", "PHL", "608"),
new Iso3166CountryCode("Pitcairn", "PN", "PCN", "612"),
new Iso3166CountryCode("Poland", "PL", "POL", "616"),
new Iso3166CountryCode("Portugal", "PT", "PRT", "620"),
new Iso3166CountryCode("Puerto Rico", "PR", "PRI", "630"),
new Iso3166CountryCode("Qatar", "QA", "QAT", "634"),
new Iso3166CountryCode("Réunion", "RE", "REU", "638"),
new Iso3166CountryCode("Romania", "RO", "ROU", "642"),
new Iso3166CountryCode("Russian Federation", "RU", "RUS", "643"),
new Iso3166CountryCode("Rwanda", "RW", "RWA", "646"),
new Iso3166CountryCode("Saint Barthélemy", "BL", "BLM", "652"),
new Iso3166CountryCode("Saint Helena, Ascension and Tristan da Cunha", "SH", "SHN", "654"),
new Iso3166CountryCode("Saint Kitts and Nevis", "KN", "KNA", "659"),
new Iso3166CountryCode("Saint Lucia", "LC", "LCA", "662"),
new Iso3166CountryCode("Saint Martin (French part)", "MF", "MAF", "663"),
new Iso3166CountryCode("Saint Pierre and Miquelon", "PM", "SPM", "666"),
new Iso3166CountryCode("Saint Vincent and the Grenadines", "VC", "VCT", "670"),
new Iso3166CountryCode("Samoa", "WS", "WSM", "882"),
new Iso3166CountryCode("San Marino", "SM", "SMR", "674"),
new Iso3166CountryCode("Sao Tome and Principe", "ST", "STP", "678"),
new Iso3166CountryCode("Saudi Arabia", "SA", "SAU", "682"),
new Iso3166CountryCode("Senegal", "SN", "SEN", "686"),
new Iso3166CountryCode("Serbia", "RS", "SRB", "688"),
new Iso3166CountryCode("Seychelles", "SC", "SYC", "690"),
new Iso3166CountryCode("Sierra Leone", "SL", "SLE", "694"),
new Iso3166CountryCode("Singapore", "SG", "SGP", "702"),
new Iso3166CountryCode("Sint Maarten (Dutch part)", "SX", "SXM", "534"),
new Iso3166CountryCode("Slovakia", "SK", "SVK", "703"),
new Iso3166CountryCode("Slovenia", "SI", "SVN", "705"),
new Iso3166CountryCode("Solomon Islands", "SB", "SLB", "090"),
new Iso3166CountryCode("Somalia", "SO", "SOM", "706"),
new Iso3166CountryCode("South Africa", "ZA", "ZAF", "710"),
new Iso3166CountryCode("South Georgia and the South Sandwich Islands", "GS", "SGS", "239"),
new Iso3166CountryCode("South Sudan", "SS", "SSD", "728"),
new Iso3166CountryCode("Spain", "ES", "ESP", "724"),
new Iso3166CountryCode("Sri Lanka", "LK", "LKA", "144"),
new Iso3166CountryCode("Sudan", "SD", "SDN", "729"),
new Iso3166CountryCode("Suriname", "SR", "SUR", "740"),
new Iso3166CountryCode("Svalbard and Jan Mayen", "SJ", "SJM", "744"),
new Iso3166CountryCode("Swaziland", "SZ", "SWZ", "748"),
new Iso3166CountryCode("Sweden", "SE", "SWE", "752"),
new Iso3166CountryCode("Switzerland", "CH", "CHE", "756"),
new Iso3166CountryCode("Syrian Arab Republic", "SY", "SYR", "760"),
new Iso3166CountryCode("Taiwan, Province of China", "TW", "TWN", "158"),
new Iso3166CountryCode("Tajikistan", "TJ", "TJK", "762"),
new Iso3166CountryCode("Tanzania, United Republic of", "TZ", "TZA", "834"),
new Iso3166CountryCode("Thailand", "TH", "THA", "764"),
new Iso3166CountryCode("Timor-Leste", "TL", "TLS", "626"),
new Iso3166CountryCode("Togo", "TG", "TGO", "768"),
new Iso3166CountryCode("Tokelau", "TK", "TKL", "772"),
new Iso3166CountryCode("Tonga", "TO", "TON", "776"),
new Iso3166CountryCode("Trinidad and Tobago", "TT", "TTO", "780"),
new Iso3166CountryCode("Tunisia", "TN", "TUN", "788"),
new Iso3166CountryCode("Turkey", "TR", "TUR", "792"),
new Iso3166CountryCode("Turkmenistan", "TM", "TKM", "795"),
new Iso3166CountryCode("Turks and Caicos Islands", "TC", "TCA", "796"),
new Iso3166CountryCode("Tuvalu", "TV", "TUV", "798"),
new Iso3166CountryCode("Uganda", "UG", "UGA", "800"),
new Iso3166CountryCode("Ukraine", "UA", "UKR", "804"),
new Iso3166CountryCode("United Arab Emirates", "AE", "ARE", "784"),
new Iso3166CountryCode("United Kingdom", "GB", "GBR", "826"),
new Iso3166CountryCode("United States", "US", "USA", "840"),
new Iso3166CountryCode("United States Minor Outlying Islands", "UM", "UMI", "581"),
new Iso3166CountryCode("Uruguay", "UY", "URY", "858"),
new Iso3166CountryCode("Uzbekistan", "UZ", "UZB", "860"),
new Iso3166CountryCode("Vanuatu", "VU", "VUT", "548"),
new Iso3166CountryCode("Venezuela, Bolivarian Republic of", "VE", "VEN", "862"),
new Iso3166CountryCode("Viet Nam", "VN", "VNM", "704"),
new Iso3166CountryCode("Virgin Islands, British", "VG", "VGB", "092"),
new Iso3166CountryCode("Virgin Islands, U.S.", "VI", "VIR", "850"),
new Iso3166CountryCode("Wallis and Futuna", "WF", "WLF", "876"),
new Iso3166CountryCode("Western Sahara", "EH", "ESH", "732"),
new Iso3166CountryCode("Yemen", "YE", "YEM", "887"),
new Iso3166CountryCode("Zambia", "ZM", "ZMB", "894"),
new Iso3166CountryCode("Zimbabwe", "ZW", "ZWE", "716"),
            };

        #endregion
    }
}
