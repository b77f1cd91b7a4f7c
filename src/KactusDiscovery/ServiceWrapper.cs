using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF channel to the application server at server:port; the endpoint is named
    /// after the contract.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string server, string port)
        {
            var address = new EndpointAddress("net.tcp://" + server + ":" + port + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
