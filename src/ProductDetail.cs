/*
 * Downloads the product page for one ASIN in the US or UK store, parses it with AngleSharp and
 * fills a Detail record field by field. GetProductDetail sets the shared _doc and _detail and then
 * calls the reader methods in order. Each reader queries the parsed page and writes its own Detail
 * fields, with "not-given" as the placeholder where a reader finds nothing. The opportunities
 * score is computed last because it reads the rating set earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AngleSharp.Html.Parser;
using AngleSharp.Html.Dom;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DrasaDex
{
    /// <summary>
    /// Every field is kept as scraped text; numbers such as Rating stay strings until a caller like
    /// OpportunitiesScore parses them.
    /// </summary>
    public class Detail
    {
        public string ASIN;
        public string Rank;
        public string MainCategory;
        public string Rating;
        public string Reviews;
        public string Weight;
        public string ShipBy;
        public string TotalOffers;
        public string Dimension;
        public string FBASize;
        public string Opportunites;
    }

    public class ProductDetail
    {
        string _asin;
        Region _region;
        /// <summary>
        /// Set in GetProductDetail and read by every reader method, so the readers depend on that
        /// call having run first.
        /// </summary>
        IHtmlDocument _doc;
        Detail _detail;

        public ProductDetail(string asin, Region region)
        {
            this._asin = asin;
            this._region = region;

        }

        public Detail GetProductDetail()
        {

            // Regions other than US and UK leave the URL empty.
            string url = string.Empty;
            switch (_region)
            {

                case Region.US:
                    url = $"http://www.amazon.com/dp/{_asin}";
                    break;
                case Region.UK:
                    url = $"https://www.amazon.co.uk/gp/product/{_asin}";
                    break;

            }
            _detail = new Detail
            {
                ASIN = _asin
            };
            var parser = new HtmlParser();

            var response = Globals.DownloadPage(url, InstaRequestType.Detail);
            _doc = parser.ParseDocument(response);

            // RatingAndReview must run before OpportunitiesScore below, which scores the Rating it
            // sets.
            ReadRank();
            RatingAndReview();
            ShippingWeight();
            SetShipBy();
            SetOffers();
            SetDimensions();

            _detail.FBASize = "not-given";
            _detail.Opportunites = _detail.OpportunitiesScore();

            return _detail;

        }

        /// <summary>
        /// Tries three page layouts in turn: the SalesRank list for the category, then the
        /// details-table row labelled Best Sellers Rank for category and rank, then the SalesRank
        /// span for the rank alone.
        /// </summary>
        void ReadRank()
        {
            _detail.MainCategory = "not-given";
            bool ranksearch = false;
            var category = _doc?.QuerySelector("#SalesRank ul li:first-child")?.QuerySelector("a")?.TextContent;
            if (!string.IsNullOrEmpty(category))
            {
                _detail.MainCategory = category;

            }
            else
            {
                var rankEntry = _doc.QuerySelector(".prodDetSectionEntry:contains('Best Sellers Rank')");
                if (rankEntry != null)
                {
                    // Keeps the nested spans whose text contains "Top", which marks the rank line.
                    var rankSpans = rankEntry.NextElementSibling.QuerySelectorAll("span > span")?.Where(x => !(x == null || x.TextContent?.IndexOf("Top") == -1));
                    if (rankSpans.Any())
                    {
                        var categoryTag = rankSpans.FirstOrDefault().QuerySelector("a")?.TextContent;

                        _detail.MainCategory = categoryTag;

                        // Links are removed before the text is read so that category names do not
                        // mix into the rank. Splitting on "#", "in", spaces and ">" then puts the
                        // number first, so "#1,234 in (" gives "1,234".
                        foreach (var a in rankSpans.First().QuerySelectorAll("a"))
                        {
                            a.Remove();
                        }

                        var spans = rankSpans.FirstOrDefault().TextContent.Split(new string[] { "#", "in", " ", ">" }, StringSplitOptions.RemoveEmptyEntries);
                        if (spans.Any())
                        {
                            ranksearch = true;
                            _detail.Rank = spans.FirstOrDefault();
                        }
                    }
                }

            }

            if (!ranksearch)
            {
                var rankText = _doc.QuerySelector("#SalesRank ul li:first-child span:first-child")?.TextContent;
                if (!string.IsNullOrEmpty(rankText))
                {
                    // For "#5,678 in Books", splitting on "in" leaves "#5,678 ". The hash is then
                    // removed and the text trimmed, giving "5,678".
                    _detail.Rank = rankText.Split(new string[] { "in" }, StringSplitOptions.RemoveEmptyEntries)?[0].Replace("#", string.Empty).Trim();
                }
            }
        }

        void RatingAndReview()
        {
            // A title such as "4.5 out of 5 stars" is split on "out", and the first piece trims to
            // "4.5".
            _detail.Rating = _doc.QuerySelector("#acrPopover")?.Attributes?["title"]?.Value?.Split(new string[] { "out" }, StringSplitOptions.RemoveEmptyEntries)?[0]?.Trim();
            // "1,234 ratings" yields its first word "1,234", which becomes "1234" once the comma
            // is removed.
            _detail.Reviews = _doc.QuerySelector("#acrCustomerReviewText")?.TextContent?.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries)?[0].Replace(",", "")?.Trim();

        }

        void ShippingWeight()
        {

            // The Shipping Weight list item is tried first: the last nested span is taken, with
            // its link removed and its brackets stripped. If that gives nothing, the Item Weight
            // table entry is used, and failing that the value is "not-given".
            var weightcontent = _doc.QuerySelector("li:contains('Shipping Weight:')");

            if (weightcontent != null)
            {
                var spans = weightcontent.QuerySelectorAll("span > span");
                if (spans.Any())
                {
                    spans.Last().QuerySelector("a")?.Remove();

                    _detail.Weight = spans.Last().TextContent.Replace("(", string.Empty).Replace(")", string.Empty)?.Trim();
                }
            }


            if (string.IsNullOrEmpty(_detail.Weight))
            {
                var weightEntry = _doc.QuerySelector(".prodDetSectionEntry:contains('Item Weight')");
                if (weightEntry != null)
                {
                    _detail.Weight = weightEntry.NextElementSibling.TextContent.Trim();
                }
                else
                    _detail.Weight = "not-given";
            }

        }

        void SetShipBy()
        {
            // Sets fixed text per region; any other region leaves ShipBy unset.
            switch (_region)
            {
                case Region.US:
                    _detail.ShipBy = "Sold and Ship by Amazon.com";
                    break;
                case Region.UK:
                    _detail.ShipBy = "Sold and Ship by Amazon.co.uk";
                    break;

            }
        }

        void SetOffers()
        {
            var offerTag = _doc.QuerySelector("#mbc .a-size-small");
            if (offerTag != null)
            {
                // Only the text before "from" is searched, and its first run of digits becomes the
                // count: "New (12) from $9.99" gives "12".
                var subpart = offerTag.TextContent.Split(new string[] { "from" }, StringSplitOptions.RemoveEmptyEntries)[0];
                _detail.TotalOffers = Regex.Match(subpart, @"\d+").Value;
            }


            // A missing tag and a text with no digits both end in the "not-given" placeholder.
            if (string.IsNullOrEmpty(_detail.TotalOffers))
            {
                _detail.TotalOffers = "not-given";
            }
        }


        void SetDimensions()
        {
            _detail.Dimension = "not-given";

            // Takes the second cell of the first row of the details table as the dimensions.
            // Without that cell the placeholder remains.
            var dimensionCell = _doc.QuerySelector("#productDetails_detailBullets_sections1 tr:nth-child(1) td:nth-child(2)");
            if (dimensionCell != null)
            {
                _detail.Dimension = dimensionCell.TextContent.Trim();
            }
        }

    }
}
