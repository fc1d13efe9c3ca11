namespace Runtime.API.Data
{
    public class ConnectionConfiguration
    {
        private readonly IServerConfiguration _serverConfiguration;
        private readonly IPortConfiguration _portConfiguration;
        private readonly ProxyConfiguration _proxyConfiguration;
        private readonly ReconnectConfiguration _reconnectMode;

        public ConnectionConfiguration(IServerConfiguration serverConfiguration, 
                                       IPortConfiguration portConfiguration, 
                                       ProxyConfiguration proxyConfiguration, 
                                       ReconnectConfiguration reconnectMode)
        {
            _serverConfiguration = serverConfiguration;
            _portConfiguration = portConfiguration;
            _proxyConfiguration = proxyConfiguration;
            _reconnectMode = reconnectMode;
        }

        public IServerConfiguration ServerConfiguration => _serverConfiguration;
        
        public IPortConfiguration PortConfiguration => _portConfiguration;
        
        public ProxyConfiguration ProxyConfiguration => _proxyConfiguration;

        public ReconnectConfiguration ReconnectMode => _reconnectMode;
        
        /// <summary>
        /// Returns a copy with an HTTP proxy password replaced by an empty string so it can be
        /// handed out; every other proxy type is passed through as it is.
        /// </summary>
        public ConnectionConfiguration ObscureHttpProxyPassword()
        {
            // IsPasswordSet is carried over, so a caller still knows a password exists even though
            // its value is blank.
            ProxyConfiguration proxyConfiguration = ProxyConfiguration is ProxyConfiguration.Http http
                ? new ProxyConfiguration.Http(http.Address, http.Port, http.Username, string.Empty, http.IsPasswordSet)
                : ProxyConfiguration;

            // A new object is built and this one is left unchanged, so the real password stays
            // available to code holding the original.
            return new ConnectionConfiguration(ServerConfiguration, PortConfiguration, proxyConfiguration, ReconnectMode);
        }
    }
}
