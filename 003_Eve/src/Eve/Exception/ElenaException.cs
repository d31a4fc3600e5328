/*
 * An internal, sealed exception carrying a one-byte alert code, readable through ElenaAlert. The
 * message-only constructor sets the code to 1; every other constructor takes it from the caller.
 */
namespace Eve.Exception
{
#region Usings

using System;
using System.Runtime.Serialization;

#endregion

/// <summary>
/// Exception for ELENA operations.
/// </summary>
[Serializable]
internal sealed class ElenaException : ApplicationException
{
    #region Private Fields

    private readonly byte _alert;

    #endregion

    #region Properties

    /// <summary />
    public byte ElenaAlert { get { return this._alert; } }

    #endregion

    #region Constructor

    /// <summary>ElenaException Constructor for ElenaException class.</summary>
    public ElenaException(string sMessage, int alert)
        : base(sMessage)
    {
        // Narrowed to the low 8 bits unless checked arithmetic is enabled, e.g. 511 becomes 255.
        this._alert = (byte)alert;
    }

    /// <summary>ElenaException Constructor for ElenaException class.</summary>
    public ElenaException(string sMessage, byte alert)
        : base(sMessage)
    {
        this._alert = alert;
    }

    /// <summary />
    public ElenaException(string sMessage)
        : base(sMessage)
    {
        this._alert = 1;
    }

    /// <summary />
    internal ElenaException(SerializationInfo info, StreamingContext context, byte alert)
        : base(info, context)
    {
        // The alert is not read from the serialization data; the caller must supply it.
        this._alert = alert;
    }

    internal ElenaException(string sMessage, Exception ex, byte alert)
        : base(sMessage, ex)
    {
        this._alert = alert;
    }

    #endregion
}

// ElenaException
}
