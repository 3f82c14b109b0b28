/*
 * Converts a weight string between kilograms, grams, pounds and ounces. GetWeightType finds the
 * source unit by looking for unit names inside the text, and GetNumber reads the first
 * space-separated word as a decimal. Convert then multiplies that number by a fixed factor for the
 * source and target pair. Text with no recognised unit, or a target of NotSpecified, gives back
 * the number unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrasaDex.Models.RightClick
{
    public enum WeightType
    {
        KiloGrams, Gram, Pounds, Ounce, NotSpecified
    }
    public class WeightConversion
    {
        /// <summary>
        /// Set once in the constructor; Convert only reads these fields.
        /// </summary>
        WeightType target;
        String text;

        public WeightConversion(String text, WeightType target)
        {
            this.text = text;
            this.target = target;
        }

        /// <summary>
        /// Finds the unit by case-insensitive substring match in dictionary order; "kg" comes
        /// before the single-letter "g" key, which matches any other text containing a g.
        /// </summary>
        WeightType GetWeightType(String text)
        {
            // Keys are matched as substrings, so text such as 3 lb or 5 oz holds none of them and
            // gives NotSpecified.
            var units = new Dictionary<String, WeightType>();
            units.Add("Pounds", WeightType.Pounds);
            units.Add("Kilogram", WeightType.KiloGrams);
            units.Add("kg", WeightType.KiloGrams);
            units.Add("Ounce", WeightType.Ounce);
            units.Add("g", WeightType.Gram);

            foreach (var item in units)
            {
                if (text.IndexOf(item.Key, StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    return item.Value;
                }
            }

            return WeightType.NotSpecified;
        }

        public Decimal Convert()
        {
            var unit = GetWeightType(text);
            var number = GetNumber(text);

            // An unknown unit skips conversion, so the result is the number as read.
            if (unit == WeightType.NotSpecified)
                return number;
            switch (unit)
            {
                case WeightType.Pounds:
                    switch (target)
                    {
                        case WeightType.Pounds:
                            return number;

                        case WeightType.KiloGrams:
                            // Example: 2 Pounds to KiloGrams gives 2 × .453592 = .906184.
                            return number * .453592m;

                        case WeightType.Gram:
                            return number * 453.592m;

                        case WeightType.Ounce:
                            // Sixteen ounces to the pound, an exact factor.
                            return number * 16;
                    }
                    break;
                case WeightType.Gram:
                    switch (target)
                    {
                        case WeightType.KiloGrams:
                            return number * .001m;

                        case WeightType.Gram:
                            return number;

                        case WeightType.Ounce:
                            return number * .035274m;

                        case WeightType.Pounds:
                            return number * .00220462m;
                    }
                    break;

                case WeightType.KiloGrams:
                    switch (target)
                    {
                        case WeightType.Pounds:
                            return number * 2.20462m;

                        case WeightType.Gram:
                            return number * 1000;

                        case WeightType.KiloGrams:
                            return number;

                        case WeightType.Ounce:
                            return number * 35.274m;
                    }
                    break;

                case WeightType.Ounce:
                    switch (target)
                    {
                        case WeightType.Ounce:
                            return number;

                        case WeightType.Gram:
                            return number * 28.3495m;

                        case WeightType.KiloGrams:
                            return number * .0283495m;

                        case WeightType.Pounds:
                            return number * .0625m;
                    }
                    break;
            }
            // Reached when target is NotSpecified, since no inner case matches it.
            return number;
        }

        /// <summary>
        /// Only the leading word is parsed, with the current culture: 1.5 kg gives 1.5, but 1.5kg
        /// has no space and fails to parse. The unit is still found there, so the converted result
        /// is 0.
        /// </summary>
        static decimal GetNumber(string text)
        {
            decimal a = 0;
            var parts = text.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Any())
            {
                Decimal.TryParse(parts.First(), out a);
            }

            return a;
        }

        public static void ConvertToPounds(String html)
        {
        }

        public static void ConvertToGrams(String html)
        {
        }

        public static void ConvertToKiloGrams(String html)
        {
        }

        public static void ConvertToOunce(String html)
        {
        }
    }
}
