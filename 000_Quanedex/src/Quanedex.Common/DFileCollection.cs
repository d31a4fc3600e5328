using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quanedex.Common
{
    /// <summary>
    /// Eine Sammlung von Dateien, etwa zur Ermittlung der Größe der Datenbanken.
    /// </summary>
    public class DFileCollection : IEnumerable<string>
    {
        private readonly List<string> _files = new List<string>();

        public long Filesize => _files.Where(File.Exists).Sum(file => new FileInfo(file).Length);

        public void AddFiles(string dir, string pattern)
        {
            AddFiles(dir, pattern, SearchOption.TopDirectoryOnly);
        }

        public void AddFiles(string dir, bool recursive)
        {
            AddFiles(dir, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        /// Die Version des zuletzt mit <see cref="AddDynDbs(string, bool)"/> gelesenen Datenverzeichnisses: 3, wenn es die
        /// Firebird-Datenbank office.fdb enthält, sonst 2 (nur Kasten-Datenbanken).
        /// </summary>
        public int DataDirVersion { get; private set; }

        /// <summary>
        /// Fügt die Datenbanken des Datenbankverzeichnisses hinzu, siehe <see cref="AddDynDbs(string, bool)"/>.
        /// </summary>
        public void AddDynDbs(bool allDbs)
        {
            AddDynDbs(DConfiguration.SysDbDir, allDbs);
        }

        /// <summary>
        /// Fügt die Datenbanken des Datenverzeichnisses <paramref name="dir"/> hinzu: office.fdb und die Kasten-Datenbanken
        /// (lohn*.mdb), mit <paramref name="allDbs"/> auch die Leerdatenbank lohn000000.mdb.
        /// </summary>
        public void AddDynDbs(string dir, bool allDbs)
        {
            AddFiles(dir, "office.fdb");
            DataDirVersion = _files.Contains(Path.Combine(dir, "office.fdb")) ? 3 : 2;
            AddFiles(dir, "lohn*.mdb");
            if (!allDbs)
            {
                _files.Remove(Path.Combine(dir, "lohn000000.mdb"));
            }
        }

        public string[] GetFiles() => _files.ToArray();

        private void AddFiles(string dir, string pattern, SearchOption option)
        {
            // Die Pfade der Aufrufer sind Windows-Pfade.
            dir = dir.Replace('\\', Path.DirectorySeparatorChar);
            if (Directory.Exists(dir))
            {
                _files.AddRange(Directory.GetFiles(dir, pattern, option).Except(_files));
            }
        }

        public IEnumerator<string> GetEnumerator() => _files.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
