using System;

namespace JetBrains.Annotations
{
    /// <summary>
    /// Kennzeichnet Parameter, Rückgabewerte, Felder und Eigenschaften, die nie <c>null</c> sind (für die Code-Analyse).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                    AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event |
                    AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.GenericParameter)]
    internal sealed class NotNullAttribute : Attribute
    {
    }
}
