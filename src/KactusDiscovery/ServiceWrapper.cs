using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the sessionful channel of contract T to the application server at
    /// net.tcp://{servidor}/{servicio}: servidor is the server's host and port, servicio the
    /// service's name.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string servicio)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
            Channel = factory.CreateChannel();
        }
    }
}
