// Stand-in for the FastReport renderer (plain stand-in): the buttons of the preview window.
using System;

namespace FastReport
{
    [Flags]
    public enum PreviewButtons
    {
        None = 0,
        Print = 1,
        Navigator = 2,
        Close = 4,
        All = Print | Navigator | Close
    }
}
