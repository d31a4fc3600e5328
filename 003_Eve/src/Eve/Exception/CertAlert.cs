/*
 * Pairs a certificate alert description with a severity level. The level is either passed in or,
 * with the one-argument constructor, inferred from the description by InferAlertLevel. IsWarning
 * and IsFatal only compare the stored level. Message looks up text for the stored description
 * through the static GetAlertMessage.
 */
#region Usings
#endregion

namespace Eve.Exception
{
using Eve.Exception.Enum;
#region Usings

#endregion

/// <summary />
public class CertAlert
{
    /// <summary>
    /// Not readonly because InferAlertLevel, a method rather than the constructor itself, assigns
    /// it; outside construction nothing writes it.
    /// </summary>
    private AlertLevel _level;
    private readonly CertAlertDescription _description;

    #region Properties

    public AlertLevel Level { get { return this._level; } }

    public CertAlertDescription Description { get { return this._description; } }
    /// <summary>
    /// Static, so text can be obtained for any description without an instance; Message calls it
    /// with the stored description.
    /// </summary>
    public static string GetAlertMessage(CertAlertDescription description)
    {
        switch (description)
        {
        case CertAlertDescription.IsExpired:
            return "";
        case CertAlertDescription.InvalidFormat:
            return "";
        default:
            return "";
        }
    }

   
    public string Message { get { return GetAlertMessage(this._description); } }

    public bool IsWarning
    {
        get
        {
            return this._level == AlertLevel.Warning;
        }
    }

    public bool IsFatal
    {
        get
        {
            return this._level == AlertLevel.Fatal;
        }
    }

    #endregion

   
    #region Constructor

    /// <summary />
    public CertAlert(CertAlertDescription description)
    {
        this._description = description;
        // The level comes only from the description here; a description not listed in
        // InferAlertLevel leaves _level at the enum's default value.
        this.InferAlertLevel();
    }

    /// <summary />
    public CertAlert(AlertLevel level, CertAlertDescription description)
    {
        this._level = level;
        this._description = description;
    }

    #endregion

    #region Private Methods

    private void InferAlertLevel()
    {
        // Both listed descriptions map to Fatal, so IsFatal is true and IsWarning false for alerts
        // built this way from them.
        switch (this._description)
        {
            case CertAlertDescription.IsExpired:
                this._level = AlertLevel.Fatal;
                break;
            case CertAlertDescription.InvalidFormat:
                this._level = AlertLevel.Fatal;
                break;
        }
    }

    #endregion
}
}
