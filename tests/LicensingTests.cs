/*
 * Checks that KeyValidator refuses an empty string, a string that is not base64, and base64 of 48
 * seeded random bytes, and that IsKeyValid is false while SerialKey is empty.
 */
using System;

using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Licensing;

using Xunit;

namespace Docu_Generator.Common.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void KeyValidatorRefusesEmptyKeysAndKeysThatAreNone()
        {
            var randomBytes = new byte[48];
            new Random(7).NextBytes(randomBytes);

            Assert.False(KeyValidator.IsValid(string.Empty));
            Assert.False(KeyValidator.IsValid("not a key!"));
            Assert.False(KeyValidator.IsValid(Convert.ToBase64String(randomBytes)));
            Assert.Equal(string.Empty, GeneralConfiguration.SerialKey);
            Assert.False(KeyValidator.IsKeyValid);
        }
    }
}
