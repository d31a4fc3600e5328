using System;
using System.Windows.Input;

namespace QUANEDEX.Olump
{
    public static partial class Utils
    {
        /// <summary>
        /// Zeigt die Sanduhr, bis das Objekt freigegeben wird.
        /// </summary>
        public sealed class WaitCursor : IDisposable
        {
            private readonly Cursor _previous;

            public WaitCursor()
            {
                _previous = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;
            }

            public void Dispose()
            {
                Mouse.OverrideCursor = _previous;
            }
        }
    }
}
