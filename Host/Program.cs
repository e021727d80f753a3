using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Threading;
using System.Transactions;

namespace Host
{
    /// <summary>Starts the program: opens every service class of SelleZaDataServices at http://127.0.0.1:port/ServiceName.svc.</summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(ConfigurationManager.AppSettings["Port"]);
            List<ServiceHost> hosts = Start(port);
            foreach (ServiceHost host in hosts)
            {
                foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
                {
                    Console.WriteLine(endpoint.Address.Uri + " " + endpoint.Contract.ContractType.FullName);
                }
            }
            Console.WriteLine(hosts.Count + " services open. Stop with Ctrl+C.");
            BusinessObjects.service.AgendaManager.Inicializa();
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>The service classes: each class of the services assembly that implements a [ServiceContract] interface.</summary>
        public static IEnumerable<Type> ServiceClasses()
        {
            Assembly services = Assembly.Load("SelleZaDataServices");
            return services.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && Contract(t) != null)
                .OrderBy(t => t.Name);
        }

        public static Type Contract(Type serviceClass)
        {
            return serviceClass.GetInterfaces().FirstOrDefault(i => i.IsDefined(typeof(ServiceContractAttribute), false));
        }

        public static bool IsRest(Type contract)
        {
            return contract.GetMethods().Any(m => m.IsDefined(typeof(WebInvokeAttribute), false) || m.IsDefined(typeof(WebGetAttribute), false));
        }

        public static List<ServiceHost> Start(int port)
        {
            // Under Mono each open service host keeps thread-pool threads waiting for requests; without
            // enough threads at hand the first calls wait for the pool to grow.
            ThreadPool.SetMinThreads(200, 200);
            // a Brazilian installation: what the program writes (decimals, dates) and reads back agree in pt-BR
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("pt-BR");
            List<ServiceHost> hosts = new List<ServiceHost>();
            foreach (Type serviceClass in ServiceClasses())
            {
                Type contract = Contract(serviceClass);
                Uri address = new Uri("http://127.0.0.1:" + port + "/" + serviceClass.Name + ".svc");
                ServiceHost host = new ServiceHost(serviceClass, address);
                // the services answer with their own error messages, which the clients show
                host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
                if (IsRest(contract))
                {
                    ServiceEndpoint endpoint = host.AddServiceEndpoint(contract, new WebHttpBinding { MaxReceivedMessageSize = int.MaxValue }, "");
                    endpoint.Behaviors.Add(new WebHttpBehavior());
                }
                else
                {
                    host.AddServiceEndpoint(contract, new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, "");
                }
                host.Open();
                hosts.Add(host);
            }
            // Under Mono, ServiceHost.Open leaves an ambient (serializable) transaction on the opening thread, which
            // MySql.Data connections opened later on that thread (a pool thread, in the tests) would enlist in and hold locks for.
            Transaction.Current = null;
            return hosts;
        }
    }
}
