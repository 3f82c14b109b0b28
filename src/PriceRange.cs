/*
 * Holds a lower and an upper price bound.
 */
namespace DrasaDex
{
    public class PriceRange
    {
        public decimal StartPrice;
        public decimal EndPrice;
    }
}
