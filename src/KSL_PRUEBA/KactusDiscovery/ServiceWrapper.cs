using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        // address: the application server's address as host:port; service: the service's name there.
        public ServiceWrapper(string address, string service)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + address + "/" + service);
            this.Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
