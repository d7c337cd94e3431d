/*
 * Checks that CheckValidation reports the product as not validated in the test environment.
 */
using PrinoVex.Recovery.EDB;
using Xunit;

namespace EdbConverter.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void ProductIsNotValidated()
        {
            Assert.False(AuthenticateProduct.CheckValidation());
        }
    }
}
