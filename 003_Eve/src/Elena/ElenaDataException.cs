/*
 * Passes a message and a description unchanged to ElenaException and adds no members of its own.
 */
using System;

namespace Eve.Exception.Elena
{
    public class ElenaDataException : ElenaException
    {
        public ElenaDataException(string message, string description)
            : base(message, description)
        {
        }
    }
}
