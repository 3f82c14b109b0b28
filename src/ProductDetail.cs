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

    /// <summary>
    /// Scrapes a product page once for each GetProductDetail call. The DOM is shared by the private
    /// readers that follow.
    /// </summary>
    public class ProductDetail
    {
        string _asin;
        Region _region;
        IHtmlDocument _doc;
        Detail _detail;

        public ProductDetail(string asin, Region region)
        {
            this._asin = asin;
            this._region = region;

        }

        public Detail GetProductDetail()
        {

            // Other regions leave the URL empty.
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

            var response = Globals.DownloadPage(url, InstaRequestType.Detail).ToString();
            _doc = parser.ParseDocument(response);

            // SetOffers and SetDimensions fill in "not-given" defaults, but Rank and Rating can
            // stay null. The score must run last, because it reads Rating.
            ReadRank();
            RatingnReview();
            ShippingWeight();
            SetRegion();
            SetOffers();
            SetDimensions();

            _detail.FBASize = "not-given";
            _detail.Opportunites = _detail.OpporutinitiesScore();

            return _detail;

        }

        void ReadRank()
        {
            _detail.MainCategory = "not-given";
            bool ranksearch = false;
            // The older SalesRank layout is tried first. The detail-table layout is the fallback.
            var q = _doc?.QuerySelector("#SalesRank ul li:first-child")?.QuerySelector("a")?.TextContent;
            if (!string.IsNullOrEmpty(q))
            {
                _detail.MainCategory = q;

            }
            else
            {
                var q2 = _doc.QuerySelector(".prodDetSectionEntry:contains('Best Sellers Rank')");
                if (q2 != null)
                {
                    var q3 = q2.NextElementSibling.QuerySelectorAll("span > span")?.Where(x => !(x == null || x.TextContent?.IndexOf("Top") == -1));
                    if (q3.Any())
                    {
                        var categoryTag = q3.FirstOrDefault().QuerySelector("a")?.TextContent;

                        _detail.MainCategory = categoryTag;

                        // Links are removed so that the remaining text starts with the "#N" rank.
                        foreach (var a in q3.First().QuerySelectorAll("a"))
                        {
                            a.Remove();
                        }

                        // The split also breaks on "in" inside words, so only the first token is
                        // used. For example, "#1,234 in Toys" gives "1,234".
                        var spans = q3.FirstOrDefault().TextContent.Split(new string[] { "#", "in", " ", ">" }, StringSplitOptions.RemoveEmptyEntries);
                        if (spans.Any())
                        {
                            ranksearch = true;
                            _detail.Rank = spans.FirstOrDefault();
                        }
                    }
                }

            }

            // This rank fallback runs even when the category came from the first layout.
            if (!ranksearch)
            {
                var q3 = _doc.QuerySelector("#SalesRank ul li:first-child span:first-child")?.TextContent;
                if (!string.IsNullOrEmpty(q3))
                {
                    _detail.Rank = q3.Split(new string[] { "in" }, StringSplitOptions.RemoveEmptyEntries)?[0].Replace("#", string.Empty).Trim();
                }
            }
        }

        void RatingnReview()
        {
            // For example, a title of "4.5 out of 5 stars" gives "4.5".
            _detail.Rating = _doc.QuerySelector("#acrPopover")?.Attributes?["title"]?.Value?.Split(new string[] { "out" }, StringSplitOptions.RemoveEmptyEntries)?[0]?.Trim();
            // For example, "1,234 ratings" gives "1234".
            _detail.Reviews = _doc.QuerySelector("#acrCustomerReviewText")?.TextContent?.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries)?[0].Replace(",", "")?.Trim();

        }

        void ShippingWeight()
        {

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
                var mq4 = _doc.QuerySelector(".prodDetSectionEntry:contains('Item Weight')");
                if (mq4 != null)
                {
                    var mq5 = mq4.NextElementSibling.TextContent.Trim();
                    _detail.Weight = mq5;
                }
                else
                    _detail.Weight = "not-given";
            }

        }

        void SetRegion()
        {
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
            var _siteOfferTag = _doc.QuerySelector("#mbc .a-size-small");
            if (_siteOfferTag != null)
            {
                // Only text before "from" is searched, so a price that follows it is not taken as
                // the offer count.
                var subpart = _siteOfferTag.TextContent.Split(new string[] { "from" }, StringSplitOptions.RemoveEmptyEntries)[0];
                _detail.TotalOffers = Regex.Match(subpart, @"\d+").Value;
            }


            if (string.IsNullOrEmpty(_detail.TotalOffers))
            {
                _detail.TotalOffers = "not-given";
            }
        }


        void SetDimensions()
        {
            _detail.Dimension = "not-given";

            var mq7 = _doc.QuerySelector("#productDetails_detailBullets_sections1 tr:nth-child(1) td:nth-child(2)");
            if (mq7 != null)
            {
                _detail.Dimension = mq7.TextContent.Trim();
            }
        }

    }
}
