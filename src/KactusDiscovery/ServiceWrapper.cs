using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds a WCF client channel for T to net.tcp://{serverAddress}/{serviceName}, where
    /// serverAddress is the server as host:port and serviceName the service's name on it. The
    /// contract requires a session, so the binding is NetTcpBinding without security.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string serverAddress, string serviceName)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + serverAddress + "/" + serviceName));
            Channel = factory.CreateChannel();
        }
    }
}
