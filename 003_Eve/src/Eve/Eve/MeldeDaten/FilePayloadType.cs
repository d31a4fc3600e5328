namespace Eve.MeldeDaten
{
public enum FilePayloadType
{
/// <summary>
/// Default value if not initialized.
/// </summary>
Unknown = 0,
DskoBased = 1,
XmlBased = 2
}
}
