// Stand-in for the application server, which can't be had here: it hosts KGnCalenService at
// net.tcp://{host:port}/KGnCalenWCF and serves until the process is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KGnCalenBD.ServiceReference;

namespace KGnCalenServer
{
    public static class Program
    {
        public static ServiceHost Abrir(string direccion)
        {
            ServiceHost host = new ServiceHost(typeof(KGnCalenService));
            host.AddServiceEndpoint(typeof(IKGnCalenWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + direccion + "/KGnCalenWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(args.Length > 0 ? args[0] : "localhost:8523");
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
