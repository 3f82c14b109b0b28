/*
 * Turns the site's search into a lazy stream of products. Starting at the given page, it downloads
 * each results page through Globals.DownloadPage, parses it with AngleSharp, and yields a Product
 * for each tile that passes the rating, price and discount filters. It stops once limit products
 * have been yielded or a page has no result tiles. With extractMore set, each kept product first
 * costs one more request through ProductDetail. Being an iterator, it downloads nothing until the
 * caller enumerates it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AngleSharp.Html.Parser;

namespace DrasaDex
{
    /// <summary>
    /// Reads the site's search result pages one after another and yields their products, filtered
    /// by price, rating and discount.
    /// </summary>
    public class ProductSearchAdvanced
    {
        string keyword;
        int page;
        string node;
        Region region;
        SearchMode mode;
        string nodeval;
        bool extractMore;
        int limit;
        bool useProxy;
        PriceRange range;
        Rating rating;
        Discount discount;

        public ProductSearchAdvanced(string keyword, int page, string node, Region region, SearchMode mode, string nodeval, bool extractMore,
            int limit, bool useProxy, PriceRange range, Rating rating, Discount discount)
        {
            this.keyword = keyword;
            this.page = page;
            this.node = node;
            this.region = region;
            this.mode = mode;
            this.nodeval = nodeval;
            this.extractMore = extractMore;
            this.limit = limit;
            this.useProxy = useProxy;
            this.range = range;
            this.rating = rating;
            this.discount = discount;
        }

        /// <summary>
        /// The site's names of the sort orders.
        /// </summary>
        static readonly Dictionary<SearchMode, string> Sorts = new Dictionary<SearchMode, string>
        {
            { SearchMode.Relevance, "relevanceblender" },
            { SearchMode.Featured, "featured-rank" },
            { SearchMode.PriceLowtoHigh, "price-asc-rank" },
            { SearchMode.PriceHightoLow, "price-desc-rank" },
            { SearchMode.AvgCustomerReview, "review-rank" },
            { SearchMode.NewestArrivals, "date-desc-rank" }
        };

        /// <summary>
        /// The least percentage off the list price that each discount choice keeps.
        /// </summary>
        static readonly int[] LeastOff = { 0, 10, 25, 50, 70, 80, 90 };

        public IEnumerable<Product> SearchProductAjax()
        {
            var site = region == Region.UK ? "www.amazon.co.uk" : "www.amazon.com";
            var parser = new HtmlParser();
            int rank = 0, found = 0;

            // There is no page bound: only an empty page or reaching limit ends the walk, and a
            // limit of 0 or less downloads nothing.
            for (int n = page; found < limit; n++)
            {
                var url = "http://" + site + "/s?k=" + Uri.EscapeDataString(keyword ?? string.Empty) + "&page=" + n + "&s=" + Sorts[mode];
                if (!string.IsNullOrEmpty(nodeval))
                {
                    url += "&rh=n:" + nodeval;
                }

                var doc = parser.ParseDocument(Globals.DownloadPage(url, InstaRequestType.Search, useProxy));
                // Tiles with an empty data-asin are dropped here, so they neither count toward
                // rank nor reach the filters.
                var items = doc.QuerySelectorAll("[data-component-type='s-search-result'][data-asin]").Where(x => x.GetAttribute("data-asin") != "").ToList();
                if (!items.Any())
                {
                    yield break;
                }

                foreach (var item in items)
                {
                    rank++;
                    decimal stars = 0, price = 0, listPrice = 0;
                    // Text such as '4.5 out of 5 stars' is cut before 'out' and parsed. With no
                    // star tag or unreadable text, stars stays 0, which only a rating whose value
                    // is 0 lets through.
                    decimal.TryParse(item.QuerySelector(".a-icon-alt")?.TextContent.Split(new[] { "out" }, StringSplitOptions.None)[0].Trim(), out stars);
                    var priceText = item.QuerySelector(".a-price .a-offscreen")?.TextContent.Trim() ?? string.Empty;
                    // The parse result is kept as hasPrice so that active price or discount
                    // filters can drop items whose price could not be read.
                    var hasPrice = priceText.ParseAmount(ref price);
                    // The list price stays 0 when the item shows none.
                    (item.QuerySelector(".a-price.a-text-price .a-offscreen")?.TextContent ?? string.Empty).ParseAmount(ref listPrice);

                    // A price bound of 0 switches that bound off. Discount example: list price 40
                    // and price 28 give (40 - 28) * 100 / 40 = 30, so the item stays for a choice
                    // whose LeastOff entry is 25 or less and goes for 50. A list price of 0 drops
                    // it before any division.
                    if (stars < (int)rating
                        || (range.StartPrice > 0 && (!hasPrice || price < range.StartPrice))
                        || (range.EndPrice > 0 && (!hasPrice || price > range.EndPrice))
                        || (discount != Discount.All && (!hasPrice || listPrice <= 0 || (listPrice - price) * 100 / listPrice < LeastOff[(int)discount])))
                    {
                        continue;
                    }

                    // Rank counts from 1 at the starting page, not at page 1, and includes tiles
                    // the filters dropped. Review text '1,250' loses its comma before SafeInt, and
                    // a missing review link gives 0.
                    var product = new Product
                    {
                        Rank = rank,
                        ASIN = item.GetAttribute("data-asin"),
                        Title = item.QuerySelector("h2")?.TextContent.RemoveLines().Trim(),
                        SalePrice = priceText,
                        Rating = stars,
                        Reviews = item.QuerySelector("a[href*='customerReviews']")?.TextContent.Replace(",", "").Trim().SafeInt() ?? 0,
                        NodeName = node,
                        Site = site,
                        Region = region
                    };

                    if (extractMore)
                    {
                        var detail = new ProductDetail(product.ASIN, region).GetProductDetail();
                        product.MainCategory = detail.MainCategory;
                        product.MainRank = detail.Rank;
                        product.Weight = detail.Weight;
                        product.ShipBy = detail.ShipBy;
                        product.TotalOffer = detail.TotalOffers;
                        product.Dimensions = detail.Dimension;
                        product.FBASize = detail.FBASize;
                        product.Opportunites = detail.Opportunites;
                    }

                    yield return product;

                    // found counts yielded products only, so with limit 5 the walk ends right
                    // after the fifth kept item, even mid-page, without fetching another page.
                    if (++found >= limit)
                    {
                        yield break;
                    }
                }
            }
        }
    }
}
