using System;
using System.Linq;

namespace Quanedex.Common
{
    /// <summary>
    /// Die Schalter der Befehlszeile ("-k", "/k" oder "--k").
    /// </summary>
    public class DCmdLine
    {
        private readonly string[] _args;

        public DCmdLine(string[] args)
        {
            _args = args;
        }

        public bool ParamExists(string name)
        {
            return _args.Any(arg => string.Equals(arg.TrimStart('-', '/'), name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
