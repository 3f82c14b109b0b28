/*
 * Flat record of one listed product. It joins the product's chart rank and node with scraped
 * detail such as rating, reviews, weight, offers, dimensions and FBA size, and with the region it
 * came from.
 */
using AngleSharp.Html.Parser;

namespace DrasaDex
{
    public class Product
    {
        public int Rank;
        public string NodeName;
        public string ASIN;
        public string Category;
        public string MainCategory;
        public string MainRank;
        public string Title;
        public string SalePrice;
        public decimal Rating;
        public int Reviews;
        public string Weight;
        public string ShipBy;
        public string Site;
        public string TotalOffer;
        public string Dimensions;
        public string FBASize;
        public string Opportunites;
        public Region Region;
    }
}
