using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.ServiceModel;
using BusinessObjects.dataContext;
using BusinessObjects.service;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using SelleZaDataServices.services;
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

        /// <summary>Work with the program's own repositories on the test database, outside any session.</summary>
        public static T NoBanco<T>(Func<T> trabalho)
        {
            try
            {
                WorkingUnit.InitWithoutSession(Banco);
                return trabalho();
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>Runs work on the database directly (rows no service creates), committed.</summary>
        public static T NoBancoComTransacao<T>(Func<AppDataContext, T> trabalho)
        {
            return NoBanco(() =>
            {
                WorkingUnit.StartTransaction();
                T resultado = trabalho(WorkingUnit.GetDb());
                WorkingUnit.CommitTransaction();
                return resultado;
            });
        }

        /// <summary>Inserts a row no service creates, in the data context of NoBancoComTransacao.</summary>
        public static T Insere<T>(AppDataContext db, T entidade) where T : class
        {
            db.GetTable<T>().InsertOnSubmit(entidade);
            db.SubmitChanges();
            return entidade;
        }

        private static readonly Random Sorteio = new Random(Guid.NewGuid().GetHashCode());
        private static int sequenciaDeRaiz = Sorteio.Next(1, 9000);

        /// <summary>The chart of accounts' levels, a root level and an analytic one, made once per database as a user sets them up.</summary>
        public List<GrauDeContaContabilDTO> Graus()
        {
            var contabilidade = Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService");
            var graus = contabilidade.ListaGrausDeContasContabeis(SessionId).OrderBy(g => g.Grau).ToList();
            while (graus.Count < 2)
            {
                var novo = contabilidade.ConsultaNovoGrauDeContaContabil(SessionId);
                novo.Digitos = 4;
                graus.Add(contabilidade.SalvaGrauDeContaContabil(SessionId, novo));
            }
            return graus;
        }

        /// <summary>A root account's sequence no other root of this run has: classifications are unique in the chart.</summary>
        public static int NovaSequenciaDeRaiz()
        {
            return Interlocked.Increment(ref sequenciaDeRaiz);
        }

        /// <summary>An analytic ledger account (at the highest level of the chart) under a synthetic root of its own.</summary>
        public ContaContabilDTO NovaContaContabil(string natureza, string grupoDoDRE = "NÃO SE APLICA")
        {
            var contabilidade = Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService");
            ContaContabilDTO mae = null;
            string nome = "CONTA " + Guid.NewGuid().ToString("N").Substring(0, 8);
            foreach (var grau in Graus())
            {
                int sequencia = mae == null ? NovaSequenciaDeRaiz() : Sorteio.Next(1, (int)Math.Pow(10, grau.Digitos ?? 1) - 1);
                string classificacao = sequencia.ToString(new string('0', grau.Digitos ?? 1));
                mae = contabilidade.SalvaContaContabil(SessionId, new ContaContabilDTO
                {
                    Nome = nome + " G" + grau.Grau, Natureza = natureza, GrupoDoDRE = grupoDoDRE, Grau = grau.Grau, DigitosDoGrau = grau.Digitos ?? 0, Ativa = true,
                    SequenciaClassificacao = sequencia, IdContaMae = mae == null ? (int?)null : mae.Id,
                    Classificacao = mae == null ? classificacao : mae.Classificacao + "." + classificacao, CodigoReduzido = Sorteio.Next(100000, 999999999)
                });
            }
            return mae;
        }

        /// <summary>A business unit of its own.</summary>
        public int NovaUnidadeDeNegocio()
        {
            var contabilidade = Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService");
            return contabilidade.SalvaUnidadeDeNegocio(SessionId, new UnidadeDeNegocioBO { Nome = "UN " + Guid.NewGuid().ToString("N").Substring(0, 8) }).Id;
        }

        /// <summary>A bank account of the company, in a bank of its own.</summary>
        public ContaCorrenteBO NovaContaCorrente(int idEmpresa)
        {
            var financeiro = Cliente<IFinanceiroService>("FinanceiroService");
            var banco = financeiro.SalvaBanco(SessionId, new Banco { Codigo = Sorteio.Next(100, 999).ToString(), Nome = "BANCO " + Guid.NewGuid().ToString("N").Substring(0, 8) });
            return financeiro.SalvaContaCorrente(SessionId, new ContaCorrenteBO
            {
                IdEmpresa = idEmpresa, TipoDeConta = "BANCO CONTA MOVIMENTO", Nome = "CONTA " + Guid.NewGuid().ToString("N").Substring(0, 8), IdBanco = banco.Id, Numero = "12345", CodigoAgencia = "0001",
                Situacao = "ATIVA", IdsUsuariosAutorizados = new List<int> { 1 }
            });
        }

        /// <summary>An opening stock balance of an item at a location, through the stock service.</summary>
        public void ImplantaEstoque(int idItem, int idLocal, DateTime data, decimal quantidade, decimal valor)
        {
            Cliente<IEstoquesService>("EstoquesService").SalvaImplantacaoDeEstoque(SessionId, new ImplantacaoDeEstoqueDTO
            {
                IdItem = idItem, IdLocal = idLocal, Idusuario = 1, DataReferencia = data, DataEHora = DateTime.Now, Natureza = "ENTRADA", Historico = "IMPLANTAÇÃO", NumeroDoDocumento = "IMP",
                Quantidade = quantidade, Valor = valor
            });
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
