/*
 * Puts parts of the chosen product rows from the results page markup on the clipboard; a row
 * counts when it has the selected or context-menu-active class. Every copy method parses the
 * markup with AngleSharp and writes fields with a CsvWriter into a StreamWriter over a
 * MemoryStream. It then flushes, rewinds the stream and reads the text back through a StreamReader
 * on that same stream. Whole rows become one CSV record each, while ASINs and links from the cell
 * two after td.rankid all go into one comma-separated record. Only US and UK get their own domain
 * in links.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using CsvHelper;
using System.IO;
using System.Windows.Forms;

namespace DrasaDex.Models.RightClick
{
    public static class Copy
    {
        /// <summary>
        /// Copy html selected row
        /// </summary>
        public static void CopySelectedItem(string html)
        {
            var parser = new HtmlParser();
            var doc = parser.ParseDocument(html);
            // The second selector catches the row the context menu was opened on, so a right-click
            // works without a selection.
            var selectedRows = doc.QuerySelectorAll("table #tbprodbody .selected, table #tbprodbody .context-menu-active");
            // With no matching row, nothing is written and the clipboard keeps its content.
            if (selectedRows.Length == 0)
                return;

            using (var ms = new MemoryStream())
            {
                using (var sr = new StreamReader(ms))
                {
                    using (var sw = new StreamWriter(ms))
                    {
                        using (var csv = new CsvWriter(sw))
                        {
                            foreach (IElement item in selectedRows)
                            {
                                var tds = item.QuerySelectorAll("td");
                                foreach (IElement td in tds)
                                {
                                    var text = td.TextContent;
                                    if (!string.IsNullOrEmpty(text))
                                        text = text.Replace("\r", string.Empty).Replace("\n", string.Empty).Trim();
                                    csv.WriteField(text);
                                }
                                csv.NextRecord();
                            }
                            // Without this flush the StreamWriter's buffered text would not yet be
                            // in ms, and the read below would return less or nothing.
                            sw.Flush();
                            // Rewinds to the start so that ReadToEnd reads everything just
                            // written.
                            ms.Position = 0;
                            var clipboardText = sr.ReadToEnd();
                            // Clipboard.SetText rejects an empty string, hence the check.
                            if (!string.IsNullOrEmpty(clipboardText))
                                Clipboard.SetText(clipboardText);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get Product Link by Product Code and Region
        /// </summary>
        internal static string GetProductLink(string productCode, Region region)
        {
            switch (region)
            {
                case Region.US:
                    return "http://www.amazon.com/dp/" + productCode;

                case Region.UK:
                    return "http://www.amazon.co.uk/dp/" + productCode;

                // IN, AU, FR and any other value fall back to the .com domain.
                default:
                    return "http://www.amazon.com/dp/" + productCode;
            }
        }

        /// <summary>
        /// Get Product Review Link by Product Code and Region
        /// </summary>
        private static string GetProductReviewLink(string productCode, Region region)
        {
            switch (region)
            {
                case Region.US:
                    return "http://www.amazon.com/product-reviews/" + productCode;

                case Region.UK:
                    return "http://www.amazon.co.uk/product-reviews/" + productCode;

                default:
                    return "http://www.amazon.com/product-reviews/" + productCode;
            }
        }

        /// <summary>
        /// Copy Selected Product Link
        /// </summary>
        /// <param name="html"></param>
        public static void CopySelectedProductLink(string html, Region reg)
        {
            var parser = new HtmlParser();
            var doc = parser.ParseDocument(html);
            // Matches the cell two siblings after td.rankid in each chosen row. The context-menu
            // branch omits #tbprodbody, so it matches such a row in any table.
            var selectedRows = doc.QuerySelectorAll("table #tbprodbody .selected td.rankid + td + td, table .context-menu-active td.rankid + td + td");
            if (selectedRows.Length == 0)
                return;

            using (var ms = new MemoryStream())
            {
                using (var sr = new StreamReader(ms))
                {
                    using (var sw = new StreamWriter(ms))
                    {
                        using (var csv = new CsvWriter(sw))
                        {
                            foreach (IElement item in selectedRows)
                            {
                                var link = GetProductLink(item.TextContent.Trim(), reg);

                                csv.WriteField(link);
                            }
                            // Pushes CsvWriter's pending fields into sw before sw itself is
                            // flushed into ms.
                            csv.Flush();
                            sw.Flush();
                            ms.Position = 0;
                            var clipboardText = sr.ReadToEnd();
                            if (!string.IsNullOrEmpty(clipboardText))
                                Clipboard.SetText(clipboardText);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copy Selected Product Review Link
        /// </summary>
        /// <param name="html"></param>
        public static void CopySelectedProductReviewLink(string html, string region)
        {
            // The region arrives as text such as UK and is matched case-sensitively. A string that
            // is neither a Region name nor a number throws ArgumentException before the page is
            // parsed.
            var reg = (Region)System.Enum.Parse(typeof(Region), region);
            var parser = new HtmlParser();
            var doc = parser.ParseDocument(html);
            var selectedRows = doc.QuerySelectorAll("table #tbprodbody .selected td.rankid + td + td, table .context-menu-active td.rankid + td + td");
            if (selectedRows.Length == 0)
                return;

            using (var ms = new MemoryStream())
            {
                using (var sr = new StreamReader(ms))
                {
                    using (var sw = new StreamWriter(ms))
                    {
                        using (var csv = new CsvWriter(sw))
                        {
                            foreach (IElement item in selectedRows)
                            {
                                // Review links follow the same region rule as product links, so
                                // IN, AU and FR also get .com.
                                var link = GetProductReviewLink(item.TextContent.Trim(), reg);

                                csv.WriteField(link);
                            }
                            csv.Flush();
                            sw.Flush();
                            ms.Position = 0;
                            var clipboardText = sr.ReadToEnd();
                            if (!string.IsNullOrEmpty(clipboardText))
                                Clipboard.SetText(clipboardText);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copy Selected ASIN
        /// </summary>
        /// <param name="html"></param>
        public static void CopySelectedASIN(string html)
        {
            var parser = new HtmlParser();
            var doc = parser.ParseDocument(html);
            // There is no early return here: with no match the loop writes nothing, and the
            // empty-text check below skips the clipboard.
            var selectedRows = doc.QuerySelectorAll("table #tbprodbody .selected td.rankid + td + td, table .context-menu-active td.rankid + td + td");

            using (var ms = new MemoryStream())
            {
                using (var sr = new StreamReader(ms))
                {
                    using (var sw = new StreamWriter(ms))
                    {
                        using (var csv = new CsvWriter(sw))
                        {
                            foreach (IElement item in selectedRows)
                            {
                                // Only trimmed; any line breaks inside the cell text are kept.
                                var text = item.TextContent.Trim();
                                csv.WriteField(text);
                            }
                            csv.Flush();
                            sw.Flush();
                            ms.Position = 0;
                            var clipboardText = sr.ReadToEnd();
                            if (!string.IsNullOrEmpty(clipboardText))
                                Clipboard.SetText(clipboardText);
                            return;
                        }
                    }
                }
            }
        }
    }
}
