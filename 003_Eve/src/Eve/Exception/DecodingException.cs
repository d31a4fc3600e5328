/*
 * An internal, sealed exception for decoding failures that carries a one-byte alert code, exposed
 * under the name CertAlert. The code is 1 when only a message is given.
 */
namespace Eve.Exception
{
#region Usings

using System;
using System.Runtime.Serialization;
#endregion

/// <summary>
/// Marked serializable, but the alert code is not written to the serialization data; the
/// serialization constructor takes it as an argument instead.
/// </summary>
[Serializable]
internal sealed class DecodingException : ApplicationException
{
    #region Private Fields

    private readonly byte _alert;

    #endregion

    #region Properties

    /// <summary />
    public byte CertAlert { get { return this._alert; } }

    #endregion
    #region Constructor

    /// <summary />
    internal DecodingException(string sMessage)
        : base(sMessage)
    {
        this._alert = (byte)1;
    }

    /// <summary />
    internal DecodingException(string sMessage, int alert)
        : base(sMessage)
    {
        // Narrowed to the low 8 bits unless checked arithmetic is enabled, e.g. 260 becomes 4.
        this._alert = (byte)alert;
    }

    /// <summary />
    internal DecodingException(string sMessage, byte alert)
        : base(sMessage)
    {
        this._alert = alert;
    }

    /// <summary />
    internal DecodingException(SerializationInfo info, StreamingContext context, byte alert)
        : base(info, context)
    {
        this._alert = alert;
    }

    internal DecodingException(string sMessage, Exception ex, byte alert)
        : base(sMessage, ex)
    {
        this._alert = alert;
    }

    #endregion
}
}
