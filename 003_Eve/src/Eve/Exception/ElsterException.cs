/*
 * An EveException subtype with no extra state; its three constructors pass the message and inner
 * exception straight to the base.
 */
namespace Eve.Exception
{
#region Usings

using System;

#endregion

/// <exclude />
public class ElsterException : EveException
{
    public ElsterException() { }

    public ElsterException(string message) : base(message) { }

    public ElsterException(string message, Exception inner) : base(message, inner) { }
}
}
