namespace Quanedex.Common
{
    /// <summary>
    /// Die Angaben zur Software, die in eXTra-Nachrichten stehen (Hersteller und Produkt der Anwendung).
    /// </summary>
    public static class ExtraDefaults
    {
        public static readonly string Manufacturer = "Quanedex GmbH";

        public static readonly string Product = DOffice.Product;
    }
}
