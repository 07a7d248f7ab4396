using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace ATV71SketchviewCommon
{
    /// <summary>
    /// Helpers shared by the sketchview models: value texts, item lists and control names.
    /// </summary>
    public static class Utilities
    {
        private const string SketchviewUserControlBaseName = "SketchviewUserControl";

        /// <summary>
        /// Reads the AD index of an AD control id, such as "05" in "ad05SketchviewUserControl".
        /// </summary>
        private static readonly Regex ADxxControlIdRegex =
            new Regex("^ad(?<ADxx>[0-9]{2})" + SketchviewUserControlBaseName + "$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Returns the value without the unit that follows it, so "3.0 s" gives "3.0".
        /// </summary>
        public static string GetValueWithoutUnit(string value)
        {
            return value.Trim().Split(' ')[0];
        }

        /// <summary>
        /// True when both lists hold the same items in the same order, or when both are null.
        /// </summary>
        public static bool AreEnumItemsEqual(Collection<string> items, Collection<string> otherItems)
        {
            if (items == null || otherItems == null)
            {
                return items == otherItems;
            }

            return items.SequenceEqual(otherItems);
        }

        /// <summary>
        /// Builds a sketchview control name, so "ACC" with "_SwitchingParameter" gives
        /// "accSketchviewUserControl_SwitchingParameter".
        /// </summary>
        public static string BuildSketchviewControlName(string parameterId, string suffix)
        {
            return parameterId.ToLowerInvariant() + SketchviewUserControlBaseName + suffix;
        }

        /// <summary>
        /// Builds the id of the set control Sxyz of an AD control, so Set2 with
        /// "ad05SketchviewUserControl" gives "s205SketchviewUserControl". An id that is not an AD
        /// control id, null included, gives "".
        /// </summary>
        public static string BuildSxyzControlName(ParameterSet parameterSet, string adxxControlId)
        {
            Match match = adxxControlId == null ? Match.Empty : ADxxControlIdRegex.Match(adxxControlId);
            if (!match.Success)
            {
                return string.Empty;
            }

            return string.Format(CultureInfo.InvariantCulture, "s{0}{1}{2}",
                (int)parameterSet, match.Groups["ADxx"].Value, SketchviewUserControlBaseName);
        }
    }
}
