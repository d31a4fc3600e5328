namespace Eve.MeldeDaten.Import
{
/// <summary>
/// Because Success is 0, an unassigned ImportStatus field reports success even if no import ran.
/// </summary>
public enum ImportStatus
{
/// <summary>
/// Default value if not initialized.
/// </summary>
Success = 0,
/// <summary>
/// At least one MSB failed to import properly. ErrorMessage should hold a detailed text about the situation.
/// </summary>
PartialFailure = 1,
/// <summary>
/// The complete package failed to import properly. ErrorMessage should hold a detailed text about the situation.
/// </summary>
Failure = 2
}
}
