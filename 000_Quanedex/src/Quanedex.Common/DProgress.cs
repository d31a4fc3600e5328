namespace Quanedex.Common
{
    /// <summary>
    /// Ein Abschnitt (<c>from</c> bis <c>to</c>) eines <see cref="DProgressbar"/>, in den ein Vorgang seinen Fortschritt (0 bis 100) meldet.
    /// </summary>
    public class DProgress
    {
        private readonly DProgressbar _progressbar;
        private readonly int _from;
        private readonly int _to;

        public DProgress(DProgressbar progressbar, int from, int to)
        {
            _progressbar = progressbar;
            _from = from;
            _to = to;
        }

        public void Report(int percent)
        {
            _progressbar.Value = _from + (_to - _from) * percent / 100;
        }
    }
}
