using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using BusinessObjects.service;
using Domain.entity;

namespace BusinessObjects.dataContext
{
    /// <summary>
    /// The LINQ to SQL context of the program. WorkingUnit builds one per call, on the connection
    /// of the session's database, and hands it out through GetDb.
    /// </summary>
    public class AppDataContext : DataContext
    {
        /// <summary>
        /// One mapping source for every context, so the attribute mapping of each entity is read
        /// once per process and not once per call.
        /// </summary>
        private static readonly MappingSource mappingSource = new AttributeMappingSource();

        static AppDataContext()
        {
            MembrosSobrescritos.Mapeia(mappingSource.GetModel(typeof(AppDataContext)), typeof(BasicEntity).Assembly);
        }

        private static ContextParameters parameters;

        public AppDataContext(IDbConnection connection)
            : base(connection, mappingSource)
        {
            InicioDaConexao = DateTime.Now;
        }

        /// <summary>
        /// The settings of SelleZa.xml (the company databases among them), read on first use.
        /// </summary>
        public static ContextParameters Parameters
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ContextParametersManager().Read();
                }
                return parameters;
            }
        }

        /// <summary>
        /// The user of the session the context was opened for; 0 when opened without a session.
        /// </summary>
        public int IdUsuario { get; set; }

        /// <summary>
        /// When the context was opened. The audit records measure their duration from it.
        /// </summary>
        public DateTime InicioDaConexao { get; private set; }

        #region Caches

        /// <summary>
        /// Lists a caller may load in advance. While one is set, the DAOs filter it in memory
        /// instead of querying its table; null means the table is read.
        /// </summary>
        public List<PartidaContabil> PartidasContabeisCache { get; set; }
        public List<LancamentoContabil> LancamentosContabeisCache { get; set; }
        public List<BateladaDeRacao> BateladasDeRacaoCache { get; set; }
        public List<EnderecoDeEstoque> EnderecosDeEstoqueCache { get; set; }
        public List<MovimentoDeEstoque> MovimentosDeEstoqueCache { get; set; }
        public List<OrdemDeCarregamentoDeRacao> OrdensDeCarregamentoDeRacaoCache { get; set; }

        #endregion

        #region Tables

        public Table<Empresa> Empresas
        {
            get { return this.GetTable<Empresa>(); }
        }

        public Table<EnderecoDeEmpresa> EnderecosDeEmpresas
        {
            get { return this.GetTable<EnderecoDeEmpresa>(); }
        }

        public Table<Fazenda> Fazendas
        {
            get { return this.GetTable<Fazenda>(); }
        }

        public Table<LancamentoContabil> LancamentosContabeis
        {
            get { return this.GetTable<LancamentoContabil>(); }
        }

        public Table<ExportacaoContabil> ExportacoesContabeis
        {
            get { return this.GetTable<ExportacaoContabil>(); }
        }

        public Table<RequisicaoDeCompra> RequisicoesDeCompras
        {
            get { return this.GetTable<RequisicaoDeCompra>(); }
        }

        public Table<OrdemDeCompra> OrdensDeCompra
        {
            get { return this.GetTable<OrdemDeCompra>(); }
        }

        public Table<NotaFiscalDeFornecedor> NotasFiscaisDeFornecedores
        {
            get { return this.GetTable<NotaFiscalDeFornecedor>(); }
        }

        public Table<ContaAPagar> ContasAPagar
        {
            get { return this.GetTable<ContaAPagar>(); }
        }

        public Table<ContaAReceber> ContasAReceber
        {
            get { return this.GetTable<ContaAReceber>(); }
        }

        public Table<ContaCorrente> ContasCorrentes
        {
            get { return this.GetTable<ContaCorrente>(); }
        }

        public Table<ContaDeAdiantamento> ContasDeAdiantamento
        {
            get { return this.GetTable<ContaDeAdiantamento>(); }
        }

        public Table<ContratoDeServicosEntity> ContratosDeServicos
        {
            get { return this.GetTable<ContratoDeServicosEntity>(); }
        }

        public Table<FaturaEntity> Faturas
        {
            get { return this.GetTable<FaturaEntity>(); }
        }

        public Table<ItemDeFaturaEntity> ItensDeFatura
        {
            get { return this.GetTable<ItemDeFaturaEntity>(); }
        }

        public Table<NotaFiscalDeServicos> NotasFiscaisDeServicos
        {
            get { return this.GetTable<NotaFiscalDeServicos>(); }
        }

        public Table<ExportacaoDeNotasFiscaisDeServicos> ExportacoesDeNotasFiscaisDeServicos
        {
            get { return this.GetTable<ExportacaoDeNotasFiscaisDeServicos>(); }
        }

        public Table<AutorizacaoDePagamentoDeServicos> AutorizacoesDePagamentoDeServicos
        {
            get { return this.GetTable<AutorizacaoDePagamentoDeServicos>(); }
        }

        public Table<ItemDeImobilizado> ItensDeImobilizado
        {
            get { return this.GetTable<ItemDeImobilizado>(); }
        }

        public Table<LocalDeArmazenagem> LocaisDeArmazenagem
        {
            get { return this.GetTable<LocalDeArmazenagem>(); }
        }

        public Table<ContratoDeVendaDeGraos> ContratosDeVendaDeGraos
        {
            get { return this.GetTable<ContratoDeVendaDeGraos>(); }
        }

        #endregion
    }
}
