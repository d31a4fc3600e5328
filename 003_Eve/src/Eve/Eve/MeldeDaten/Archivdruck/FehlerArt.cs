/*
 * Kind of a reported issue: None, Fehler or Hinweis, with None as zero.
 */
namespace Eve.MeldeDaten.Archivdruck
{
public enum FehlerArt
{
None = 0,
Fehler = 1,
Hinweis = 2
}
}
