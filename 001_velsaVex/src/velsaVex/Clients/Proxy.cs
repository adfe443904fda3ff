/*
 * Routes every request through one fixed proxy address, exempts no host, and holds whatever
 * credentials are assigned to it.
 */
namespace velsaVex.Clients
{
    using System;
    using System.Net;

    public class Proxy : IWebProxy
    {
        private readonly Uri _proxyUri;
        private ICredentials _credentials;

        public Proxy(Uri proxyUri)
        {
            _proxyUri = proxyUri;
        }

        public ICredentials Credentials
        {
            get => _credentials;
            set => _credentials = value;
        }

        public Uri GetProxy(Uri destination)
        {
            // The same proxy is returned whatever the destination.
            return _proxyUri;
        }

        public bool IsBypassed(Uri host)
        {
            // No host is exempt, so even local addresses pass through the proxy.
            return false;
        }

        public bool UseDefaultCredentials(bool useDefaultCredentials)
        {
            return useDefaultCredentials;
        }
    }
}
