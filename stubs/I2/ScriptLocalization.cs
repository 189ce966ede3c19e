// Stand-in for I2.Loc (I2 Localization): terms are looked up in a table the host may fill; a missing term gives null, as in the package.
using System.Collections.Generic;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        /// <summary>
        /// Stand-in only: term to text in the current language.
        /// </summary>
        public static Dictionary<string, string> Terms = new Dictionary<string, string>();

        /// <summary>
        /// The translation of term, or null when the term is null or not in the table.
        /// </summary>
        public static string Get(string term)
        {
            string translation;
            return term != null && Terms.TryGetValue(term, out translation) ? translation : null;
        }
    }
}
