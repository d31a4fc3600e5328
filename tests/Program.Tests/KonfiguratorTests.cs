using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Quanedex;
using Quanedex.Common;
using Xunit;

namespace Program.Tests
{
    [Collection(nameof(Installation))]
    public class KonfiguratorTests
    {
        private static T Field<T>(Config config, string name)
        {
            return (T)typeof(Config).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(config);
        }

        private static string[] TabNames(string[] args)
        {
            using (var config = new Config(args))
            {
                return Field<TabControl>(config, "tabcontrol").TabPages.Cast<TabPage>().Select(x => x.Name).ToArray();
            }
        }

        [Fact]
        public void Start_shows_all_tabs_or_only_the_licence_or_the_system_information()
        {
            Installation.Isolated(() => Assert.Equal(new[] { "tabMain", "tabDb", "tabNetwork", "tabSys", "tabKey" }, TabNames(new string[0])));
            Installation.Isolated(() => Assert.Equal(new[] { "tabKey" }, TabNames(new[] { "-k" })));
            Installation.Isolated(() => Assert.Equal(new[] { "tabSys" }, TabNames(new[] { "-s" })));
        }
    }
}
