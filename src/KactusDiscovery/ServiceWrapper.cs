using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the sessionful channel of contract T to the application server at
    /// net.tcp://{valueA}/{valueB}: valueA is the server's host and port, valueB the service's name.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
