using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        // valueA: the application server's address as host:port; valueB: the service's name there.
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + valueA + "/" + valueB);
            this.Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
