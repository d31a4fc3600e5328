using System;
using System.Net;

namespace Eve.Util
{
    /// <summary>
    /// Delegate used to create a proxy configuration
    /// </summary>
    public delegate System.Net.IWebProxy CreateProxyDelegate(Uri uri);
}
