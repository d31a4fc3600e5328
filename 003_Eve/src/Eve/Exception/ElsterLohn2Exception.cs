namespace Eve.Exception
{
using System;
/// <summary>
/// Adds no state to ElsterException, so a handler catching ElsterException also receives this type.
/// </summary>
public class ElsterLohn2Exception : ElsterException
{
    public ElsterLohn2Exception() { }

    public ElsterLohn2Exception(string message) : base(message) { }

    public ElsterLohn2Exception(string message, Exception inner) : base(message, inner) { }
}
}
