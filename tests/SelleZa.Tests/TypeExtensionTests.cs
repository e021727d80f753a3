using System.Globalization;
using RENRAVO.Infra.TypeExtension;
using Xunit;

namespace SelleZa.Tests
{
    public class TypeExtensionTests
    {
        [Fact]
        public void IntegersAreReadInBrazilianFormAndBadTextGivesZero()
        {
            Assert.Equal(5000, MyInteger.Parse("5.000"));
            Assert.Equal(0, MyInteger.Parse("-5"));
            Assert.Equal(0, MyInteger.FromString("abc"));
            Assert.Null(MyInteger.ToNulableInt("x"));
            Assert.Equal(12, MyInteger.ToNulableInt(" 12 "));
        }
    }
}
