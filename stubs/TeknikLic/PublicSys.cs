// Stand-in for the TeknikLic licence library, which cannot be had here.
// It always refuses: no key, setting or start makes it say yes.
namespace TeknikLic
{
    public class PublicSys
    {
        public bool AuthenticateBonus(string productKey, string productName, string uniqueId, string vendor)
        {
            return false;
        }
    }
}
