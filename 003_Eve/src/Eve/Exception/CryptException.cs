/*
 * An internal, sealed exception for cryptographic operations that carries a one-byte alert code,
 * exposed as CryptAlert. The code is 1 when only a message is given; otherwise it is taken from
 * the caller.
 */
namespace Eve.Exception
{
#region Usings

using System;
using System.Runtime.Serialization;

#endregion

/// <summary>
/// Exception for public-key cryptography operations.
/// </summary>
[Serializable]
internal sealed class CryptException : ApplicationException
{
    #region

    #region Private Fields

    private readonly byte _alert;

    #endregion

    #region Properties

    /// <summary />
    public byte CryptAlert { get { return this._alert; } }

    #endregion

    #region Constructor

    /// <summary />
    internal CryptException(string sMessage)
        : base(sMessage)
    {
        this._alert = (byte)1;
    }

    /// <summary>CryptException constructor for CryptException.</summary>
    internal CryptException(string sMessage, int alert)
        : base(sMessage)
    {
        // The int is narrowed to its low 8 bits unless checked arithmetic is enabled, e.g. 300
        // becomes 44.
        this._alert = (byte)alert;
    }

    /// <summary />
    internal CryptException(string sMessage, byte alert)
        : base(sMessage)
    {
        this._alert = alert;
    }

    internal CryptException(SerializationInfo info, StreamingContext context, byte alert)
        : base(info, context)
    {
        // The alert comes from the argument, not from the serialization data, and no GetObjectData
        // override stores it.
        this._alert = alert;
    }

    internal CryptException(string sMessage, Exception ex, byte alert)
        : base(sMessage, ex)
    {
        this._alert = alert;
    }

    #endregion

    #endregion
}

// CryptException
}
