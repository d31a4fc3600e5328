/*
 * Defines three serializable exception types for certificate work. CertException derives from
 * EveException and carries a one-byte alert code, which is 1 when none is given and round-trips
 * through serialization under the key "alert". CertStoreException derives from
 * ApplicationException, and CertPasswordException derives from it, so a handler for
 * CertStoreException also receives password failures. Neither of these two carries an alert code.
 */
namespace Eve.Exception
{
#region Usings

using System;
using System.Runtime.Serialization;

#endregion

/// <exclude />
[Serializable]
public sealed class CertException : EveException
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
    internal CertException(string sMessage)
        : base(sMessage)
    {
        // Default alert code when the caller gives only a message.
        this._alert = (byte)1;
    }

    /// <summary>CertException Constructor for CertException class.</summary>
    internal CertException(string sMessage, int alert)
        : base(sMessage)
    {
        // Unless the build enables checked arithmetic, the cast keeps only the low 8 bits, so 257
        // becomes 1 and 256 becomes 0.
        this._alert = (byte)alert;
    }

    /// <summary />
    internal CertException(string sMessage, byte alert)
        : base(sMessage)
    {
        this._alert = alert;
    }

    internal CertException(SerializationInfo info, StreamingContext context): base(info, context)
    {
        // Reads back the byte that GetObjectData stored; both places must use the same key string,
        // or GetByte throws during deserialization.
        this._alert = info.GetByte("alert");
    }

    internal CertException(string sMessage, Exception ex, byte alert)
        : base(sMessage, ex)
    {
        this._alert = alert;
    }

    #endregion

    /// <exclude />
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        // Stored after the base data so the serialization constructor can restore the alert code
        // alongside the message.
        info.AddValue("alert", this._alert);
    }
}

// CertException

/// <summary>
/// Exception for public-key cryptography certificate processing.
/// </summary>
[Serializable]
public class CertPasswordException : CertStoreException
{
    #region Constructor

    /// <summary>
    /// CertPasswordException constructor for CertPasswordException.
    /// </summary>
    /// <param name="sMessage"></param>
    public CertPasswordException(string sMessage)
        : base(sMessage)
    {
    }

    /// <summary />
    public CertPasswordException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    /// <summary />
    public CertPasswordException(string sMessage, Exception ex)
        : base(sMessage, ex)
    {
    }

    #endregion
}

// CertPasswordException

/// <summary>
/// Exception for public-key cryptography certificate store.
/// </summary>
[Serializable]
public class CertStoreException : ApplicationException
{
    #region Constructor

    /// <summary>
    /// CertStoreException constructor for CertStoreException.
    /// </summary>
    public CertStoreException(string sMessage)
        : base(sMessage)
    {
    }

    /// <summary />
    public CertStoreException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    /// <summary />
    public CertStoreException(string sMessage, Exception ex)
        : base(sMessage, ex)
    {
    }

    #endregion
}
}
