using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using BusinessObjects.service;
using Domain.dto;
using Domain.entity;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>Opens the services with the program's own start code and makes a session behind the licence check, with the program's own session code.</summary>
    public class HostFixture : IDisposable
    {
        public static readonly string Banco = Environment.GetEnvironmentVariable("SELLEZA_TEST_DB") ?? "selleza";
        public readonly int Port = int.Parse(Environment.GetEnvironmentVariable("SELLEZA_TEST_PORT") ?? ConfigurationManager.AppSettings["Port"]);
        public readonly List<ServiceHost> Hosts;
        public readonly string SessionId;

        public HostFixture()
        {
            Hosts = Host.Program.Start(Port);
            var credenciais = new CredenciaisDeUsuario { NomeDoBancoDeDados = Banco, NomeDoUsuario = "ADMIN", NomeDoComputadorCliente = "tests", EnderecoIpDoComputadorCliente = "127.0.0.1" };
            SessionId = SessionController.CreateSession(Banco, new Usuario { Id = 1, Nome = "ADMIN" }, credenciais).SessionId;
        }

        /// <summary>A WCF client of a SOAP service, over HTTP.</summary>
        public T Cliente<T>(string servico)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, SendTimeout = TimeSpan.FromMinutes(2) };
            return new ChannelFactory<T>(binding, new EndpointAddress("http://127.0.0.1:" + Port + "/" + servico + ".svc")).CreateChannel();
        }

        public void Dispose()
        {
            foreach (ServiceHost host in Hosts)
            {
                host.Abort();
            }
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
