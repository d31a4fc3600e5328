namespace Quanedex.Common.Backup
{
    public static class BackupUtils
    {
        /// <summary>
        /// Gibt dem Dateinamen die Endung einer verschlüsselten (<paramref name="encrypted"/>) oder unverschlüsselten Sicherung;
        /// eine vorhandene Sicherungsendung wird ersetzt.
        /// </summary>
        public static string NormalizeFileName(string fileName, bool encrypted)
        {
            var extension = BackupFileExtensions.GetExtension(fileName);
            if (extension == BackupFileExtensions.TarBz || extension == BackupFileExtensions.TarBzEncrypted)
            {
                fileName = fileName.Substring(0, fileName.Length - extension.Length);
            }

            return fileName + (encrypted ? BackupFileExtensions.TarBzEncrypted : BackupFileExtensions.TarBz);
        }
    }
}
