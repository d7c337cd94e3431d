using PrinoVex.Licensing;

namespace PrinoVex.Recovery.EDB
{
    /// <summary>
    /// The product's activation check, asked by the licence service.
    /// </summary>
    static class AuthenticateProduct
    {
        /// <returns>false: the product is not validated</returns>
        public static bool CheckValidation()
        {
            // The answer comes from the licence service on every call; nothing is cached here.
            return LicenceService.IsProductActivated();
        }
    }
}
