using System;
using System.IO;

namespace Quanedex.Common
{
    public static class DFile
    {
        public static string AddDirSeparator(string dir)
        {
            return dir.EndsWith(Path.DirectorySeparatorChar.ToString()) || dir.EndsWith(Path.AltDirectorySeparatorChar.ToString())
                ? dir
                : dir + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Prüft, ob der Text ein gültiger absoluter Verzeichnispfad ist.
        /// </summary>
        public static bool IsPathValid(string path)
        {
            try
            {
                return !string.IsNullOrWhiteSpace(path) && Path.IsPathRooted(path) && Path.GetFullPath(path) != null;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException)
            {
                return false;
            }
        }

        public static void CopyStream(Stream input, Stream output)
        {
            input.CopyTo(output);
        }

        /// <summary>
        /// Löscht die Datei, wenn es sie gibt; false, wenn sie nicht gelöscht werden konnte.
        /// </summary>
        public static bool DelFile(string fileName)
        {
            try
            {
                File.Delete(fileName);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }

        public static bool CreateDir(string dir)
        {
            try
            {
                Directory.CreateDirectory(dir);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Verschiebt alle Dateien und Unterverzeichnisse von <paramref name="source"/> nach <paramref name="target"/>.
        /// </summary>
        public static bool MoveDir(string source, string target, DProgress progress)
        {
            source = AddDirSeparator(source);
            try
            {
                var files = Directory.Exists(source) ? Directory.GetFiles(source, "*", SearchOption.AllDirectories) : new string[0];
                for (var i = 0; i < files.Length; i++)
                {
                    var targetFile = Path.Combine(target, files[i].Substring(source.Length));
                    Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
                    File.Copy(files[i], targetFile, true);
                    progress?.Report(100 * (i + 1) / files.Length);
                }

                foreach (var file in files)
                {
                    File.Delete(file);
                }

                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
