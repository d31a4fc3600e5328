/*
 * Names logging levels as strings, each field holding text equal to its own name.
 */
using NHibernate;

namespace Eve.DB
{
    internal static class Level
    {
        public static string All = "All";
        public static string Debug = "Debug";
        public static string Error = "Error";
        public static string Info = "Info";
        public static string Off = "Off";
    }
}
