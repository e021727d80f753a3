/*
 * Models a purchase invoice, with its line items and tax withholdings, and saves it together with
 * the stock, accounting, payable and delivery records that depend on it. Setting an id property
 * clears the matching cached entity, and the getter then loads it from repositorio again on the
 * next read. Computed totals and item filters are worked out from Itens on every read. SalvaNota
 * runs in a fixed order: validate, save the header and submit, then write items, withholdings,
 * stock movements, the invoice entry, the freight entry, GTINs, the debit note, withheld-tax
 * payables and deliveries, then submit again. The Carrega methods work the other way: they rebuild
 * the user-facing accounting classifications from an already saved entry by matching amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Domain.dto;
using Domain.entity;
using Domain.factory;
using Domain.interfaces;
using RENRAVO.Infra.TypeExtension;
using Domain.constants;

namespace Domain.bo
{
    /// <summary>
    /// Each property setter returns early when the value is unchanged, so OnPropertyChanged fires
    /// only on a real change. Setters also announce the computed properties that read the changed
    /// value. Related entities are loaded lazily through repositorio and cached in the private
    /// fields below until their id changes.
    /// </summary>
    public class NotaFiscalDeCompraBO : BasicBO
    {
        private DateTime dataDeEntrada;
        private DateTime dataDeEmissao;
        private DateTime? dataDeVencimento;
        private int? idEmpresa;
        private int idFornecedor;
        private int? idNotaDeDebito;
        private int? idUnidadeDeNegocio;
        private int? idPesagem;
        /// <summary>
        /// Cache fields for the lazy getters. The Id setters reset these fields to null so that the
        /// next read queries repositorio again.
        /// </summary>
        private EmpresaBO empresa;
        private ClienteFornecedorBO fornecedor;
        private NotaDeDebito notaDeDebito;
        private UnidadeDeNegocioBO unidadeDeNegocio;
        private Pesagem pesagem;
        /// <summary>
        /// Cached accounting entries for the invoice and for its freight. contabilizaNota and
        /// contabilizaFrete also assign these fields directly, so later steps of SalvaNota read the
        /// freshly built entries.
        /// </summary>
        private LancamentoContabilBO lancamentoContabil;
        private LancamentoContabilBO lancamentoContabilDoFrete;
        /// <summary>
        /// Cached result of RegraDeContabilizacaoDORNEVO, filled on first successful read.
        /// </summary>
        private RegraDeContabilizacaoDeComprasJMKDTO regraDeContabilizacaoDORNEVO;
        private int idAnoAgricola;
        private int idTipoDeEntrada;
        private int numeroNotaFiscal;
        private string serieNotaFiscal;
        private decimal valorLiquido;
        private string observacao;
        private bool verificarOrdemDeCompra;
        private decimal valorTotalDosProdutos;
        private string chaveDeAcesso;
        private string naturezaDaOperacao;
        private string siglaDoEstadoDeOrigem;
        private string siglaDoEstadoDeDestino;
        private string tipoDeOperacao;
        private decimal valorIxverendo;
        private decimal valorImpostosARecuperar;
        private decimal valorDoDesconto;
        private List<Item> itens;
        private RetencoesDeImpostos retencoes;
        private string tag1;
        /// <summary>
        /// Total of withholdings as already persisted. SalvaNota also checks it, so payables are
        /// revisited when the current Retencoes total has dropped to zero but earlier ones exist.
        /// </summary>
        private decimal valorTotalDasRetencoesPersistidas;
        private ClassificacaoContabilBO classificacaoContabilDoDesconto;
        private ClassificacaoContabilBO classificacaoContabilDoCredito;
        private int? idArquivoPdf;
        private int? idArquivoXml;
        private int? idArquivoRSE;
 
        /// <summary>
        /// Exposes the base Id read-only. Items, withholdings, stock movements, accounting entries
        /// and payables all use it as their link to this invoice.
        /// </summary>
        public override int Id { get { return base.Id; } }

        /// <summary>
        /// Besides the id, notifies "Empresa" and drops the cached company, because the Empresa
        /// getter returns the cached object whenever one is present.
        /// </summary>
        public int? IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value)
                    return;

                idEmpresa = value;

                OnPropertyChanged("Empresa");
                OnPropertyChanged("IdEmpresa");
                empresa = null;
            }
        }
        /// <summary>
        /// Changing the supplier id notifies Fornecedor and clears the cached supplier, so the next
        /// Fornecedor read queries the new id.
        /// </summary>
        public int IdFornecedor
        {
            get { return idFornecedor; }
            set
            {
                if (idFornecedor == value)
                    return;

                idFornecedor = value;
                OnPropertyChanged("Fornecedor");
                OnPropertyChanged("IdFornecedor");
                fornecedor = null;
            }
        }
        /// <summary>
        /// Clears the cached debit note so that NotaDeDebito reloads for the new id. A null or zero
        /// id makes that getter return null.
        /// </summary>
        public int? IdNotaDeDebito
        {
            get { return idNotaDeDebito; }
            set
            {
                if (idNotaDeDebito == value)
                    return;

                idNotaDeDebito = value;

                OnPropertyChanged("IdNotaDeDebito");

                notaDeDebito = null;
            }
        }
        /// <summary>
        /// Clears the cached business unit for the same lazy reload as the other id setters.
        /// </summary>
        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (idUnidadeDeNegocio == value)
                    return;

                idUnidadeDeNegocio = value;

                OnPropertyChanged("IdUnidadeDeNegocio");

                unidadeDeNegocio = null;
            }
        }
        /// <summary>
        /// Clears the cached weighing. valida reads Pesagem when products require weighing, and
        /// that read reloads it for this id.
        /// </summary>
        public int? IdPesagem
        {
            get { return idPesagem; }
            set
            {
                if (idPesagem == value)
                    return;

                idPesagem = value;

                OnPropertyChanged("IdPesagem");

                pesagem = null;
            }
        }
        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value)
                    return;

                idAnoAgricola = value;

                OnPropertyChanged("IdAnoAgricola");
            }
        }
        /// <summary>
        /// TipoDeEntrada is computed from this id on every read. For that reason the setter also
        /// notifies IsEntradaDeGestaoDeFrotas and ValorReembolsavel, which both depend on the entry
        /// type.
        /// </summary>
        public int IdTipoDeEntrada
        {
            get { return idTipoDeEntrada; }
            set
            {
                if (idTipoDeEntrada == value)
                    return;

                idTipoDeEntrada = value;

                OnPropertyChanged("TipoDeEntrada");
                OnPropertyChanged("IsEntradaDeGestaoDeFrotas");
                OnPropertyChanged("ValorReembolsavel");
                OnPropertyChanged("IdTipoDeEntrada");
            }
        }
        /// <summary>
        /// DateTime equality ignores Kind. A value with the same ticks but a different Kind returns
        /// early and keeps the stored Kind. Otherwise SpecifyKind relabels the value as Utc without
        /// shifting the clock time, so 10:00 local is stored as 10:00 Utc.
        /// </summary>
        public DateTime DataDeEntrada
        {
            get { return dataDeEntrada; }
            set
            {
                if (dataDeEntrada == value)
                    return;

                dataDeEntrada = DateTime.SpecifyKind(value, DateTimeKind.Utc);

                OnPropertyChanged("DataDeEntrada");
            }
        }
        /// <summary>
        /// Same Utc relabelling as DataDeEntrada. valida checks the year range and rejects dates
        /// after today.
        /// </summary>
        public DateTime DataDeEmissao
        {
            get { return dataDeEmissao; }
            set
            {
                if (dataDeEmissao == value)
                    return;

                dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);

                OnPropertyChanged("DataDeEmissao");
            }
        }
        /// <summary>
        /// A null due date stays null. A value is relabelled as Utc without any time conversion.
        /// </summary>
        public DateTime? DataDeVencimento
        {
            get { return dataDeVencimento; }
            set
            {
                if (dataDeVencimento == value)
                    return;

                dataDeVencimento = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : new DateTime?();

                OnPropertyChanged("DataDeVencimento");
            }
        }
        public int NumeroNotaFiscal
        {
            get { return numeroNotaFiscal; }
            set
            {
                if (numeroNotaFiscal == value)
                    return;

                numeroNotaFiscal = value;

                OnPropertyChanged("NumeroNotaFiscal");
            }
        }
        public string SerieNotaFiscal
        {
            get { return serieNotaFiscal; }
            set
            {
                if (serieNotaFiscal == value)
                    return;

                serieNotaFiscal = value;

                OnPropertyChanged("SerieNotaFiscal");
            }
        }
        /// <summary>
        /// SaldoAIxverenrComFinanceiro and ValorReembolsavel are both derived from ValorLiquido, so
        /// both are notified here.
        /// </summary>
        public decimal ValorLiquido
        {
            get { return valorLiquido; }
            set
            {
                if (valorLiquido == value)
                    return;

                valorLiquido = value;

                OnPropertyChanged("SaldoAIxverenrComFinanceiro");
                OnPropertyChanged("ValorReembolsavel");
                OnPropertyChanged("ValorLiquido");
            }
        }
        public string Observacao
        {
            get { return observacao; }
            set
            {
                if (observacao == value)
                    return;

                observacao = value;

                OnPropertyChanged("Observacao");
            }
        }
        public bool VerificarOrdemDeCompra
        {
            get { return verificarOrdemDeCompra; }
            set
            {
                if (verificarOrdemDeCompra == value)
                    return;

                verificarOrdemDeCompra = value;

                OnPropertyChanged("VerificarOrdemDeCompra");
            }
        }
        public decimal ValorTotalDosProdutos
        {
            get { return valorTotalDosProdutos; }
            set
            {
                if (valorTotalDosProdutos == value)
                    return;

                valorTotalDosProdutos = value;

                OnPropertyChanged("ValorTotalDosProdutos");
            }
        }
        public string ChaveDeAcesso
        {
            get { return chaveDeAcesso; }
            set
            {
                if (chaveDeAcesso == value)
                    return;

                chaveDeAcesso = value;

                OnPropertyChanged("ChaveDeAcesso");
            }
        }
        public string NaturezaDaOperacao
        {
            get { return naturezaDaOperacao; }
            set
            {
                if (naturezaDaOperacao == value)
                    return;

                naturezaDaOperacao = value;

                OnPropertyChanged("NaturezaDaOperacao");
            }
        }
        public string SiglaDoEstadoDeOrigem
        {
            get { return siglaDoEstadoDeOrigem; }
            set
            {
                if (siglaDoEstadoDeOrigem == value)
                    return;

                siglaDoEstadoDeOrigem = value;

                OnPropertyChanged("SiglaDoEstadoDeOrigem");
            }
        }
        public string SiglaDoEstadoDeDestino
        {
            get { return siglaDoEstadoDeDestino; }
            set
            {
                if (siglaDoEstadoDeDestino == value)
                    return;

                siglaDoEstadoDeDestino = value;

                OnPropertyChanged("SiglaDoEstadoDeDestino");
            }
        }
        public string TipoDeOperacao
        {
            get { return tipoDeOperacao; }
            set
            {
                if (tipoDeOperacao == value)
                    return;

                tipoDeOperacao = value;

                OnPropertyChanged("TipoDeOperacao");
            }
        }
        /// <summary>
        /// SaldoAIxverenrComFinanceiro subtracts this value from ValorLiquido, so it is notified
        /// too.
        /// </summary>
        public decimal ValorIxverendo
        {
            get { return valorIxverendo; }
            set
            {
                if (valorIxverendo == value)
                    return;

                valorIxverendo = value;

                OnPropertyChanged("SaldoAIxverenrComFinanceiro");
                OnPropertyChanged("ValorIxverendo");
            }
        }
        public decimal ValorImpostosARecuperar
        {
            get { return valorImpostosARecuperar; }
            set
            {
                if (valorImpostosARecuperar == value)
                    return;

                valorImpostosARecuperar = value;

                OnPropertyChanged("ValorImpostosARecuperar");
            }
        }
        public decimal ValorDoDesconto
        {
            get { return valorDoDesconto; }
            set
            {
                if (valorDoDesconto == value)
                    return;

                valorDoDesconto = value; 
                
                OnPropertyChanged("ValorDoDesconto");
            }
        }
        /// <summary>
        /// The change check compares list references. Replacing the list notifies every property
        /// derived from the items. Adding to or removing from the same list, as AdicionaItem does,
        /// goes around this setter and raises none of these notifications.
        /// </summary>
        public List<Item> Itens
        {
            get { return itens; }
            set
            {
                if (itens == value)
                    return;

                itens = value;

                OnPropertyChanged("ValorLiquidoDosItens");
                OnPropertyChanged("ValorTotalDosDescontos");
                OnPropertyChanged("ValorReembolsavel");
                OnPropertyChanged("PossuiVinculoComOrdemDeCompra");
                OnPropertyChanged("PossuiVinculoComClienteDORNEVO");
                OnPropertyChanged("ManutencoesDeAtivoFixo");
                OnPropertyChanged("PesoLiquido");
                OnPropertyChanged("PossuiVinculoComOrdensDeCompraEmMoedaEstrangeira");
                OnPropertyChanged("ValorNaoReembolsavel");
                OnPropertyChanged("ItensDaClassificacaoContabil");
                OnPropertyChanged("IdClienteVinculado");
                OnPropertyChanged("RegraDeContabilizacaoDORNEVO");
                OnPropertyChanged("ItensClassificadosPeloUsuario");
                OnPropertyChanged("ItensAEstocar");
                OnPropertyChanged("ItensComICMSARecuperar");
                OnPropertyChanged("ItensComIPIARecuperar");
                OnPropertyChanged("Itens");
            }
        }
        /// <summary>
        /// Holds the withholding total and its lines. SalvaNota, contabilizaNota and
        /// atualizaContasAPagarDeImpostosRetidos read Retencoes.ValorTotal and Retencoes.Itens
        /// without a null check, so a value must be set before saving.
        /// </summary>
        public RetencoesDeImpostos Retencoes
        {
            get { return retencoes; }
            set
            {
                if (retencoes == value)
                    return;

                retencoes = value;

                OnPropertyChanged("Retencoes");
            }
        }
        public string Tag1
        {
            get { return tag1; }
            set
            {
                if (tag1 == value)
                    return;

                tag1 = value;

                OnPropertyChanged("Tag1");
            }
        }
        public decimal ValorTotalDasRetencoesPersistidas
        {
            get { return valorTotalDasRetencoesPersistidas; }
            set
            {
                if (valorTotalDasRetencoesPersistidas == value)
                    return;

                valorTotalDasRetencoesPersistidas = value;

                OnPropertyChanged("ValorTotalDasRetencoesPersistidas");
            }
        }
        public ClassificacaoContabilBO ClassificacaoContabilDoDesconto
        {
            get { return classificacaoContabilDoDesconto; }
            set
            {
                if (classificacaoContabilDoDesconto == value)
                    return;

                classificacaoContabilDoDesconto = value;

                OnPropertyChanged("ClassificacaoContabilDoDesconto");
            }
        }
        public ClassificacaoContabilBO ClassificacaoContabilDoCredito
        {
            get { return classificacaoContabilDoCredito; }
            set
            {
                if (classificacaoContabilDoCredito == value)
                    return;

                classificacaoContabilDoCredito = value;

                OnPropertyChanged("ClassificacaoContabilDoCredito");
            }
        }

        private ConhecimentoDeTransporteBO conhecimentoDeTransporte;
        /// <summary>
        /// ValorTotalFrete reads this transport document, so it is notified together with it.
        /// </summary>
        public ConhecimentoDeTransporteBO ConhecimentoDeTransporte
        {
            get { return conhecimentoDeTransporte; }
            set
            {
                if (conhecimentoDeTransporte == value)
                    return;

                conhecimentoDeTransporte = value;

                OnPropertyChanged("ValorTotalFrete");
                OnPropertyChanged("ConhecimentoDeTransporte");
            }
        }
        public int? IdArquivoPdf
        {
            get { return idArquivoPdf; }
            set
            {
                if (idArquivoPdf == value)
                    return;

                idArquivoPdf = value;

                OnPropertyChanged("IdArquivoPdf");
            }
        }
        public int? IdArquivoXml
        {
            get { return idArquivoXml; }
            set
            {
                if (idArquivoXml == value)
                    return;

                idArquivoXml = value;

                OnPropertyChanged("IdArquivoXml");
            }
        }
        public int? IdArquivoRSE
        {
            get { return idArquivoRSE; }
            set
            {
                if (idArquivoRSE == value)
                    return;

                idArquivoRSE = value;

                OnPropertyChanged("IdArquivoRSE");
            }
        }
        /// <summary>
        /// Sums item net values and returns 0 when there is no list. For example, items of 100.00
        /// and 250.50 give 350.50.
        /// </summary>
        public decimal ValorLiquidoDosItens
        {
            get
            {
                if (Itens != null)
                    return Itens.Sum(i => i.ValorLiquido);
                return 0;
            }
        }
        /// <summary>
        /// Example: ValorLiquido 1000 and ValorIxverendo 300 give 700.
        /// </summary>
        public decimal SaldoAIxverenrComFinanceiro
        {
            get { return ValorLiquido - ValorIxverendo; }
        }
        /// <summary>
        /// Sum of item discounts. Both a null list and an empty list give 0.
        /// </summary>
        public decimal ValorTotalDosDescontos
        {
            get
            {
                if (Itens == null || !Itens.Any())
                    return 0;

                return Itens.Sum(i => i.ValorDesconto);
            }
        }
        /// <summary>
        /// True when at least one item carries a purchase-order item id. It is false for a null
        /// list.
        /// </summary>
        public bool PossuiVinculoComOrdemDeCompra
        {
            get
            {
                if (Itens != null)
                    return Itens.Any(i => i.IdItemDeOrdemDeCompra.HasValue);

                return false;
            }
        }
        /// <summary>
        /// True when any item carries a client id. IdClienteVinculado and
        /// RegraDeContabilizacaoDORNEVO depend on such an item.
        /// </summary>
        public bool PossuiVinculoComClienteDORNEVO
        {
            get
            {
                if (Itens != null)
                    return Itens.Any(i => i.IdCliente.HasValue);

                return false;
            }
        }
        /// <summary>
        /// True for any of the three fleet-management entry types. contabilizaNota uses it to
        /// decide whether item discounts are added to the expected entry value.
        /// </summary>
        public bool IsEntradaDeGestaoDeFrotas
        {
            get
            {
                return
                    TipoDeEntrada == vo.TipoDeEntradaVO.CompraGestaoDeFrotas
                    || TipoDeEntrada == vo.TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas
                    || TipoDeEntrada == vo.TipoDeEntradaVO.DespesasNaoReembolsaveisGestaoDeFrotas;
            }
        }
        /// <summary>
        /// Selects items whose Destino is exactly one of the two maintenance texts and that also
        /// reference a fixed-asset item. The comparison is ordinal and case-sensitive. A new list
        /// is built on every read.
        /// </summary>
        public List<Item> ManutencoesDeAtivoFixo
        {
            get
            {
                var itensDaManutencao = Itens.Where(i =>
                    (i.Destino == "Manutenção corretiva de ativo fixo" || i.Destino == "Manutenção preventiva de ativo fixo")
                    && i.IdItemDeImobilizado.HasValue);

                return itensDaManutencao.ToList();
            }
        }
        /// <summary>
        /// Adds quantity times the unit's kg factor for each item, casting each product to int,
        /// which truncates toward zero item by item. Example: 2.5 × 0.7 = 1.75 adds 1, so two such
        /// items total 2 rather than 3. Items without a unit or without a factor add nothing.
        /// </summary>
        public int PesoLiquido
        {
            get
            {
                int somatorio = 0;

                foreach (Item item in Itens)
                {
                    if (item.UnidadeDeMedida != null && item.UnidadeDeMedida.FatorDeConversaoParaKg.HasValue)
                    {
                        somatorio += (int)(item.Quantidade * item.UnidadeDeMedida.FatorDeConversaoParaKg.Value);
                    }
                }

                return somatorio;
            }
        }
        /// <summary>
        /// Net value of the linked transport document, or 0 when there is none.
        /// </summary>
        public decimal ValorTotalFrete
        {
            get
            {
                if (ConhecimentoDeTransporte != null)
                {
                    return ConhecimentoDeTransporte.ValorTotalLiquido;
                }
                return 0;
            }
        }
        /// <summary>
        /// True when any item's purchase order uses a currency id other than 1. Items with no
        /// currency id do not count.
        /// </summary>
        public bool PossuiVinculoComOrdensDeCompraEmMoedaEstrangeira
        {
            get
            {
                return Itens.Any(i => i.IdMoedaDaOrdemDeCompra != null && i.IdMoedaDaOrdemDeCompra.Value != 1);
            }
        }
        /// <summary>
        /// Sum of the per-item non-reimbursable amounts, used by ValorReembolsavel and by the
        /// expected accounting value in contabilizaNota.
        /// </summary>
        public decimal ValorNaoReembolsavel
        {
            get
            {
                return Itens.Sum(i => i.ValorNaoReembolsavel);
            }
        }
        /// <summary>
        /// The reimbursable part depends on the entry type. Example: ValorLiquido 1000, item
        /// discounts 50 and non-reimbursable 200 give 850 for the fleet reimbursable type (1000 +
        /// 50 − 200) and 800 for the plain reimbursable type. Every other type gives 0.
        /// </summary>
        public decimal ValorReembolsavel
        {
            get
            {
                if (TipoDeEntrada == null)
                    return 0;

                if (TipoDeEntrada == vo.TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
                {
                    return ValorLiquido + ValorTotalDosDescontos - ValorNaoReembolsavel;
                }
                if (TipoDeEntrada == vo.TipoDeEntradaVO.DespesasReembolsaveis)
                {
                    return ValorLiquido - ValorNaoReembolsavel;
                }
                return 0;
            }
        }
        /// <summary>
        /// Flattens the classification lines of all items into one new list. Items with no
        /// classification, or an empty one, are skipped, so the result can be empty but is never
        /// null.
        /// </summary>
        public List<ClassificacaoContabilBO.Item> ItensDaClassificacaoContabil
        {
            get
            {
                var classificacoesContabeisDosItens = new List<ClassificacaoContabilBO.Item>();

                if (Itens == null)
                    return classificacoesContabeisDosItens;

                foreach (var item in Itens)
                {
                    if (item.ClassificacaoContabil == null || item.ClassificacaoContabil.Itens == null || !item.ClassificacaoContabil.Itens.Any())
                        continue;

                    classificacoesContabeisDosItens.AddRange(item.ClassificacaoContabil.Itens);
                }

                return classificacoesContabeisDosItens;
            }
        }
        /// <summary>
        /// Returns the cached supplier when there is one. Id 0 means no supplier and gives null.
        /// Otherwise it queries repositorio and throws when the supplier does not exist, so a
        /// dangling id fails loudly instead of returning null.
        /// </summary>
        public ClienteFornecedorBO Fornecedor
        {
            get
            {
                if (fornecedor != null)
                    return fornecedor;

                if (idFornecedor == 0)
                    return null;

                fornecedor = repositorio.ClientesFornecedores.ConsultaClienteFornecedor(IdFornecedor);

                if (fornecedor == null)
                    throw new Exception("Fornecedor não encontrado!");

                return fornecedor;
            }
        }
        /// <summary>
        /// Null or zero ids give null without a query. A failed lookup throws, and a successful one
        /// is cached until IdEmpresa changes.
        /// </summary>
        public EmpresaBO Empresa
        {
            get
            {
                if (empresa != null)
                    return empresa;

                if (!idEmpresa.HasValue || idEmpresa.Value == 0)
                    return null;

                empresa = repositorio.Empresas.ConsultaEmpresa(IdEmpresa.Value);

                if (empresa == null)
                    throw new Exception("Empresa não encontrada!");

                return empresa;
            }
        }
        /// <summary>
        /// Loaded lazily like Empresa. SalvaNota calls atualizaNotaDeDebito only when this returns
        /// a note, and that read throws if the id points to a missing note.
        /// </summary>
        public NotaDeDebito NotaDeDebito
        {
            get
            {
                if (notaDeDebito != null)
                    return notaDeDebito;

                if (!idNotaDeDebito.HasValue || idNotaDeDebito.Value == 0)
                    return null;

                notaDeDebito = repositorio.NotasDeDebito.ConsultaNota(idNotaDeDebito.Value);

                if (notaDeDebito == null)
                    throw new Exception("Nota de débito não encontrada!");

                return notaDeDebito;
            }
        }
        /// <summary>
        /// Same load-and-cache rule, throwing on a missing unit.
        /// </summary>
        public UnidadeDeNegocioBO UnidadeDeNegocio
        {
            get
            {
                if (unidadeDeNegocio != null)
                    return unidadeDeNegocio;

                if (!idUnidadeDeNegocio.HasValue || idUnidadeDeNegocio.Value == 0)
                    return null;

                unidadeDeNegocio = repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeDeNegocio.Value);

                if (unidadeDeNegocio == null)
                    throw new Exception("Unidade de negócio não encontrada");

                return unidadeDeNegocio;
            }
        }
        /// <summary>
        /// Same load-and-cache rule. valida reads it to decide whether a required weighing is
        /// present.
        /// </summary>
        public Pesagem Pesagem
        {
            get
            {
                if (pesagem != null)
                    return pesagem;

                if (!idPesagem.HasValue || idPesagem.Value == 0)
                    return null;

                pesagem = repositorio.Pesagens.ConsultaPesagem(idPesagem.Value);

                if (pesagem == null)
                    throw new Exception("Pesagem não encontrada");

                return pesagem;
            }
        }
        /// <summary>
        /// Looks up the entry stored under origin "NotaFiscalDeFornecedor" and this invoice's Id. A
        /// null result is not cached, so while no entry exists every read repeats the query.
        /// </summary>
        public LancamentoContabilBO LancamentoContabil
        {
            get
            {
                if (lancamentoContabil != null)
                    return lancamentoContabil;

                lancamentoContabil = repositorio.LancamentosContabeis.Consulta("NotaFiscalDeFornecedor", Id);
                
                return lancamentoContabil;
            }
        }
        /// <summary>
        /// Same lookup for the freight entry under origin "FreteDeCompra". SalvaNota deletes that
        /// entry when the transport document no longer has a classified value.
        /// </summary>
        public LancamentoContabilBO LancamentoContabilDoFrete
        {
            get
            {
                if (lancamentoContabilDoFrete != null)
                    return lancamentoContabilDoFrete;

                lancamentoContabilDoFrete = repositorio.LancamentosContabeis.Consulta("FreteDeCompra", Id);

                return lancamentoContabilDoFrete;
            }
        }
        /// <summary>
        /// Resolved from IdTipoDeEntrada on every read. Comparisons elsewhere use == against the
        /// static values of TipoDeEntradaVO.
        /// </summary>
        public vo.TipoDeEntradaVO TipoDeEntrada
        {
            get { return vo.TipoDeEntradaVO.Tipo(IdTipoDeEntrada); }
        }
        /// <summary>
        /// Returns the client id of the first item that has one. Example: items with IdCliente
        /// null, 7 and 9 give 7. A null list, an empty list, or items without any client id give
        /// null.
        /// </summary>
        public int? IdClienteVinculado
        {
            get
            {
                if (Itens == null)
                    return null;

                if (!Itens.Any())
                    return null;

                if (Itens.All(i => !i.IdCliente.HasValue))
                    return null;

                return Itens.First(i => i.IdCliente.HasValue).IdCliente;
            }
        }
        /// <summary>
        /// Throws when no item is linked to a client, and throws when no rule exists for that
        /// client. Once found, the rule is cached in the field and returned on later reads.
        /// </summary>
        public RegraDeContabilizacaoDeComprasJMKDTO RegraDeContabilizacaoDORNEVO
        {
            get
            {
                if (regraDeContabilizacaoDORNEVO != null)
                    return regraDeContabilizacaoDORNEVO;

                if (!IdClienteVinculado.HasValue)
                    throw new Exception("Nota não vinculada a cliente!");

                regraDeContabilizacaoDORNEVO = repositorio.ParametrosDeIxverencaoDORNEVO.ConsultaRegraDeContabilizacaoDeCompras(IdClienteVinculado.Value);

                if (regraDeContabilizacaoDORNEVO == null)
                    throw new Exception("Regra de contabilização não encontrada!");

                return regraDeContabilizacaoDORNEVO;
            }
        }
        /// <summary>
        /// Items whose classification has at least one line, meaning a classification was actually
        /// filled in for them.
        /// </summary>
        public List<Item> ItensClassificadosPeloUsuario
        {
            get
            {
                if (Itens != null)
                    return Itens.Where(i => i.ClassificacaoContabil != null && i.ClassificacaoContabil.Itens != null && i.ClassificacaoContabil.Itens.Any()).ToList();

                return new List<Item>();
            }
        }
        /// <summary>
        /// Items whose Destino is exactly "Estoque". The same literal decides the stock-specific
        /// checks in Item.Valida.
        /// </summary>
        public List<Item> ItensAEstocar
        {
            get
            {
                if (Itens != null)
                    return Itens.Where(i => i.Destino == "Estoque").ToList();

                return new List<Item>();
            }
        }
        /// <summary>
        /// Requires ICMS plus ICMS-ST to be positive and GeraCreditoIcms to be set. Example: 0 + 5
        /// with the flag set qualifies, while 10 + 0 with the flag cleared does not.
        /// </summary>
        public List<Item> ItensComICMSARecuperar
        {
            get
            {
                if (Itens != null)
                    return Itens.Where(i => (i.ValorIcms + i.ValorIcmsSt) > 0 && i.GeraCreditoIcms).ToList();

                return new List<Item>();
            }
        }
        /// <summary>
        /// Items with positive IPI and GeraCreditoIpi set.
        /// </summary>
        public List<Item> ItensComIPIARecuperar
        {
            get
            {
                if (Itens != null)
                    return Itens.Where(i => i.ValorIpi > 0 && i.GeraCreditoIpi).ToList();

                return new List<Item>();
            }
        }

        /// <summary>
        /// Only the repository is stored. Itens and Retencoes start out null, so callers must
        /// assign them before AdicionaItem, AdicionaRetencao or SalvaNota.
        /// </summary>
        public NotaFiscalDeCompraBO(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }
        /// <summary>
        /// Appends to the existing list in place, so the Itens setter and its notifications do not
        /// run.
        /// </summary>
        public Item AdicionaItem()
        {
            Item novoItem = new Item(repositorio);

            Itens.Add(novoItem);

            return novoItem;
        }
        /// <summary>
        /// Appends a withholding line to Retencoes.Itens. Retencoes and its list must already
        /// exist.
        /// </summary>
        public Retencao AdicionaRetencao()
        {
            Retencao novaRetencao = new Retencao(repositorio);

            Retencoes.Itens.Add(novaRetencao);

            return novaRetencao;
        }
        /// <summary>
        /// Fills ValorLiquidoEmMoedaEstrangeira for items tied to a purchase order in another
        /// currency. Example: quantity 10 in a note unit with Multiplo 12 and an order unit with
        /// Multiplo 1 gives 120, and at an average order price of 2.5 gives 300. ToDictionary
        /// throws if two units share an Id.
        /// </summary>
        public void CalculaValorEmMoedaEstrangeira(IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            var unidades = unidadesDeMedida.ToDictionary(u => u.Id);

            foreach (Item item in Itens)
            {
                // Skips items that are missing either unit id, and items whose order currency id
                // is 1. They get no foreign-currency value.
                if (item.IdUnidade == null || item.IdUnidadeDeMedidaDaOrdemDeCompra == null || (item.IdMoedaDaOrdemDeCompra == 1 && item.IdMoedaDaOrdemDeCompra != null))
                    continue;

                // Both units must be among the units passed in, otherwise the whole calculation
                // throws.
                if (item.IdUnidade == null || !unidades.ContainsKey(item.IdUnidade.Value))
                    throw new Exception("Unidade de medida do item da nota não encontrada!");

                var unidadeDaNota = unidades[item.IdUnidade.Value];

                if (item.IdUnidadeDeMedidaDaOrdemDeCompra == null || !unidades.ContainsKey(item.IdUnidadeDeMedidaDaOrdemDeCompra.Value))
                    throw new Exception("Unidade de medida do item da ordem de compra não encontrada!");

                var unidadeDaOrdemDeCompra = unidades[item.IdUnidadeDeMedidaDaOrdemDeCompra.Value];

                // CalculaQuantidadeEquivalente divides by the order unit's Multiplo, so a zero
                // multiple skips the item before that division.
                if (unidadeDaOrdemDeCompra.Multiplo == 0)
                    continue;

                var quantidadeEquivalente = item.CalculaQuantidadeEquivalente(unidadeDaNota, unidadeDaOrdemDeCompra);

                item.ValorLiquidoEmMoedaEstrangeira = item.CalculaValorEmMoedaEstrangeira(quantidadeEquivalente);
            }
        }
        /// <summary>
        /// Rebuilds each item's debit classification from the saved invoice entry. Without an
        /// entry, every item gets a classification made from its own net value. With one, it first
        /// uses debits linked to the item id, then matches unlinked debits by amount, and finally
        /// hands one leftover debit to the remaining unclassified items. Automatic-debit entry
        /// types are left untouched.
        /// </summary>
        public void CarregaClassificacoesContabeisDosDebitos()
        {
            if (TipoDeEntrada.IsDebitoAutomatico)
                return;

            var factory = new ClassificacaoContabilFactory();

            if (LancamentoContabil == null)
            {
                foreach (var item in Itens)
                    item.ClassificacaoContabil = factory.Cria(item.ValorLiquido);

                return;
            }

            // Groups debit lines linked to invoice items by the linked id. A lookup keeps every
            // line for an item, so an item split over several accounts receives all of them.
            var classificacoesDosDebitosVinculados = LancamentoContabil.Partidas.Where(p => p.ValorDebito != null && p.TipoDeVinculo == "Item NF Fornecedor" && p.IdVinculo != null).ToLookup(p => p.IdVinculo);

            // Unlinked debits form a pool. Matched debits are removed from it so that no two items
            // take the same one.
            var debitosSemVinculo = LancamentoContabil.Partidas.Where(p => p.ValorDebito != null && p.IdVinculo == null).ToList();

            // Stock items are skipped here, but they can still receive the leftover debit at the
            // end, because that step looks at all items with no classification.
            foreach (var item in Itens.Where(i => i.Destino != "Estoque"))
            {
                if (classificacoesDosDebitosVinculados.Contains(item.Id))
                {
                    var classificacoesDoItem = classificacoesDosDebitosVinculados[item.Id];
                    item.ClassificacaoContabil = factory.Cria(classificacoesDoItem);
                }
                else
                {
                    // Takes the first unlinked debit equal to the item's net value or its gross
                    // Valor. Example: item net 95 and gross 100 match a debit of 100 when no debit
                    // of 95 comes first.
                    var classificacaoDesseItem = debitosSemVinculo.FirstOrDefault(d => d.ValorDebito == item.ValorLiquido || d.ValorDebito == item.Valor);

                    if (classificacaoDesseItem != null)
                    {
                        item.ClassificacaoContabil = factory.Cria(classificacaoDesseItem);
                        debitosSemVinculo.Remove(classificacaoDesseItem);
                    }
                    else if (debitosSemVinculo.Sum(d => d.ValorDebito.Value) == item.ValorLiquido)
                    {
                        // If the whole remaining pool adds up to this item's net value, the item
                        // takes all of it and the pool is emptied. Example: unlinked debits 300
                        // and 200 for an item net of 500.
                        item.ClassificacaoContabil = factory.Cria(debitosSemVinculo);
                        debitosSemVinculo.Clear();
                    }
                }
            }

            // Collects every item still without a classification, stock items included, for the
            // leftover step below.
            var itensSemClassificacaoAtribuida = Itens.Where(i => i.ClassificacaoContabil == null).ToList();

            if (!itensSemClassificacaoAtribuida.Any())
                return;

            if (!debitosSemVinculo.Any())
                return;

            // Se sobrou apenas uma classificação de débito sem vínculo com item, atribui ela a todos os itens sem classificação, desde que o valor total confira.
            if (debitosSemVinculo.Count > 1)
                return;

            // Exactly one unlinked debit is left at this point.
            var classificacaoRestante = debitosSemVinculo.First();

            // The debit must equal the unclassified items' net total. Example: a debit of 800
            // covers items of 500 and 300, but a debit of 790 assigns nothing.
            if(classificacaoRestante.ValorDebito.Value != itensSemClassificacaoAtribuida.Sum(i => i.ValorLiquido))
                return;

            // Each item gets the leftover debit's classification scaled to its own net value.
            foreach (Item item in itensSemClassificacaoAtribuida)
                item.ClassificacaoContabil = factory.Cria(classificacaoRestante, item.ValorLiquido);
        }
        /// <summary>
        /// Finds the credit line that carried the discount. An exact match on ValorDoDesconto wins.
        /// Otherwise all smaller credits must add up to the discount. Example: discount 100 and
        /// credits 1000, 60 and 40 give 60 + 40 = 100, so those two are used. If the sum misses,
        /// nothing is assigned.
        /// </summary>
        public void CarregaClassificacaoContabilDoDesconto()
        {
            if (LancamentoContabil == null)
                return;

            var classificacaoDoDesconto = LancamentoContabil.Creditos.FirstOrDefault(c => c.ValorCredito == ValorDoDesconto);

            if (classificacaoDoDesconto != null)
            {
                ClassificacaoContabilDoDesconto = new ClassificacaoContabilFactory().Cria(classificacaoDoDesconto);
                return;
            }

            // A null ValorCredito makes the lifted comparison false, so every selected line has a
            // value, and the .Value in the sum below cannot see a null.
            var possiveisClassificacoes = LancamentoContabil.Creditos.Where(c => c.ValorCredito < ValorDoDesconto).ToList();

            var somaDosValores = possiveisClassificacoes.Sum(c => c.ValorCredito.Value);

            if(somaDosValores != ValorDoDesconto)
                return;

            ClassificacaoContabilDoDesconto = new ClassificacaoContabilFactory().Cria(possiveisClassificacoes);
        }
        /// <summary>
        /// Same matching as the discount method, applied to ValorLiquido. Example: net 1000 with
        /// credits 700, 300 and 1000 picks the 1000 line directly.
        /// </summary>
        public void CarregaClassificacaoContabilDoCredito()
        {
            if (LancamentoContabil == null)
                return;

            var classificacaoDoCredito = LancamentoContabil.Creditos.FirstOrDefault(c => c.ValorCredito == ValorLiquido);

            if (classificacaoDoCredito != null)
            {
                ClassificacaoContabilDoCredito = new ClassificacaoContabilFactory().Cria(classificacaoDoCredito);
                return;
            }

            var possiveisClassificacoes = LancamentoContabil.Creditos.Where(c => c.ValorCredito < ValorLiquido).ToList();

            var somaDosValores = possiveisClassificacoes.Sum(c => c.ValorCredito.Value);

            if (somaDosValores != ValorLiquido)
                return;

            ClassificacaoContabilDoCredito = new ClassificacaoContabilFactory().Cria(possiveisClassificacoes);
        }
        /// <summary>
        /// The order matters. Validation runs before any write. The header is saved and submitted
        /// before items and dependent records, which all use Id as their link. contabilizaNota runs
        /// before atualizaNotaDeDebito, so the debit item reads the new entry's history. Any throw
        /// before the last SubmitChanges leaves the later changes unsubmitted.
        /// </summary>
        public void SalvaNota(int idUsuario)
        {
            var vertical = repositorio.ParametrosDeSistema.ValorDeParametro("VERTICAL");

            // Only the "Agrícola" vertical keeps the user's crop-year id. Every other vertical
            // takes the year that covers DataDeEntrada, created if missing.
            IdAnoAgricola = vertical == "Agrícola" ? IdAnoAgricola : repositorio.AnosAgricolas.ConsultaOuCriaAno(DataDeEntrada).Id;

            valida();

            repositorio.NotasFiscaisDeCompra.SalvaNota(this);

            repositorio.SubmitChanges();

            repositorio.NotasFiscaisDeCompra.SalvaItens(this);
            repositorio.NotasFiscaisDeCompra.SalvaRetencoes(this);
            atualizaEstoques(idUsuario);
            contabilizaNota(idUsuario);
            
            // A positive classified freight value posts a freight entry. Otherwise any freight
            // entry left from an earlier save is deleted.
            if (ConhecimentoDeTransporte != null && ConhecimentoDeTransporte.ValorClassificado > 0)
            {
                contabilizaFrete();
            }
            else if (LancamentoContabilDoFrete != null)
                repositorio.LancamentosContabeis.Exclui("FreteDeCompra", Id);

            atualizaGTINs();

            // Reading NotaDeDebito here loads it and throws if IdNotaDeDebito points to a missing
            // note.
            if (NotaDeDebito != null)
                atualizaNotaDeDebito();

            // Payables are revisited when there are current withholdings, or when withholdings had
            // been persisted before. The second case lets payables of withholdings that are now
            // zero be deleted.
            if (Retencoes.ValorTotal > 0 || ValorTotalDasRetencoesPersistidas > 0)
                atualizaContasAPagarDeImpostosRetidos();

            // When the DORNEVO purchase customization is on, deliveries against purchase orders
            // are left untouched.
            var dornevoCustomizacao = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("DORNEVO_CUSTOMIZACAO_COMPRAS");

            if (!dornevoCustomizacao)
                atualizaEntregas();
            
            // Submits everything written after the first SubmitChanges.
            repositorio.SubmitChanges();
        }
        /// <summary>
        /// Collects every problem into one message and throws once at the end, so the user sees all
        /// errors together. Nothing is written when it throws.
        /// </summary>
        private void valida()
        {
            var msg = new StringBuilder();

            // Accepts years within 100 of the current year. In 2025, for example, 1925 to 2125 are
            // valid.
            int anoMinimo = DateTime.Today.Year - 100, anoMaximo = DateTime.Today.Year + 100;

            if (DataDeEntrada.Year < anoMinimo || DataDeEntrada.Year > anoMaximo)
                msg.AppendLine("Data de entrada inválida!");

            // Compares only the date part with today, so any time on today's date is accepted.
            if (DataDeEntrada.Date > DateTime.Today)
                msg.AppendLine("A data de entrada não pode estar no futuro!");

            if (DataDeEmissao.Year < anoMinimo || DataDeEmissao.Year > anoMaximo)
                msg.AppendLine("Data de emissão inválida!");

            if (DataDeEmissao.Date > DateTime.Today)
                msg.AppendLine("A data de emissão não pode estar no futuro!");

            if (DataDeVencimento != null && (DataDeVencimento.Value.Year < anoMinimo || DataDeVencimento.Value.Year > anoMaximo))
                msg.AppendLine("Data de vencimento inválida!");

            // A serie made only of spaces counts as missing.
            if (NumeroNotaFiscal == 0 || string.IsNullOrEmpty(SerieNotaFiscal) || SerieNotaFiscal.Trim().Length == 0)
                msg.AppendLine("É necessário informar o número e série da nota fiscal!");

            if (IdTipoDeEntrada == 0)
                msg.AppendLine("Tipo de entrada não informado!");

            if (IdFornecedor == 0)
                msg.AppendLine("Fornecedor não informado!");

            if (IdEmpresa == null || IdEmpresa == 0)
                msg.AppendLine("Destinatário não informado!");
            
            if (ValorLiquido == 0)
                msg.AppendLine("O valor total da nota não pode ser zero!");

            // The plain reimbursable type requires a debit note. The fleet reimbursable type is
            // not checked here.
            if (TipoDeEntrada == vo.TipoDeEntradaVO.DespesasReembolsaveis && (IdNotaDeDebito == null || IdNotaDeDebito == 0))
                msg.AppendLine("Número da nota de débito não informado!");

            // Runs Item.Valida on each item and turns its multi-line message into lines prefixed
            // with a 1-based position, such as "Item 2: ...".
            for (int i = 0; i < Itens.Count; i++)
            {
                try
                {
                    Itens[i].Valida();
                }
                catch (Exception exception)
                {
                    var mensagemDeErro = exception.Message.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string linha in mensagemDeErro)
                        msg.Append(string.Format("Item {0}: {1}", (i + 1), linha));
                }
            }

            // Reading ItemDeEstoque loads each stock item from repositorio. Product names are
            // de-duplicated, so the message names each product once.
            var produtosDeEstoqueQueExigemPesagem = Itens.Where(i => i.ItemDeEstoque != null && i.ItemDeEstoque.PesagemObrigatoria).Select(i => i.ItemDeEstoque.Nome).Distinct().ToList();

            // Reading Pesagem can throw if IdPesagem is set but no weighing exists.
            if (produtosDeEstoqueQueExigemPesagem.Any() && Pesagem == null)
            {
                var nomesDosProdutos = MyString.FromList(produtosDeEstoqueQueExigemPesagem, ", ");

                msg.AppendLine(string.Format("A pesagem de {0} é obrigatória!", nomesDosProdutos));
            }

            if (VerificarOrdemDeCompra)
            {
                if (Itens.Any(i => !i.IdItemDeOrdemDeCompra.HasValue))
                    msg.AppendLine("Há itens sem vínculo com ordem de compra!");
            }

            // Runs only when the system parameter requires meter readings and the invoice has
            // maintenance items.
            if (repositorio.ParametrosDeSistema.ValorDeParametroAsBool("HORIMETRO_OBRIGATORIO_MANUTENCOES") && ManutencoesDeAtivoFixo.Any())
            {
                var itensDasManutencoes = ManutencoesDeAtivoFixo;

                var idsDosItensDoImobilizado = itensDasManutencoes.Select(m => m.IdItemDeImobilizado.Value).Distinct().ToList();

                var historicosNecessarios = repositorio.HistoricosDeHorimetrosOdometros.ListaHistoricos(idsDosItensDoImobilizado).ToDictionary(h => h.Item.Id);

                foreach (var itemDaManutencao in itensDasManutencoes)
                {
                    // Assets with no meter history are skipped, so their readings are not checked
                    // against one.
                    if (!historicosNecessarios.ContainsKey(itemDaManutencao.IdItemDeImobilizado.Value))
                        continue;

                    var historico = historicosNecessarios[itemDaManutencao.IdItemDeImobilizado.Value];

                    // Each history object checks the reading for the entry date. Its failure
                    // message is added to the list rather than stopping validation.
                    try
                    {
                        historico.Valida(DataDeEntrada, itemDaManutencao.LeituraHorimetro);
                    }
                    catch (Exception exception)
                    {
                        msg.AppendLine(exception.Message);
                    }
                }
            }

            if (msg.Length > 0)
                throw new Exception(msg.ToString());
        }
        private void propagaId()
        {
            if (Itens != null)
            {
                foreach (Item item in Itens)
                    item.IdNota = Id;
            }

            if (Retencoes != null)
            {
                foreach (var item in Retencoes.Itens)
                    item.IdNota = Id;
            }
        }
        /// <summary>
        /// Previous movements are listed before they are deleted, so the balance validation at the
        /// end can weigh the old and the new movements together.
        /// </summary>
        private void atualizaEstoques(int idUsuario)
        {
            var movimentosAnteriores = repositorio.MovimentosDeEstoque.Lista("NotaFiscalDeFornecedor", Id);

            repositorio.MovimentosDeEstoque.ExcluiMovimentos("NotaFiscalDeFornecedor", Id, true);

            var contaICMS = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR");

            var contaIPI = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_IPI_A_RECUPERAR");

            var unidades = repositorio.UnidadesDeMedida.ListaUnidades();

            var factory = new MovimentoDeEstoqueFactory();

            // The factory builds the movements from this invoice, using the accounts set as ICMS
            // and IPI recoverable and the full list of units.
            List<MovimentoDeEstoqueBO> novosMovimentos = factory.Cria(this, idUsuario, contaICMS, contaIPI, unidades);

            repositorio.MovimentosDeEstoque.Salva(novosMovimentos);

            var todosOsMovimentos = new List<MovimentoDeEstoqueBO>();

            todosOsMovimentos.AddRange(movimentosAnteriores);
            todosOsMovimentos.AddRange(novosMovimentos);

            // Checks stock balances against both sets of movements, previous and new. Any failure
            // surfaces as an exception from repositorio.
            repositorio.SaldosDeEstoque.Valida(todosOsMovimentos);
        }
        /// <summary>
        /// Builds a fresh entry and gives it the id of the existing one, so saving it replaces that
        /// record. When the entry's value differs from the expected total and the user's profile
        /// lacks permission 223, the old entry is deleted and nothing is saved.
        /// </summary>
        private void contabilizaNota(int idUsuario)
        {
            var idAnt = LancamentoContabil == null ? 0 : LancamentoContabil.Id;

            lancamentoContabil = new LancamentoContabilDeNotaFiscalDeCompraFactory(repositorio).CriaLancamento(this, idUsuario);
            
            lancamentoContabil.Id = idAnt;

            // Expected value = net − non-reimbursable + item discounts (fleet types only) + header
            // discount + withholdings. Example: 1000 − 0 + 0 + 50 + 30 = 1080 for a non-fleet
            // invoice.
            if (lancamentoContabil.Valor != ValorLiquido - ValorNaoReembolsavel + (IsEntradaDeGestaoDeFrotas ? ValorTotalDosDescontos : 0) + ValorDoDesconto + Retencoes.ValorTotal)
            {
                var usuario = repositorio.Usuarios.Consulta(idUsuario);
                var permissao = repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(usuario.IdPerfil, 223);

                if (permissao == null)
                {
                    repositorio.LancamentosContabeis.Exclui("NotaFiscalDeFornecedor", Id);
                    return;
                }
            }

            repositorio.LancamentosContabeis.Salva(lancamentoContabil);
        }
        /// <summary>
        /// Posts the freight entry. One debit is built for each line of the transport document's
        /// classification, and a single credit goes to the carrier's supplier account for the
        /// document's net value. An existing entry keeps its Id so that it is saved over.
        /// </summary>
        private void contabilizaFrete()
        {
            if (LancamentoContabilDoFrete == null)
                lancamentoContabilDoFrete = new LancamentoContabilBO();

            if (lancamentoContabilDoFrete.Id > 0)
            {
                lancamentoContabilDoFrete.Partidas.Clear();
            }

            // Centres are loaded once, by id, so that each debit can take its business unit from
            // its cost centre.
            var idsDosCentros = ConhecimentoDeTransporte.ClassificacaoContabil.Itens.Where(i => i.IdCentroDeCustos.HasValue)
                .Select(i => i.IdCentroDeCustos.Value).Distinct().ToList();

            var centros = repositorio.CentrosDeCustos.ListaCentrosDeCustosBO(idsDosCentros).ToDictionary(c => c.Id);

            var vertical = repositorio.ParametrosDeSistema.ValorDeParametro("VERTICAL");

            // Same crop-year rule as SalvaNota.
            IdAnoAgricola = vertical == "Agrícola" ? IdAnoAgricola : repositorio.AnosAgricolas.ConsultaOuCriaAno(DataDeEntrada).Id;

            var transportadora = repositorio.ClientesFornecedores.ConsultaClienteFornecedor(ConhecimentoDeTransporte.IdTransportadora.Value);

            lancamentoContabilDoFrete.DataReferencia = DataDeEntrada;
            lancamentoContabilDoFrete.Historico = string.Format("FRETE A PAGAR A {0}", transportadora.Nome);
            lancamentoContabilDoFrete.IdAnoAgricola = IdAnoAgricola;
            lancamentoContabilDoFrete.IdEmpresa = IdEmpresa.Value;
            lancamentoContabilDoFrete.IdOrigem = Id;
            // Uses "CTRC n" when the transport document has a non-zero number, and "NF n" with the
            // invoice number otherwise.
            lancamentoContabilDoFrete.NumeroDocumento = ConhecimentoDeTransporte.NumeroDocumento.HasValue && ConhecimentoDeTransporte.NumeroDocumento != 0 ?
                string.Format("CTRC {0}", ConhecimentoDeTransporte.NumeroDocumento) : string.Format("NF {0}", NumeroNotaFiscal);
            lancamentoContabilDoFrete.Origem = "FreteDeCompra";
            lancamentoContabilDoFrete.Valor = ConhecimentoDeTransporte.ValorTotalLiquido;
            lancamentoContabilDoFrete.Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>();

            foreach (var item in ConhecimentoDeTransporte.ClassificacaoContabil.Itens)
            {
                LancamentoContabilBO.Partida debito;

                debito = new LancamentoContabilBO.Partida();
                debito.IdContaContabil = item.IdContaContabil.Value;
                debito.IdCentroDeCustos = item.IdCentroDeCustos;
                // The business unit comes from the cost centre when the centre was found,
                // otherwise from the classification line itself.
                debito.IdUnidadeDeNegocios =
                    item.IdCentroDeCustos.HasValue && centros.ContainsKey(item.IdCentroDeCustos.Value) ? centros[item.IdCentroDeCustos.Value].IdUnidade : item.IdUnidadeDeNegocio;
                debito.IdClienteFornecedor = item.IdClienteFornecedor;
                debito.ValorDebito = item.Valor;
                debito.TipoDeVinculo = "Item NF Fornecedor";
                lancamentoContabilDoFrete.Partidas.Add(debito);
            }

            // The single credit equals ValorTotalLiquido. The debits come from the classification
            // line values and are not checked against it here.
            var credito = new LancamentoContabilBO.Partida();
            credito.IdContaContabil = transportadora.IdContaFornecedor.Value;
            credito.IdClienteFornecedor = ConhecimentoDeTransporte.IdTransportadora;
            credito.ValorCredito = ConhecimentoDeTransporte.ValorTotalLiquido;
            lancamentoContabilDoFrete.Partidas.Add(credito);

            repositorio.LancamentosContabeis.Salva(lancamentoContabilDoFrete);
        }
        /// <summary>
        /// Copies each item's product GTIN onto its stock item. If a different stock item already
        /// holds that GTIN, its GTIN is set to null first, so only one stock item ends up with it.
        /// Changes are made on the loaded objects, with no separate save call here.
        /// </summary>
        private void atualizaGTINs()
        {
            // Only items linked to a positive stock item id that carry a non-empty GTIN take part.
            var itensPassiveisDeAtualizacao = Itens.Where(i => i.IdItem != null && i.IdItem.Value > 0 && !string.IsNullOrEmpty(i.GTINDoProduto)).AsEnumerable();

            if (!itensPassiveisDeAtualizacao.Any())
                return;

            var gtins = itensPassiveisDeAtualizacao.Select(i => i.GTINDoProduto).ToArray();

            var itensDeEstoque = repositorio.ItensDeEstoque.ListaItensPeloGTIN(gtins);

            foreach (var itemDaNota in itensPassiveisDeAtualizacao)
            {
                var itemComGTIN = itensDeEstoque.Where(i => i.GTIN == itemDaNota.GTINDoProduto).FirstOrDefault();

                // Example: GTIN X held by stock item 5 while the invoice item points to stock item
                // 8. Item 5 loses X, and item 8 receives it below.
                if (itemComGTIN != null && itemComGTIN.Id != itemDaNota.IdItem)
                    itemComGTIN.GTIN = null;

                var itemAAtualizar = repositorio.ItensDeEstoque.ConsultaItem(itemDaNota.IdItem.Value);

                if (itemAAtualizar != null && itemAAtualizar.GTIN != itemDaNota.GTINDoProduto)
                {
                    itemAAtualizar.GTIN = itemDaNota.GTINDoProduto;
                }
            }
        }
        /// <summary>
        /// Rejects changes once the debit note has been invoiced. Otherwise it deletes this
        /// invoice's previous debit line and adds a new one worth ValorReembolsavel. The
        /// description uses the invoice entry's history when one exists, or "DESPESAS CONFORME NF
        /// n" when none does.
        /// </summary>
        private void atualizaNotaDeDebito()
        {
            if (NotaDeDebito.IdFatura != null)
                throw new Exception("A nota de débito vinculada já foi faturada!");

            var itemDeDebito = repositorio.NotasDeDebito.ConsultaItem("Nota Fiscal", Id);

            if (itemDeDebito != null)
                repositorio.NotasDeDebito.ExcluiItem(itemDeDebito, false);

            itemDeDebito = new ItemDeNotaDeDebito();

            itemDeDebito.IdNota = IdNotaDeDebito.Value;
            itemDeDebito.Origem = "Nota Fiscal";
            itemDeDebito.IdOrigem = Id;
            itemDeDebito.DataDoDocumento = DataDeEmissao;
            itemDeDebito.Descricao = LancamentoContabil == null ? string.Format("DESPESAS CONFORME NF {0}", NumeroNotaFiscal) : LancamentoContabil.Historico;
            itemDeDebito.NomeDoFornecedor = fornecedor.Nome;
            itemDeDebito.IdFornecedor = IdFornecedor;
            // A zero invoice number is written as an empty string.
            itemDeDebito.NumeroDoDocumento = NumeroNotaFiscal == 0 ? string.Empty : NumeroNotaFiscal.ToString();
            itemDeDebito.Valor = ValorReembolsavel;

            repositorio.NotasDeDebito.SalvaItem(itemDeDebito, false);
        }
        /// <summary>
        /// Keeps one payable for each withholding origin in step with the current withholdings.
        /// Zero-valued lines, and every line on the fleet reimbursable type, delete their payable,
        /// but a payable already paid makes the method throw. New lines create payables. Existing
        /// ones are overwritten with the current date, amount, company, tax supplier and notes.
        /// </summary>
        private void atualizaContasAPagarDeImpostosRetidos()
        {
            var origens = new List<string>() { "Retenção IR", "Retenção PIS", "Retenção COFINS", "Retenção CSLL", "Retenção ISS", "Retenção INSS" };

            // Existing payables are keyed by origin, so each tax matches at most one payable.
            var contasAPagarExistentes = repositorio.ContasAPagar.ListaContasAPagarPorOrigem(origens, Id).ToDictionary(c => c.Origem);

            var parametrosDasRetencoes = repositorio.ParametrosDeSistema.ConsultaParametrosDasRetencoesDeImpostos();

            // Uses the crop year of the invoice entry when it has one, otherwise the year that
            // covers the issue date.
            var idAnoAgricola = LancamentoContabil == null || LancamentoContabil.IdAnoAgricola == 0 ? repositorio.AnosAgricolas.ConsultaOuCriaAno(DataDeEmissao).Id : LancamentoContabil.IdAnoAgricola;

            foreach (var retencao in Retencoes.Itens)
            {
                var parametroDoTributo = parametrosDasRetencoes.ParametroDoImposto(retencao.NomeDoImposto);

                var origemEquivalente = new OrigemDeContaAPagar().OrigemPorNomeDeImpostoRetido(retencao.NomeDoImposto);

                var contaAPagarEquivalente = contasAPagarExistentes.ContainsKey(origemEquivalente) ? contasAPagarExistentes[origemEquivalente] : null;

                // A zero withholding, or the fleet reimbursable type, means no payable should
                // exist for this tax.
                if (retencao.Valor == 0 || TipoDeEntrada == vo.TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
                {
                    if (contaAPagarEquivalente != null)
                    {
                        if (contaAPagarEquivalente.ValorPago > 0)
                            throw new Exception(string.Format("Conta a pagar ref. {0} já está paga!", contaAPagarEquivalente.Origem));

                        repositorio.ContasAPagar.ExcluiContaAPagar(contaAPagarEquivalente, false);
                    }
                    continue;
                }

                if (contaAPagarEquivalente == null)
                {
                    contaAPagarEquivalente = new ContaAPagarFactory().Cria(this, retencao, parametroDoTributo, origemEquivalente, idAnoAgricola, fornecedor.FormaDeCobranca);

                    repositorio.ContasAPagar.SalvaNovaContaAPagar(contaAPagarEquivalente, false);
                }
                else
                {
                    contaAPagarEquivalente.DataEmissao = DataDeEmissao;
                    contaAPagarEquivalente.Valor = retencao.Valor;
                    contaAPagarEquivalente.ValorPrincipal = retencao.Valor;
                    contaAPagarEquivalente.IdEmpresa = IdEmpresa.Value;
                    contaAPagarEquivalente.IdFornecedor = parametroDoTributo.IdFornecedor;
                    contaAPagarEquivalente.IdUnidadeDeNegocio = IdUnidadeDeNegocio;
                    contaAPagarEquivalente.Observacoes = string.Format("{0} RETIDO NA FONTE {1} - CNPJ {2}", retencao.NomeDoImposto, Fornecedor.Nome, Fornecedor.CpfCnpjFormatado);
                }
            }
        }
        /// <summary>
        /// Replaces this invoice's purchase-order deliveries. Old ones are deleted, the order units
        /// are loaded into the items, and new deliveries are built and included. When
        /// VerificarOrdemDeCompra is set, it then throws if any affected order item has more
        /// delivered than ordered.
        /// </summary>
        private void atualizaEntregas()
        {
            repositorio.EntregasDeCompras.ExcluiEntregasDaNota(Id);

            repositorio.NotasFiscaisDeCompra.CarregaUnidadesDeMedidaDaOrdemDeCompra(this);

            var entregas = new EntregaDeCompraFactory().Cria(this, repositorio.UnidadesDeMedida.ListaUnidades());

            // With no deliveries there is nothing to include or check.
            if (!entregas.Any())
                return;

            repositorio.EntregasDeCompras.IncluiEntregas(entregas, false);

            if (!VerificarOrdemDeCompra)
                return;

            var idsDosItensDeOrdemDeCompra = Itens.Where(i => i.IdItemDeOrdemDeCompra.HasValue)
                .Select(i => i.IdItemDeOrdemDeCompra.Value).Distinct().ToList();

            // Deliveries from every invoice against the same order items count toward this check,
            // not only this one.
            var temItemComSaldoNegativo = repositorio.EntregasDeCompras.ListaEntregasPorItemDeOrdem(idsDosItensDeOrdemDeCompra)
                .Any(e => e.QuantidadeEntregue > e.QuantidadePedida);

            if (temItemComSaldoNegativo)
                throw new Exception("Quantidade(s) acima da ordem de compra!");
        }

        /// <summary>
        /// A single invoice line. Its Destino text decides which fields Valida requires. Stock and
        /// unit data are loaded lazily through repositorio and cached until the corresponding id
        /// changes.
        /// </summary>
        public class Item : BasicBO
        {
            private int idNota;
            private int? idItem;
            private int? idUnidade;
            private ItemDeEstoqueBO itemDeEstoque;
            private UnidadeDeMedidaBO unidadeDeMedida;
            private decimal quantidade;
            private decimal valor;
            private decimal valorUnitario;
            private int? idItemDeOrdemDeCompra;
            private int? idLocalDeArmazenagem;
            private string especificacoes;
            private decimal valorDesconto;
            private decimal valorLiquido;
            private string destino;
            private decimal valorFinalLiquido;
            private decimal valorRateioFrete;
            private int? idItemDeImobilizado;
            private decimal leituraHorimetro;
            private string especialidade;
            private decimal valorIcms;
            private decimal valorIcmsSt;
            private decimal valorIpi;
            private decimal valorFrete;
            private decimal valorSeguro;
            private decimal valorOutrasDespesas;
            private decimal valorAcrescimosEDescontos;
            private int? cfopSaida;
            private int? cfopEntrada;
            private bool geraCreditoIcms;
            private bool geraCreditoIcmsSt;
            private bool geraCreditoIpi;
            private string codigoDeFrota;
            private string descricaoDeItemDeImobilizado;
            private string unidadeDeTrabalho;
            private int? idOrdemDeCompra;
            private string nomeDoLocalDeArmazenagem;
            private string numeroESerieDaNotaFiscal;
            private DateTime dataDaNotaFiscal;
            private int? idMoedaDaOrdemDeCompra;
            private decimal valorUnitarioMedioDaOrdemDeCompra;
            private decimal? valorLiquidoEmMoedaEstrangeira;
            private string numeroDoPedido;
            private int? idCliente;
            private int? idUnidadeDeMedidaDaOrdemDeCompra;
            private ClassificacaoContabilBO classificacaoContabil;
            private decimal valorNaoReembolsavel;
            private string gtinDoProduto;

            public int IdNota
            {
                get { return idNota; }
                set
                {
                    if (idNota == value)
                        return;

                    idNota = value;

                    OnPropertyChanged("IdNota");
                }
            }
            /// <summary>
            /// A zero id is stored as null, so "no stock item" has a single representation. The
            /// cached stock item is cleared for a reload.
            /// </summary>
            public int? IdItem
            {
                get { return idItem; }
                set
                {
                    if (idItem == value)
                        return;

                    idItem = (value == 0) ? null : value;

                    OnPropertyChanged("ItemDeEstoque");
                    OnPropertyChanged("IdItem");

                    itemDeEstoque = null;
                }
            }
            /// <summary>
            /// The unit drives AbreviaturaDaUnidade and PesoEmKg, so those are notified, and the
            /// cached unit is dropped.
            /// </summary>
            public int? IdUnidade
            {
                get { return idUnidade; }
                set
                {
                    if (idUnidade == value)
                        return;

                    idUnidade = value;

                    OnPropertyChanged("UnidadeDeMedida");
                    OnPropertyChanged("AbreviaturaDaUnidade");
                    OnPropertyChanged("PesoEmKg");
                    OnPropertyChanged("IdUnidade");

                    unidadeDeMedida = null;
                }
            }
            /// <summary>
            /// PesoEmKg multiplies this quantity, so it is notified as well.
            /// </summary>
            public decimal Quantidade
            {
                get { return quantidade; }
                set
                {
                    if (quantidade == value)
                        return;

                    quantidade = value;

                    OnPropertyChanged("PesoEmKg");
                    OnPropertyChanged("Quantidade");
                }
            }
            public decimal Valor
            {
                get { return valor; }
                set
                {
                    if (valor == value)
                        return;

                    valor = value;

                    OnPropertyChanged("Valor");
                }
            }
            public decimal ValorUnitario
            {
                get { return valorUnitario; }
                set
                {
                    if (valorUnitario == value)
                        return;

                    valorUnitario = value;

                    OnPropertyChanged("ValorUnitario");
                }
            }
            public int? IdItemDeOrdemDeCompra
            {
                get { return idItemDeOrdemDeCompra; }
                set
                {
                    if (idItemDeOrdemDeCompra == value)
                        return;

                    idItemDeOrdemDeCompra = value;

                    OnPropertyChanged("IdItemDeOrdemDeCompra");
                }
            }
            public int? IdLocalDeArmazenagem
            {
                get { return idLocalDeArmazenagem; }
                set
                {
                    if (idLocalDeArmazenagem == value)
                        return;

                    idLocalDeArmazenagem = value;

                    OnPropertyChanged("IdLocalDeArmazenagem");
                }
            }
            public string Especificacoes
            {
                get { return especificacoes; }
                set
                {
                    if (especificacoes == value)
                        return;

                    especificacoes = value;

                    OnPropertyChanged("Especificacoes");
                }
            }
            public decimal ValorDesconto
            {
                get { return valorDesconto; }
                set
                {
                    if (valorDesconto == value)
                        return;

                    valorDesconto = value;

                    OnPropertyChanged("ValorDesconto");
                }
            }
            public decimal ValorLiquido
            {
                get { return valorLiquido; }
                set
                {
                    if (valorLiquido == value)
                        return;

                    valorLiquido = value;

                    OnPropertyChanged("ValorLiquido");
                }
            }
            /// <summary>
            /// DescricaoDoDestino concatenates Destino and the storage location name, so it is
            /// notified here.
            /// </summary>
            public string Destino
            {
                get { return destino; }
                set
                {
                    if (destino == value)
                        return;

                    destino = value;

                    OnPropertyChanged("DescricaoDoDestino");
                    OnPropertyChanged("Destino");
                }
            }
            public decimal ValorFinalLiquido
            {
                get { return valorFinalLiquido; }
                set
                {
                    if (valorFinalLiquido == value)
                        return;

                    valorFinalLiquido = value;

                    OnPropertyChanged("ValorFinalLiquido");
                }
            }
            public decimal ValorRateioFrete
            {
                get { return valorRateioFrete; }
                set
                {
                    if (valorRateioFrete == value)
                        return;

                    valorRateioFrete = value;

                    OnPropertyChanged("ValorRateioFrete");
                }
            }
            public int? IdItemDeImobilizado
            {
                get { return idItemDeImobilizado; }
                set
                {
                    if (idItemDeImobilizado == value)
                        return;

                    idItemDeImobilizado = value;

                    OnPropertyChanged("IdItemDeImobilizado");
                }
            }
            public decimal LeituraHorimetro
            {
                get { return leituraHorimetro; }
                set
                {
                    if (leituraHorimetro == value)
                        return;

                    leituraHorimetro = value;

                    OnPropertyChanged("LeituraHorimetro");
                }
            }
            public string Especialidade
            {
                get { return especialidade; }
                set
                {
                    if (especialidade == value)
                        return;

                    especialidade = value;

                    OnPropertyChanged("Especialidade");
                }
            }
            public decimal ValorIcms
            {
                get { return valorIcms; }
                set
                {
                    if (valorIcms == value)
                        return;

                    valorIcms = value;

                    OnPropertyChanged("ValorIcms");
                }
            }
            public decimal ValorIcmsSt
            {
                get { return valorIcmsSt; }
                set
                {
                    if (valorIcmsSt == value)
                        return;

                    valorIcmsSt = value;

                    OnPropertyChanged("ValorIcmsSt");
                }
            }
            public decimal ValorIpi
            {
                get { return valorIpi; }
                set
                {
                    if (valorIpi == value)
                        return;

                    valorIpi = value;

                    OnPropertyChanged("ValorIpi");
                }
            }
            public decimal ValorFrete
            {
                get { return valorFrete; }
                set
                {
                    if (valorFrete == value)
                        return;

                    valorFrete = value;

                    OnPropertyChanged("ValorFrete");
                }
            }
            public decimal ValorSeguro
            {
                get { return valorSeguro; }
                set
                {
                    if (valorSeguro == value)
                        return;

                    valorSeguro = value;

                    OnPropertyChanged("ValorSeguro");
                }
            }
            public decimal ValorOutrasDespesas
            {
                get { return valorOutrasDespesas; }
                set
                {
                    if (valorOutrasDespesas == value)
                        return;

                    valorOutrasDespesas = value;

                    OnPropertyChanged("ValorOutrasDespesas");
                }
            }
            public decimal ValorAcrescimosEDescontos
            {
                get { return valorAcrescimosEDescontos; }
                set
                {
                    if (valorAcrescimosEDescontos == value)
                        return;

                    valorAcrescimosEDescontos = value;

                    OnPropertyChanged("ValorAcrescimosEDescontos");
                }
            }
            public int? CfopSaida
            {
                get { return cfopSaida; }
                set
                {
                    if (cfopSaida == value)
                        return;

                    cfopSaida = value;

                    OnPropertyChanged("CfopSaida");
                }
            }
            public int? CfopEntrada
            {
                get { return cfopEntrada; }
                set
                {
                    if (cfopEntrada == value)
                        return;

                    cfopEntrada = value;

                    OnPropertyChanged("CfopEntrada");
                }
            }
            public bool GeraCreditoIcms
            {
                get { return geraCreditoIcms; }
                set
                {
                    if (geraCreditoIcms == value)
                        return;

                    geraCreditoIcms = value;

                    OnPropertyChanged("GeraCreditoIcms");
                }
            }
            public bool GeraCreditoIcmsSt
            {
                get { return geraCreditoIcmsSt; }
                set
                {
                    if (geraCreditoIcmsSt == value)
                        return;

                    geraCreditoIcmsSt = value;

                    OnPropertyChanged("GeraCreditoIcmsSt");
                }
            }
            public bool GeraCreditoIpi
            {
                get { return geraCreditoIpi; }
                set
                {
                    if (geraCreditoIpi == value)
                        return;

                    geraCreditoIpi = value;

                    OnPropertyChanged("GeraCreditoIpi");
                }
            }
            public string CodigoDeFrota
            {
                get { return codigoDeFrota; }
                set
                {
                    if (codigoDeFrota == value)
                        return;

                    codigoDeFrota = value;

                    OnPropertyChanged("CodigoDeFrota");
                }
            }
            public string DescricaoDeItemDeImobilizado
            {
                get { return descricaoDeItemDeImobilizado; }
                set
                {
                    if (descricaoDeItemDeImobilizado == value)
                        return;

                    descricaoDeItemDeImobilizado = value;

                    OnPropertyChanged("DescricaoDeItemDeImobilizado");
                }
            }
            public string UnidadeDeTrabalho
            {
                get { return unidadeDeTrabalho; }
                set
                {
                    if (unidadeDeTrabalho == value)
                        return;

                    unidadeDeTrabalho = value;

                    OnPropertyChanged("UnidadeDeTrabalho");
                }
            }
            public int? IdOrdemDeCompra
            {
                get { return idOrdemDeCompra; }
                set
                {
                    if (idOrdemDeCompra == value)
                        return;

                    idOrdemDeCompra = value;

                    OnPropertyChanged("IdOrdemDeCompra");
                }
            }
            /// <summary>
            /// Also feeds DescricaoDoDestino.
            /// </summary>
            public string NomeDoLocalDeArmazenagem
            {
                get { return nomeDoLocalDeArmazenagem; }
                set
                {
                    if (nomeDoLocalDeArmazenagem == value)
                        return;

                    nomeDoLocalDeArmazenagem = value;

                    OnPropertyChanged("DescricaoDoDestino");
                    OnPropertyChanged("NomeDoLocalDeArmazenagem");
                }
            }
            public string NumeroESerieDaNotaFiscal
            {
                get { return numeroESerieDaNotaFiscal; }
                set
                {
                    if (numeroESerieDaNotaFiscal == value)
                        return;

                    numeroESerieDaNotaFiscal = value;

                    OnPropertyChanged("NumeroESerieDaNotaFiscal");
                }
            }
            public DateTime DataDaNotaFiscal
            {
                get { return dataDaNotaFiscal; }
                set
                {
                    if (dataDaNotaFiscal == value)
                        return;

                    dataDaNotaFiscal = value;

                    OnPropertyChanged("DataDaNotaFiscal");
                }
            }
            public int? IdMoedaDaOrdemDeCompra
            {
                get { return idMoedaDaOrdemDeCompra; }
                set
                {
                    if (idMoedaDaOrdemDeCompra == value)
                        return;

                    idMoedaDaOrdemDeCompra = value;

                    OnPropertyChanged("IdMoedaDaOrdemDeCompra");
                }
            }
            public decimal ValorUnitarioMedioDaOrdemDeCompra
            {
                get { return valorUnitarioMedioDaOrdemDeCompra; }
                set
                {
                    if (valorUnitarioMedioDaOrdemDeCompra == value)
                        return;

                    valorUnitarioMedioDaOrdemDeCompra = value;

                    OnPropertyChanged("ValorUnitarioMedioDaOrdemDeCompra");
                }
            }
            public decimal? ValorLiquidoEmMoedaEstrangeira
            {
                get { return valorLiquidoEmMoedaEstrangeira; }
                set
                {
                    if (valorLiquidoEmMoedaEstrangeira == value)
                        return;

                    valorLiquidoEmMoedaEstrangeira = value;

                    OnPropertyChanged("ValorLiquidoEmMoedaEstrangeira");
                }
            }
            public string NumeroDoPedido
            {
                get { return numeroDoPedido; }
                set
                {
                    if (numeroDoPedido == value)
                        return;

                    numeroDoPedido = value;

                    OnPropertyChanged("NumeroDoPedido");
                }
            }
            public int? IdCliente
            {
                get { return idCliente; }
                set
                {
                    if (idCliente == value)
                        return;

                    idCliente = value;

                    OnPropertyChanged("IdCliente");
                }
            }
            public int? IdUnidadeDeMedidaDaOrdemDeCompra
            {
                get { return idUnidadeDeMedidaDaOrdemDeCompra; }
                set
                {
                    if (idUnidadeDeMedidaDaOrdemDeCompra == value)
                        return;

                    idUnidadeDeMedidaDaOrdemDeCompra = value;

                    OnPropertyChanged("IdUnidadeDeMedidaDaOrdemDeCompra");
                }
            }
            public ClassificacaoContabilBO ClassificacaoContabil
            {
                get { return classificacaoContabil; }
                set
                {
                    if (classificacaoContabil == value)
                        return;

                    classificacaoContabil = value;

                    OnPropertyChanged("ClassificacaoContabil");
                }
            }
            public decimal ValorNaoReembolsavel
            {
                get { return valorNaoReembolsavel; }
                set
                {
                    if (valorNaoReembolsavel == value)
                        return;

                    valorNaoReembolsavel = value;

                    OnPropertyChanged("ValorNaoReembolsavel");
                }
            }

            /// <summary>
            /// Loads the stock item and attaches its group on first read. A null result is not
            /// cached, so later reads query again.
            /// </summary>
            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (itemDeEstoque != null)
                        return itemDeEstoque;

                    itemDeEstoque = !IdItem.HasValue ? null : repositorio.ItensDeEstoque.ConsultaItem(IdItem.Value);

                    if (itemDeEstoque == null)
                        return itemDeEstoque;

                    itemDeEstoque.Grupo = repositorio.GruposDeEstoque.ConsultaGrupo(itemDeEstoque.IdGrupo);

                    return itemDeEstoque;
                }
            }
            /// <summary>
            /// Loaded from IdUnidade and cached. It returns null when there is no unit id.
            /// </summary>
            public UnidadeDeMedidaBO UnidadeDeMedida
            {
                get
                {
                    if (unidadeDeMedida != null)
                        return unidadeDeMedida;

                    unidadeDeMedida = !IdUnidade.HasValue ? null : repositorio.UnidadesDeMedida.ConsultaUnidade(IdUnidade.Value);

                    return unidadeDeMedida;
                }
            }
            public string GTINDoProduto
            {
                get { return gtinDoProduto; }
                set
                {
                    if (gtinDoProduto == value)
                        return;

                    gtinDoProduto = value;

                    OnPropertyChanged("GTINDoProduto");
                }
            }

            /// <summary>
            /// Example: Destino "Estoque" with location "Galpão 1" gives "ESTOQUE Galpão 1". Only
            /// Destino is upper-cased, and blank parts are left out.
            /// </summary>
            public string DescricaoDoDestino
            {
                get
                {
                    string descricao = string.Empty;

                    if (Destino != null && Destino.Trim().Length > 0)
                        descricao += Destino.ToUpper();

                    if (NomeDoLocalDeArmazenagem != null && NomeDoLocalDeArmazenagem.Trim().Length > 0)
                        descricao += (descricao.Length > 0) ? " " + NomeDoLocalDeArmazenagem : NomeDoLocalDeArmazenagem;

                    return descricao;
                }
            }
            public string AbreviaturaDaUnidade
            {
                get
                {
                    if (UnidadeDeMedida != null)
                        return UnidadeDeMedida.Abreviatura;

                    return string.Empty;
                }
            }
            /// <summary>
            /// Rounded to two places with decimal.Round, which rounds midpoints to even by default.
            /// Example: 3 × 0.333 = 0.999 becomes 1.00, and 0.125 becomes 0.12.
            /// </summary>
            public decimal PesoEmKg
            {
                get
                {
                    if (UnidadeDeMedida == null || !UnidadeDeMedida.FatorDeConversaoParaKg.HasValue)
                        return 0;

                    return decimal.Round(Quantidade * UnidadeDeMedida.FatorDeConversaoParaKg.Value, 2);
                }
            }

            /// <summary>
            /// Collects item errors one per line and throws them together. valida splits them on
            /// newlines and prefixes each one with the item position.
            /// </summary>
            public void Valida()
            {
                var msg = new StringBuilder();

                if (Destino == "Estoque" && (IdItem == null || IdItem == 0))
                    msg.AppendLine("Item de estoque não informado!");

                if (Destino != "Estoque")
                    if (Especificacoes == null || Especificacoes.Trim().Length == 0)
                        msg.AppendLine("Especificação não informada!");

                if (Destino == "Estoque" && UnidadeDeMedida == null)
                    msg.AppendLine("Unidade de medida não informada!");

                // A compatible unit is either the product's own storage unit or a unit whose basic
                // unit is that storage unit.
                if (Destino == "Estoque" && ItemDeEstoque != null && IdUnidade != null)
                {
                    var unidadesCompativeis = repositorio.UnidadesDeMedida.ListaUnidades().Where(u => {
                        return u.Id == ItemDeEstoque.IdUnidade || u.IdUnidadeBasica == ItemDeEstoque.IdUnidade;
                    }).Select(u => u.Id).ToList();

                    if (!unidadesCompativeis.Contains(IdUnidade.Value))
                        msg.AppendLine(string.Format("A unidade de medida informada não é compatível com a unidade de armazenagem do produto {0}!", ItemDeEstoque.Nome));
                }

                if (Destino == "Estoque" && Quantidade > 0 && ValorUnitario == 0)
                    msg.AppendLine("Valor unitário não informado!");

                if (Valor == 0)
                    msg.AppendLine("Valor bruto não informado!");

                // A net value of zero or less fails, while Valor only has to be non-zero.
                if (ValorLiquido <= 0)
                    msg.AppendLine("Valor líquido não informado!");

                if (Destino == "Estoque" && (IdLocalDeArmazenagem == null))
                    msg.AppendLine("Local de armazenagem não informado!");

                if ((Destino == "Manutenção corretiva de ativo fixo" || Destino == "Manutenção preventiva de ativo fixo") &&
                    !IdItemDeImobilizado.HasValue)
                    msg.AppendLine("Item do imobilizado não informado!");
                
                // A maintenance reading below 0.1 counts as missing, but only for Hora or Km work
                // units and only when the system parameter requires readings.
                if ((Destino == "Manutenção corretiva de ativo fixo" || Destino == "Manutenção preventiva de ativo fixo") &&
                    (UnidadeDeTrabalho == "Hora" || UnidadeDeTrabalho == "Km"))
                {
                    if (LeituraHorimetro < 0.1M)
                    {
                        var horimetroObrigatorio = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("HORIMETRO_OBRIGATORIO_MANUTENCOES");

                        if (horimetroObrigatorio)
                            msg.AppendLine("Leitura do horímetro/odômetro não informada!");
                    }
                }

                if (msg.Length > 0)
                    throw new Exception(msg.ToString());
            }

            /// <summary>
            /// Example: an equivalent quantity of 120 and an average order price of 2.5 give 300.
            /// </summary>
            public decimal CalculaValorEmMoedaEstrangeira(decimal quantidadeEquivalente)
            {
                return quantidadeEquivalente * ValorUnitarioMedioDaOrdemDeCompra;
            }
            /// <summary>
            /// Rounds twice, once after multiplying and once after dividing. Example: quantity 3
            /// with note multiple 0.333 gives 0.999, rounded to 1.00, and with target multiple 3
            /// gives 0.33. A target multiple of zero would divide by zero, which the caller skips.
            /// </summary>
            public decimal CalculaQuantidadeEquivalente(UnidadeDeMedidaBO unidadeDeMedidaDaNota, UnidadeDeMedidaBO unidadeDeMedidaAlvo)
            {
                var quantidadeEquivalenteArredondada = decimal.Round(Quantidade * unidadeDeMedidaDaNota.Multiplo, 2);
                var quantidadeEquivalente = decimal.Round(quantidadeEquivalenteArredondada / unidadeDeMedidaAlvo.Multiplo, 2);
                return quantidadeEquivalente;
            }

            public Item(IRepositorio repositorio) { this.repositorio = repositorio; }
        }
        /// <summary>
        /// One withheld tax on the invoice. NomeDoImposto selects the parameters used for its
        /// credit line and for its payable.
        /// </summary>
        public class Retencao : BasicBO
        {
            private int idNota;
            private string nomeDoImposto;
            private decimal percentagem;
            private decimal valor;

            public int IdNota
            {
                get { return idNota; }
                set
                {
                    if (idNota == value)
                        return;

                    idNota = value;

                    OnPropertyChanged("IdNota");
                }
            }
            public string NomeDoImposto
            {
                get { return nomeDoImposto; }
                set
                {
                    if (nomeDoImposto == value)
                        return;

                    nomeDoImposto = value;

                    OnPropertyChanged("NomeDoImposto");
                }
            }
            public decimal Percentagem
            {
                get { return percentagem; }
                set
                {
                    if (percentagem == value)
                        return;

                    percentagem = value;

                    OnPropertyChanged("Percentagem");
                }
            }
            public decimal Valor
            {
                get { return valor; }
                set
                {
                    if (valor == value)
                        return;

                    valor = value;
                    
                    OnPropertyChanged("Valor");
                }
            }

            /// <summary>
            /// This constructor leaves repositorio unset.
            /// </summary>
            public Retencao() { }

            public Retencao(IRepositorio repositorio) { this.repositorio = repositorio; }

            /// <summary>
            /// Builds the credit line for a withheld tax that is to be paid over. The tax name
            /// selects its parameter, and an unknown name or a reduced account code of 0 gives
            /// null. The history text is limited to 100 characters by MyString.LimitLength.
            /// </summary>
            public LancamentoContabilBO.Partida GeraCreditoDeImpostoRetidoARecolher(ParametrosDasRetencoesDeImpostos parametrosDasRetencoesDeImpostos)
            {
                ParametrosDasRetencoesDeImpostos.Parametro parametroDoImposto = null;

                switch (NomeDoImposto)
                {
                    case "IRPJ": parametroDoImposto = parametrosDasRetencoesDeImpostos.ParametroIR; break;
                    case "PIS": parametroDoImposto = parametrosDasRetencoesDeImpostos.ParametroPIS; break;
                    case "COFINS": parametroDoImposto = parametrosDasRetencoesDeImpostos.ParametroCOFINS; break;
                    case "CSLL": parametroDoImposto = parametrosDasRetencoesDeImpostos.ParametroCSLL; break;
                    case "ISS": parametroDoImposto = parametrosDasRetencoesDeImpostos.ParametroISS; break;
                    case "INSS": parametroDoImposto = parametrosDasRetencoesDeImpostos.ParametroINSS; break;
                }

                if (parametroDoImposto == null || parametroDoImposto.CodigoReduzidoDaConta == 0)
                    return null;

                var historico = RENRAVO.Infra.TypeExtension.MyString.LimitLength("Retenção " + parametroDoImposto.NomeDoTributo, 100);

                return new LancamentoContabilBO.Partida()
                {
                    Historico = historico,
                    IdClienteFornecedor = parametroDoImposto.IdFornecedor,
                    IdContaContabil = parametroDoImposto.IdConta,
                    ValorCredito = Valor
                };
            }
        }
        /// <summary>
        /// Groups withholding lines with a base, a percentage and a total. ValorTotal is stored
        /// rather than summed from Itens, and SalvaNota and contabilizaNota read that stored value.
        /// </summary>
        public class RetencoesDeImpostos : BasicBO
        {
            private decimal valorDaBaseDeCalculo;
            private decimal percentagemTotal;
            private decimal valorTotal;
            private List<Retencao> itens;

            public decimal ValorDaBaseDeCalculo
            {
                get { return valorDaBaseDeCalculo; }
                set
                {
                    if (valorDaBaseDeCalculo == value)
                        return;

                    valorDaBaseDeCalculo = value;

                    OnPropertyChanged("ValorDaBaseDeCalculo");
                }
            }
            public decimal PercentagemTotal
            {
                get { return percentagemTotal; }
                set
                {
                    if (percentagemTotal == value)
                        return;

                    percentagemTotal = value;

                    OnPropertyChanged("PercentagemTotal");
                }
            }
            public decimal ValorTotal
            {
                get { return valorTotal; }
                set
                {
                    if (valorTotal == value)
                        return;

                    valorTotal = value;

                    OnPropertyChanged("ValorTotal");
                }
            }
            public List<Retencao> Itens
            {
                get { return itens; }
                set
                {
                    if (itens == value)
                        return;

                    itens = value;

                    OnPropertyChanged("Itens");
                }
            }

            public RetencoesDeImpostos() { }
        }
    }
}
