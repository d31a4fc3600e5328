using System;
using Portable.Licensing;
using Quanedex.Common;
using Quanedex.LicenseInformation;
using Quanedex.Start.Utilities.Licenses;
using Xunit;

namespace Program.Tests
{
    [Collection(nameof(Installation))]
    public class RuleTests
    {
        private static License Licence(string id, int quantity)
        {
            return License.Load($"<License><Id>{id}</Id><Type>Standard</Type><Quantity>{quantity}</Quantity></License>");
        }

        [Fact]
        public void Licences_are_queried_again_after_the_interval_or_when_the_clock_went_back()
        {
            var interval = new LicenseQueryInterval();
            var now = new DateTime(2026, 12, 10, 9, 0, 0);
            Assert.True(interval.IsQueryRequired(now, DLicenseQueryInterval.Daily, null));
            Assert.False(interval.IsQueryRequired(now, DLicenseQueryInterval.Daily, now.AddHours(-8)));
            Assert.True(interval.IsQueryRequired(now, DLicenseQueryInterval.Daily, now.AddHours(-10)));
            Assert.True(interval.IsQueryRequired(now, DLicenseQueryInterval.Daily, now.AddDays(1)));
        }

        [Fact]
        public void An_activation_result_tells_activated_replaced_and_deactivated_licences_apart()
        {
            const string a = "00000000-0000-0000-0000-00000000000a", b = "00000000-0000-0000-0000-00000000000b", c = "00000000-0000-0000-0000-00000000000c";
            var result = new LicenseActivationResult(new[] { Licence(a, 1), Licence(b, 1) }, new[] { Licence(b, 2), Licence(c, 1) });
            Assert.Equal(new Guid(c), Assert.Single(result.LicensesToActivate).Id);
            Assert.Equal(new Guid(b), Assert.Single(result.LicensesToReplace).Id);
            Assert.Equal(new Guid(a), Assert.Single(result.LicensesToDeactivate).Id);
            Assert.True(result.IsChanged);
            Assert.False(new LicenseActivationResult(new[] { Licence(a, 1) }, new[] { Licence(a, 1) }).IsChanged);
        }
    }
}
