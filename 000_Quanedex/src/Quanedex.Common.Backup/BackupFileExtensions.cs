using System;

namespace Quanedex.Common.Backup
{
    /// <summary>
    /// Die Endungen der Sicherungsdateien: ein mit bzip2 gepacktes tar-Archiv, mit dem Datenbankpasswort verschlüsselt oder nicht.
    /// </summary>
    public static class BackupFileExtensions
    {
        public const string TarBz = ".tar.bz";

        public const string TarBzEncrypted = ".tar.bze";

        /// <summary>
        /// Die Endung der Datei (<see cref="TarBz"/>, <see cref="TarBzEncrypted"/> oder die letzte Endung).
        /// </summary>
        public static string GetExtension(string fileName)
        {
            foreach (var extension in new[] { TarBz, TarBzEncrypted })
            {
                if (fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                {
                    return extension;
                }
            }

            return System.IO.Path.GetExtension(fileName);
        }

        public static bool IsEncrypted(string fileName)
        {
            return GetExtension(fileName) == TarBzEncrypted;
        }
    }
}
