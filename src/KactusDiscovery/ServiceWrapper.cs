using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF channel to the application server: valueA is the server's host, valueB its
    /// port, and the endpoint is named after the contract.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
