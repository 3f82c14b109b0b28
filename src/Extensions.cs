/*
 * Static extension helpers that turn UI option labels and scraped text into enums and numbers, and
 * build or rewrite Amazon chart URLs for a chosen mode. The methods share no state and call only
 * framework code. The label mappers fall back to a default for unknown text, and the URL helpers
 * return an empty string or the input unchanged when no case matches.
 */
using System;
using System.Data.SQLite;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Dapper;

namespace DrasaDex
{
    public static class Extensions
    {
        /// <summary>
        /// Any text containing ".com", such as a host name, maps to US. All other text, including
        /// other domain endings, maps to UK, so this method never yields FR.
        /// </summary>
        public static Region ToRegion(this string text)
        {
            if (text.IndexOf(".com") != -1)
            {
                return Region.US;
            }
            return Region.UK;
        }


        public static bool ParseAmount(this string amount, ref decimal amt)
        {
            // Thousands separators are dropped first, so "$1,299.00" gives 1299.00; the text is then
            // split on every other non-digit, non-dot run and only the first piece is parsed.
            // Pieces that are a lone dot or blank are dropped.
            var parts = Regex.Split(amount.Replace(",", ""), @"[^0-9\.]+").Where(c => c != "." && c.Trim() != "");
            // When no numeric piece remains, as with "N/A", amt is left untouched and false is
            // returned.
            if (parts.Any())
            {
                decimal.TryParse(parts.First(), out amt);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the rating feeds the score. A missing, unparsable, zero or negative rating gives
        /// "not-extracted".
        /// </summary>
        public static string OpportunitiesScore(this Detail detail)
        {
            int count = 0;
            decimal metricScore = 0;
            decimal rankingScore = 0;

            if (decimal.TryParse(detail.Rating, out rankingScore) && rankingScore > 0.0M)
            {
                // The rating is scaled from a 0-5 range to a percentage: 4.5 gives 4.5 / 5 * 100 =
                // 90, which N0 formats as "90".
                var score = (rankingScore / 5) * 100;
                metricScore += score;
                count += 100;
            }


            if (metricScore > 0)
            {
                return metricScore.ToString("N0");

            }
            return "not-extracted";


        }


        /// <summary>
        /// Maps the chart drop-down labels to modes. Any other label, null included, falls to the
        /// default branch and gives BestSeller.
        /// </summary>
        public static Modes ToMode(this string text)
        {
            switch (text)
            {
                case "Best Sellers":
                    return Modes.BestSeller;
                case "Hot New Releases":
                    return Modes.NewReleases;
                case "Movers And Shakers":
                    return Modes.MoversnShakers;
                default:
                    return Modes.BestSeller;
            }
        }

        /// <summary>
        /// Unknown sort labels, null included, fall back to Relevance.
        /// </summary>
        public static SearchMode ToSearchMode(this string text)
        {
            switch (text)
            {
                case "Relevance":
                    return SearchMode.Relevance;
                case "Featured":
                    return SearchMode.Featured;
                case "Price Low to High":
                    return SearchMode.PriceLowtoHigh;
                case "Price High to Low":
                    return SearchMode.PriceHightoLow;
                case "Avg. Customer Review":
                    return SearchMode.AvgCustomerReview;
                case "Newest Arrivals":
                    return SearchMode.NewestArrivals;
                default:
                    return SearchMode.Relevance;
            }
        }


        /// <summary>
        /// Returns 0 for null, blank, non-numeric or out-of-range text, because TryParse sets the
        /// out value to 0 when it fails.
        /// </summary>
        public static int SafeInt(this string text)
        {
            int number = 0;
            int.TryParse(text, out number);
            return number;
        }

        /// <summary>
        /// Turns a best-seller URL into another chart's URL by replacing the Best-Sellers segment,
        /// ignoring case. A URL without that segment comes back unchanged, as it does for
        /// BestSeller mode or an unlisted mode.
        /// </summary>
        public static string ToMode(this string url, Modes mode)
        {
            if (mode == Modes.BestSeller)
            {
                return url;
            }
            if (mode == Modes.NewReleases)
            {
                return Regex.Replace(url, "Best-Sellers", "new-releases", RegexOptions.IgnoreCase);
            }
            if (mode == Modes.MoversnShakers)
            {
                return Regex.Replace(url, "Best-Sellers", "movers-and-shakers", RegexOptions.IgnoreCase);
            }
            if (mode == Modes.MostWishedFor)
            {
                return Regex.Replace(url, "Best-Sellers", "most-wished-for", RegexOptions.IgnoreCase);
            }
            if (mode == Modes.MostGifted)
            {
                return Regex.Replace(url, "Best-Sellers", "most-gifted", RegexOptions.IgnoreCase);
            }
            return url;
        }

        /// <summary>
        /// Builds a US chart URL for a category node. Spaces in the name become hyphens, so "Home
        /// Kitchen" gives "Home-Kitchen", and the search index is lower-cased. Only the best-seller
        /// URL includes the name.
        /// </summary>
        public static string ToModeURL(this DisplayNode node, Modes mode)
        {

            if (node == null)
            {
                return string.Empty;
            }

            var name = node.Name.Replace(" ", "-");
            var index = node.SearchIndex.ToLower();

            if (mode == Modes.BestSeller)
            {
                return $"https://www.amazon.com/gp/Best-Sellers-{name}/zgbs/{index}/{node.NodeId}/";

            }
            if (mode == Modes.NewReleases)
            {
                return $"https://www.amazon.com/gp/new-releases/{index}/{node.NodeId}/ref=zg_bsnr_nav_1_fashion";
            }
            if (mode == Modes.MoversnShakers)
            {
                return $"https://www.amazon.com/gp/movers-and-shakers/{index}/{node.NodeId}";
            }
            if (mode == Modes.MostWishedFor)
            {
                return $"https://www.amazon.com/gp/most-wished-for/{index}/{node.NodeId}/ref=zg_mw_nav_e_1_e";
            }
            if (mode == Modes.MostGifted)
            {
                return $"https://www.amazon.com/gp/most-gifted/{index}/{node.NodeId}/ref=zg_mg_nav_m_1_m";
            }
            return string.Empty;

        }
        /// <summary>
        /// Removes only line feeds, so carriage returns from CRLF text remain. Null or empty input
        /// gives an empty string.
        /// </summary>
        public static string RemoveLines(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            return text.Replace("\n", string.Empty);
        }
    }
}
