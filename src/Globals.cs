using AngleSharp.Dom;
using AngleSharp.Dom.Html;
using AngleSharp.Parser.Html;
using DrasaDex.Models;
using DrasaDex.Models.RightClick;
using CsvHelper;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;

namespace DrasaDex
{
    /// <summary>
    /// Enum Search mode to fetch the results list from Amazon Site based on user prefer.
    /// </summary>
    public enum SearchMode
    {
        /// <summary>
        /// The numbers are explicit, so enum order should not be relied on for stored or passed
        /// values.
        /// </summary>
        Relevance = 0, Featured = 1, PriceLowtoHigh = 2, PriceHightoLow = 3, AvgCustomerReview = 4, NewestArrivals = 5
    }

    /// <summary>
    /// Modes of Fetch control
    /// </summary>
    public enum Modes
    {
        BestSeller, NewReleases, MoversnShakers, MostWishedFor, MostGifted
    }

    /// <summary>
    /// Choose items by Region
    /// </summary>
    public enum Region
    {
        /// <summary>
        /// Copy only has separate links for US and UK; any other region uses the US site.
        /// </summary>
        US = 0, UK = 1, IN = 2, AU = 3, FR = 4
    }

    /// <summary>
    /// Discount Choice
    /// </summary>
    public enum Discount
    {
        All = 0, D10 = 1, D25 = 2, D50 = 3, D70 = 4, D80 = 5, D90 = 6
    }

    /// <summary>
    /// Rating Choice
    /// </summary>
    public enum Rating
    {
        All = 0, Gt1 = 1, Gt2 = 2, Gt3 = 3, Gt4 = 4
    }

    /// <summary>
    /// Insta Request Type
    /// </summary>
    public enum InstaRequestType
    {
        Search = 0, Detail = 1
    }
}
