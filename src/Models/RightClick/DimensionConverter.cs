/*
 * Converts a dimension string such as 10x5inch between inches and centimetres. Every number found
 * is multiplied by one fixed factor, and the results are joined with x and the target unit's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrasaDex.Models.RightClick
{
    public enum DimensionType
    {
        Inch, Cm
    }
    public class DimensionConverter
    {
        DimensionType target;
        String text;

        public DimensionConverter(String text, DimensionType target)
        {
            this.text = text;
            this.target = target;
        }

        public String Convert()
        {
            var factors = new Dictionary<String, Decimal>()
            {
                {"inch",2.54m},
                {"cm",.393701m}
            };

            // Units are matched in lowercase. Text already in the target unit is returned unchanged.
            var lower = text.ToLowerInvariant();
            // && binds tighter than ||, so this reads as either target-and-unit pair matching.
            if (target == DimensionType.Cm && lower.Contains("cm") || target == DimensionType.Inch && lower.Contains("inch"))
            {
                return text;
            }

            // Example: 10x5inch with target Cm splits into 10 and 5, which become 25.40 and 12.70,
            // giving 25.40 x 12.70 cm.
            var xsplit = lower.Split(new string[] { "x", "inches", "inch", "cm" }, StringSplitOptions.RemoveEmptyEntries);
            var items = new List<String>();

            foreach (var item in factors)
            {
                if (text.IndexOf(item.Key, StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    foreach (var content in xsplit)
                    {
                        var data = 0m;
                        // A piece that does not parse counts as 0 and still adds an item.
                        Decimal.TryParse(content, out data);
                        var converted = data * item.Value;
                        items.Add(converted.ToString());
                    }
                }
            }

            return String.Join(" x ", items) + " " + target.ToString().ToLower();
        }
    }
}
