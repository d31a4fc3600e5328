using System.Collections.Generic;
using Quanedex.Common.DbUtil;
using Quanedex.Common.FbUtils;
using Xunit;

namespace Program.Tests
{
    [Collection(nameof(Installation))]
    public class DataModelTests
    {
        private static int UpdateSteps()
        {
            var steps = new List<int>();
            using (var updater = DatabaseHelper.CreateUpdater())
            {
                updater.UpdateScriptProcessed += (s, e) => steps.Add(e.Version);
                updater.Execute();
            }

            return steps.Count;
        }

        [Fact]
        public void An_empty_database_gets_the_whole_schema_and_a_second_run_changes_nothing()
        {
            FbUtil.CreateDatabase();
            Assert.NotEqual(0, UpdateSteps());
            Assert.Equal(0, UpdateSteps());

            using (var session = DatabaseHelper.SessionFactory.OpenStatelessSession())
            using (var command = session.Connection.CreateCommand())
            {
                command.CommandText = "SELECT COUNT(*) FROM RDB$RELATIONS WHERE RDB$SYSTEM_FLAG = 0";
                Assert.True(System.Convert.ToInt32(command.ExecuteScalar()) > 40);
                command.CommandText = "INSERT INTO \"Mandant\" (\"Id\", \"Name\") VALUES (5000000, 'Import')";
                command.ExecuteNonQuery();
            }

            using (var updater = DatabaseHelper.CreateIdUpdater())
            {
                Assert.True(updater.IsUpdateRequired);
                updater.Update(null);
                Assert.False(updater.IsUpdateRequired);
            }
        }
    }
}
