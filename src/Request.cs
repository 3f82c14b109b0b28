/*
 * Declares a two-member RequestType enum, Normal and HEAD, nested in the partial Request class.
 */
using System.Net.Http;

namespace DrasaDex
{
    public partial class Request
    {
        public enum RequestType
        {
            Normal, HEAD
        }
    }
}
