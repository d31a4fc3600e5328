using System.IO;
using FirebirdSql.Data.FirebirdClient;
using Quanedex.Common.FbUtils;

namespace Quanedex.Common.Database
{
    public static class DbUtils
    {
        /// <summary>
        /// Baut die Datenbank-Verbindung neu auf: prüft, dass sich die Datenbank öffnen lässt, und schreibt die Client-Datenbank
        /// (<see cref="DOffice.ClientMdbFileName"/>), die auf sie verweist.
        /// </summary>
        public static void CreateClientMdb(string dbName, bool overwrite, DProgress progress)
        {
            progress?.Report(0);
            using (var con = new FbConnection(FbUtil.GetEmbeddedConnectionString(dbName)))
            {
                con.Open();
            }

            progress?.Report(50);
            var clientMdb = DOffice.ClientMdbFileName;
            if (overwrite || !File.Exists(clientMdb))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(clientMdb));
                File.WriteAllLines(clientMdb, new[] { "Database=" + dbName, "DbDir=" + DFile.AddDirSeparator(Path.GetDirectoryName(dbName)) });
            }

            progress?.Report(100);
        }
    }
}
