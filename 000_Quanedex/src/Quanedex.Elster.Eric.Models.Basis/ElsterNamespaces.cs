namespace Quanedex.Elster.Eric.Models.Basis
{
    /// <summary>
    /// Namensräume der ELSTER-XML-Dokumente.
    /// </summary>
    public static class ElsterNamespaces
    {
        /// <summary>
        /// ELSTER-XML, Version 11 (TransferHeader, DatenTeil, NutzdatenHeader und die Nutzdaten der Datenabholung).
        /// </summary>
        public const string ElsterV11 = "http://www.elster.de/elsterxml/schema/v11";
    }
}
