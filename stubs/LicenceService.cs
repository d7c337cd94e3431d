// Stands in for the PrinoVex licence service that activates an installed product. No such service exists
// here and it has issued no activation, so it refuses every product.
namespace PrinoVex.Licensing
{
    public static class LicenceService
    {
        public static bool IsProductActivated()
        {
            return false;
        }
    }
}
