/*
 * A sealed, serializable EveException carrying a one-byte alert code, exposed as ElsterAlert. The
 * message-only constructor uses 1. The code survives serialization because GetObjectData writes it
 * under the key "alert" and the serialization constructor reads it back.
 */
namespace Eve.Exception
{
#region Usings

using System;
using System.Runtime.Serialization;

#endregion

/// <exclude />
[Serializable]
public sealed class ElsterRecieveDateException : EveException
{
    #region Private Fields

    private readonly byte _alert;

    #endregion

    #region Properties

    /// <summary />
    public byte ElsterAlert { get { return this._alert; } }

    #endregion

    #region Constructor

    /// <summary>ElsterRecieveDateException Constructor for ElsterRecieveDateException class.</summary>
    public ElsterRecieveDateException(string sMessage, int alert)
        : base(sMessage)
    {
        // Narrowed to the low 8 bits unless checked arithmetic is enabled, e.g. 258 becomes 2.
        this._alert = (byte)alert;
    }

    /// <summary>ElsterRecieveDateException Constructor for ElsterRecieveDateException class.</summary>
    public ElsterRecieveDateException(string sMessage, byte alert)
        : base(sMessage)
    {
        this._alert = alert;
    }

    /// <summary />
    public ElsterRecieveDateException(string sMessage)
        : base(sMessage)
    {
        this._alert = 1;
    }

    /// <summary />
    internal ElsterRecieveDateException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        // Must use the same key as GetObjectData; if the key is missing, GetByte throws and
        // deserialization fails.
        this._alert = info.GetByte("alert");
    }

    internal ElsterRecieveDateException(string sMessage, Exception ex, byte alert)
        : base(sMessage, ex)
    {
        this._alert = alert;
    }

    #endregion

    /// <exclude />
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Base data is written first so the message and inner exception are restored together with
        // the alert.
        base.GetObjectData(info, context);
        info.AddValue("alert", this._alert);
    }
}

// ElsterRecieveDateException
}
