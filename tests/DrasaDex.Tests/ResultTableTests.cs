/*
 * Checks how the result table's HTML is read back: marked rows are copied to the clipboard as CSV,
 * product links, review links or ASINs; their weight and dimension texts are pulled out and
 * converted between units; and the whole table is exported to CSV or tab-separated text. Every
 * test works from the one four-row Html table built with the Site helpers, so each expected string
 * traces back to its rows. Clipboard and message work runs inside Site.Ui. The clipboard is read
 * right after each copy call because the next call replaces it.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DrasaDex.Models.RightClick;
using Xunit;

namespace DrasaDex.Tests
{
    public class ResultTableTests
    {
        /// <summary>
        /// Rows 1 and 4 have the class selected, row 3 has context-menu-active and row 2 has no
        /// class. The copy, weight and dimension tests expect exactly rows 1, 3 and 4, so both
        /// classes count as marked. Row 4 has an image where its dimension text would be.
        /// </summary>
        static readonly string Html = Site.Table(
            Site.Row("selected", 1, "B0AAAAAAA1", "1.2 kg", "10 x 5 x 2 Inches"),
            Site.Row("", 2, "B0AAAAAAA2", "500 g", "20 x 10 cm"),
            Site.Row("context-menu-active", 3, "B0AAAAAAA3", "2 pounds", "20 x 10 cm"),
            Site.Row("selected", 4, "B0AAAAAAA4", "8 Ounces", "<img src=\"miss.png\">"));

        [Fact]
        public void Copy_SelectedRows_ToClipboard()
        {
            var copied = new string[4];
            Site.Ui(() =>
            {
                var main = new Main();
                main.CopySelectedItem(Html);
                copied[0] = Clipboard.GetText();
                main.CopySelectedProductLink(Html);
                copied[1] = Clipboard.GetText();
                main.CopySelectedProductReviewLink(Html, "UK");
                copied[2] = Clipboard.GetText();
                main.CopySelectedProductASIN(Html);
                copied[3] = Clipboard.GetText();
            });

            // The image in row 4 leaves an empty last field in the copied CSV, and every row ends
            // in CRLF, the last one included.
            Assert.Equal("1,Title B0AAAAAAA1,B0AAAAAAA1,$9.99,1.2 kg,10 x 5 x 2 Inches\r\n"
                + "3,Title B0AAAAAAA3,B0AAAAAAA3,$9.99,2 pounds,20 x 10 cm\r\n"
                + "4,Title B0AAAAAAA4,B0AAAAAAA4,$9.99,8 Ounces,\r\n", copied[0]);
            Assert.Equal("http://www.amazon.com/dp/B0AAAAAAA1,http://www.amazon.com/dp/B0AAAAAAA3,http://www.amazon.com/dp/B0AAAAAAA4", copied[1]);
            // The UK region changes the host to amazon.co.uk and uses the product-reviews path,
            // while the product links copied just before use amazon.com/dp.
            Assert.Equal("http://www.amazon.co.uk/product-reviews/B0AAAAAAA1,http://www.amazon.co.uk/product-reviews/B0AAAAAAA3,http://www.amazon.co.uk/product-reviews/B0AAAAAAA4", copied[2]);
            Assert.Equal("B0AAAAAAA1,B0AAAAAAA3,B0AAAAAAA4", copied[3]);
        }

        [Fact]
        public void Weight_OfMarkedRows_ConvertsEachUnit()
        {
            var weights = Globals.GetWeight(Html);

            // weights holds only the marked rows, in table order, so weights[1] is row 3 and
            // weights[2] is row 4.
            Assert.Equal(new[] { "B0AAAAAAA1", "B0AAAAAAA3", "B0AAAAAAA4" }, weights.Select(w => w.Key));
            // 1.2 kg to grams is 1.2 × 1000 = 1200; 2 pounds to ounces is 2 × 16 = 32; 8 ounces to
            // pounds is 8 / 16 = 0.5.
            Assert.Equal(1200M, new WeightConversion(weights[0].Value, WeightType.Gram).Convert());
            // The raw text is passed here because row 2 is not marked and has no entry in weights;
            // 500 / 1000 = 0.5 kg.
            Assert.Equal(0.5M, new WeightConversion("500 g", WeightType.KiloGrams).Convert());
            Assert.Equal(32M, new WeightConversion(weights[1].Value, WeightType.Ounce).Convert());
            Assert.Equal(0.5M, new WeightConversion(weights[2].Value, WeightType.Pounds).Convert());
        }

        [Fact]
        public void Dimension_OfMarkedRows_ConvertsOrKeepsUnit()
        {
            // parts again holds only the marked rows: parts[1] is row 3 (20 x 10 cm) and parts[2]
            // is row 4, whose value is the raw img tag.
            var parts = Globals.GetDimension(Html);

            Assert.Equal("10 x 5 x 2 Inches", parts[0].Value);
            // Converting to the unit the text already uses returns it unchanged.
            Assert.Equal("10 x 5 x 2 Inches", new DimensionConverter(parts[0].Value, DimensionType.Inch).Convert());
            Assert.Contains("miss.png", parts[2].Value);
            // Inches to cm multiplies by 2.54 and keeps two decimals: 10 → 25.40, 5 → 12.70, 2 →
            // 5.08.
            Assert.Equal("25.40 x 12.70 x 5.08 cm", new DimensionConverter(parts[0].Value, DimensionType.Cm).Convert());
            // Cm to inch keeps six decimals and writes the unit as inch: 20 × 0.393701 = 7.874020
            // and 10 × 0.393701 = 3.937010.
            Assert.Equal("7.874020 x 3.937010 inch", new DimensionConverter(parts[1].Value, DimensionType.Inch).Convert());
            Assert.Equal("20 x 10 cm", new DimensionConverter(parts[1].Value, DimensionType.Cm).Convert());
        }

        [Fact]
        public void Export_CsvAndText_WritesTableAndTellsUser()
        {
            // Both files go to the temp folder, and the extension picks the format: .csv is
            // comma-separated and .txt is tab-separated.
            var csv = Path.Combine(Path.GetTempPath(), "drasadex-export.csv");
            var txt = Path.ChangeExtension(csv, ".txt");

            var told = Site.Ui(() =>
            {
                Globals.ExportTable(Html, csv, null);
                Globals.ExportTable(Html, txt, null);
            });

            var lines = File.ReadAllLines(csv);
            // The export writes a header plus all four rows, marked or not, which makes 5 lines.
            Assert.Equal(5, lines.Length);
            Assert.Equal("#,Title,ASIN,Price,Weight,Dimension", lines[0]);
            // In the export, the image in row 4 becomes not-extracted, unlike the empty field in
            // the clipboard copy.
            Assert.Equal("4,Title B0AAAAAAA4,B0AAAAAAA4,$9.99,8 Ounces,not-extracted", lines[4]);
            Assert.Equal("2\tTitle B0AAAAAAA2\tB0AAAAAAA2\t$9.99\t500 g\t20 x 10 cm", File.ReadAllLines(txt)[2]);
            // Site.Ui returns one Export File entry for each of the two exports, in call order.
            Assert.Equal(new[] { "Export File", "Export File" }, told);
        }
    }
}
