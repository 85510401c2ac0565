using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds a WCF client channel for T to net.tcp://{valueA}/{valueB}, where valueA is the
    /// server as host:port and valueB the service's name on it. The contract requires a session,
    /// so the binding is NetTcpBinding without security.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
