// Stand-in for the FastReport renderer (plain stand-in): the texts of its windows; here German only, the locale file is
// not read.
namespace FastReport.Utils
{
    public static class Res
    {
        public static string LocaleFolder { get; set; }

        public static void LoadLocale(string fileName)
        {
        }
    }
}
