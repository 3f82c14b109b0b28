/*
 * Exercises start-up, the product search, the product detail reader and the wait dialog against
 * pages served by the Site helpers. Search builds a ProductSearchAdvanced for page 1 with the node
 * name Building Sets and a price range, and SearchProductAjax yields the products found. A zero
 * bound in the range means that side has no limit. Each test first sets the global proxy setting
 * through Site.UseProxy, because that setting and the search's own proxy flag together decide
 * whether pages download.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DrasaDex.Tests
{
    public class StartAndSearchTests
    {
        [Fact]
        public void Start_LicenceRefuses_ProgramEnds()
        {
            // The splash runs its own message loop; when the licence is refused, the program ends
            // without Globals.Main being set.
            Site.Ui(() => Application.Run(new Splash()));

            Assert.Null(Globals.Main);
        }

        static ProductSearchAdvanced Search(string keyword, Region region, SearchMode mode, string nodeval, bool extractMore,
            bool useProxy, decimal start, decimal end, Rating rating, Discount discount = Discount.All)
        {
            var range = new PriceRange { StartPrice = start, EndPrice = end };
            return new ProductSearchAdvanced(keyword, 1, "Building Sets", region, mode, nodeval, extractMore, 200, useProxy, range, rating, discount);
        }

        [Fact]
        public void ProductSearch_PagesInAskedOrder_ThroughItsOwnProxyFlag()
        {
            Site.UseProxy(false);

            // The global setting is off but this search's own proxy flag is on, and the results
            // still come back.
            var found = Search("brick building", Region.US, SearchMode.PriceLowtoHigh, "101110", false, true, 0, 0, Rating.All).SearchProductAjax().ToList();

            // Results come in price order, low to high, across the pages, and Rank is each
            // product's position, 1 to 5, in that order.
            Assert.Equal(new[] { "B0US000005", "B0US000003", "B0US000001", "B0US000002", "B0US000004" }, found.Select(p => p.ASIN));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, found.Select(p => p.Rank));
            var percent = new int[2];
            Site.Ui(() => { var main = new Main(); percent[0] = main.GetRank(5, 1); percent[1] = main.GetRank(5, 4); });
            // The expected values fit (total − rank + 1) × 100 / total: with 5 results, rank 1
            // gives 100 and rank 4 gives 40.
            Assert.Equal(new[] { 100, 40 }, percent);
            var first = found[0];
            // Rating is a decimal, Reviews an int, and Site is the host of the region.
            Assert.Equal(new object[] { "Brick Building Set Mini Cars", "$9.99", 4.1M, 2004, "Building Sets", "www.amazon.com", Region.US },
                new object[] { first.Title, first.SalePrice, first.Rating, first.Reviews, first.NodeName, first.Site, first.Region });

            var uk = Search("brick building", Region.UK, SearchMode.AvgCustomerReview, null, false, true, 0, 0, Rating.All).SearchProductAjax().ToList();
            Assert.Equal(new[] { "B0UK000001", "B0UK000002" }, uk.Select(p => p.ASIN));
            Assert.All(uk, p => Assert.Equal("www.amazon.co.uk", p.Site));
        }

        [Fact]
        public void ProductSearch_PriceAndRatingFilter_KeepSiteRanks()
        {
            Site.UseProxy(false);

            var found = Search("brick building", Region.US, SearchMode.Relevance, null, false, true, 0, 50, Rating.Gt4).SearchProductAjax().ToList();

            // $1,299.00 is over the bound, $89.99 too, and 3.8 stars is under 4.
            Assert.Equal(new[] { "B0US000001", "B0US000005" }, found.Select(p => p.ASIN));
            // Filtered-out products do not renumber the rest: the two that pass keep their site
            // ranks, 1 and 5.
            Assert.Equal(new[] { 1, 5 }, found.Select(p => p.Rank));

            var pricey = Search("brick building", Region.US, SearchMode.Relevance, null, false, true, 1000, 0, Rating.All).SearchProductAjax();
            // With start 1000 and end 0, only the $1,299.00 product is left, so a zero end sets no
            // upper bound.
            Assert.Equal("B0US000004", pricey.Single().ASIN);

            // 28% and 50% off the list price; 10% off and no list price are left out.
            var off = Search("brick building", Region.US, SearchMode.Relevance, null, false, true, 0, 0, Rating.All, Discount.D25).SearchProductAjax();
            Assert.Equal(new[] { "B0US000001", "B0US000005" }, off.Select(p => p.ASIN));
        }

        [Fact]
        public void ProductSearch_ExtractMore_CarriesDetail()
        {
            Site.UseProxy(true);

            // With extractMore on, the search also fills in detail fields such as category, main
            // rank, weight, seller, offers and dimensions, and a missing FBA size stays not-given.
            var p = Search("saucepan", Region.US, SearchMode.Relevance, null, true, true, 0, 0, Rating.All).SearchProductAjax().Single();

            Assert.Equal(new[] { "Kitchen & Dining", "2,118", "1.5 kg", "Sold and Ship by Amazon.com", "6", "40 x 20 x 12 cm", "not-given", "90" },
                new[] { p.MainCategory, p.MainRank, p.Weight, p.ShipBy, p.TotalOffer, p.Dimensions, p.FBASize, p.Opportunites });
        }

        [Fact]
        public void ProductSearch_PageThatFailsToDownload_EndsSearch()
        {
            Site.UseProxy(false);

            // With both proxy settings off, the page download fails and the search ends with no
            // products.
            Assert.Empty(Search("brick", Region.US, SearchMode.Relevance, null, false, false, 0, 0, Rating.All).SearchProductAjax());
        }

        [Fact]
        public void ProductDetail_ReadsProductPage_AndUnknownAsinIsNotGiven()
        {
            Site.UseProxy(true);

            var d = new ProductDetail("B0US000004", Region.US).GetProductDetail();
            Assert.Equal(new[] { "8,450", "Toys & Games", "4.9", "410", "12 kg", "40 x 20 x 8 inches", "3", "98" },
                new[] { d.Rank, d.MainCategory, d.Rating, d.Reviews, d.Weight, d.Dimension, d.TotalOffers, d.Opportunites });

            var none = new ProductDetail("B0NOTHERE0", Region.US).GetProductDetail();
            // For an unknown ASIN, fields read from the page default to not-given, while
            // Opportunites is not-extracted.
            Assert.Equal(new[] { "not-given", "not-given", "not-given", "not-extracted" }, new[] { none.MainCategory, none.Weight, none.TotalOffers, none.Opportunites });
        }

        [Fact]
        public void Wait_CancelButton_RaisesCancel()
        {
            var cancelled = false;
            Site.Ui(() =>
            {
                var wait = new Forms.Wait();
                wait.Cancel += () => cancelled = true;
                wait.Show();
                // 250 out of 200 would be 125 percent, but the bar is expected at 100, so an
                // over-full count ends at a full bar.
                wait.progressBar.Value = Globals.GetPercentage(250, 200);
                ((Button)wait.Controls["btnCancel"]).PerformClick();
                Assert.Equal(100, wait.progressBar.Value);
                wait.Close();
            });

            // Clicking btnCancel raises the Cancel event, which the handler records in this flag.
            Assert.True(cancelled);
        }
    }
}
