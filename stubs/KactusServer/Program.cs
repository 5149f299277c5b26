// Stand-in for the Kactus application server, which can't be had here: it hosts the contract
// IKNmSapplWCF on net.tcp so that KNmSappl's calls have a server to reach.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KNmSapplBD.ServiceReference;

namespace KactusServer
{
    public static class Program
    {
        public static ServiceHost Abrir(int puerto, IDictionary<string, string> usuarios)
        {
            ServicioKactus.Usuarios = usuarios;
            ServiceHost host = new ServiceHost(typeof(ServicioKactus));
            host.AddServiceEndpoint(typeof(IKNmSapplWCF), new NetTcpBinding(SecurityMode.Transport),
                "net.tcp://localhost:" + puerto + "/" + typeof(IKNmSapplWCF).Name);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Uso: KactusServer.exe PUERTO USUARIO=CLAVE [USUARIO=CLAVE ...]");
                Environment.Exit(2);
            }
            Dictionary<string, string> usuarios = new Dictionary<string, string>();
            for (int i = 1; i < args.Length; i++)
            {
                string[] par = args[i].Split(new[] { '=' }, 2);
                usuarios[par[0]] = par.Length > 1 ? par[1] : "";
            }
            ServiceHost host = Abrir(int.Parse(args[0]), usuarios);
            Console.WriteLine("Servidor Kactus escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
