/*
 * Holds a purchase nota fiscal as a serializable DTO that raises PropertyChanged: header fields, a
 * list of Item lines, tax retentions grouped in RetencoesDeImpostos, and the nested Item and
 * Retencao types. Stored values travel under short DataMember names. The aggregated objects, file
 * ids and computed properties stay out of the contract. Most setters return early when the value
 * is unchanged, then raise PropertyChanged for the property itself and for the computed properties
 * that depend on it, so bound screens stay current. The computed properties recalculate on every
 * read from Itens and the header values. The methods rebuild retentions, pick items by index and
 * give every line a destination, while each Item does its own value calculations and deep copy.
 */
using Domain.bo;
using Domain.type;
using Domain.vo;
using RENRAVO.Infra;
using RENRAVO.Infra.TypeExtension;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Domain.dto
{
    /// <summary>
    /// DataContractSerializer is opt-in, so only members marked [DataMember] are serialized under
    /// the contract name DC176. The get-only computed properties further down are never sent and
    /// are recalculated from the stored fields whenever they are read.
    /// </summary>
    [DataContract(Name = "DC176")]
	public class NotaFiscalDeCompraDTO : DTOBase
    {
        #region Entidade Persistível
        /// <summary>
        /// The serialized names are single letters, so the wire format depends on each Name value
        /// and not on the property name. Renaming a property is harmless. Changing or reusing a
        /// Name letter breaks the exchange with the other end. The early return in the setter means
        /// PropertyChanged fires only when the value really changes.
        /// </summary>
        [DataMember(Name = "A")]
        public int Id
        {
            get { return this.id; }
            set 
            {
                if (this.id == value) { return; }
                this.id = value;
                OnPropertyChanged("Id");
            }
        }
        private int id = 0;

        /// <summary>
        /// This setter has no equality check, unlike most of the others, so every assignment raises
        /// PropertyChanged, even one that repeats the same array reference. With EmitDefaultValue =
        /// false a null timestamp is left out of the serialized data.
        /// </summary>
        [DataMember(Name = "B", EmitDefaultValue = false)]
        public byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set 
            {
                this.timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        private byte[] timeStamp = null;

        [DataMember(Name = "C")]
        public DateTime DataDeEntrada
        {
            get { return this.dataDeEntrada; }
            set 
            {
                // DateTime equality compares ticks only and ignores Kind. A value with the same
                // clock time but a different Kind therefore counts as unchanged, and the Utc label
                // already stored is kept.
                if (this.dataDeEntrada == value) { return; }
                // SpecifyKind relabels the value without converting it: 10:00 with Kind Local is
                // stored as 10:00 with Kind Utc, not shifted by the local offset.
                this.dataDeEntrada = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeEntrada");
            }
        }
        private DateTime dataDeEntrada;
        
        [DataMember(Name = "D")]
        public DateTime DataDeEmissao
        {
            get { return this.dataDeEmissao; }
            set 
            {
                if (this.dataDeEmissao == value) { return; }
                // Same relabelling as DataDeEntrada: the clock time is kept as given and only its
                // Kind becomes Utc.
                this.dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeEmissao");
            }
        }
        private DateTime dataDeEmissao;

        [DataMember(Name = "E", EmitDefaultValue = false)]
        public DateTime? DataDeVencimento
        {
            get { return this.dataDeVencimento; }
            set 
            {
                if (this.dataDeVencimento == value) { return; }
                // A null due date stays null. A non-null one gets the same Utc relabelling as the
                // other header dates, with no conversion of the clock time.
                this.dataDeVencimento = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
                OnPropertyChanged("DataDeVencimento");
            }
        }
        private DateTime? dataDeVencimento = null;

        [DataMember(Name = "F")]
        public int NumeroNotaFiscal
        {
            get { return this.numeroNotaFiscal; }
            set 
            {
                if (this.numeroNotaFiscal == value) { return; }
                this.numeroNotaFiscal = value;
                OnPropertyChanged("NumeroNotaFiscal");
            }
        }
        private int numeroNotaFiscal = 0;

        [DataMember(Name = "G")]
        public String SerieNotaFiscal
        {
            get { return this.serieNotaFiscal; }
            set 
            {
                if (this.serieNotaFiscal == value) { return; }
                this.serieNotaFiscal = value;
                OnPropertyChanged("SerieNotaFiscal");
            }
        }
        private String serieNotaFiscal;

        [DataMember(Name = "H")]
        public int IdFornecedor
        {
            get { return this.idFornecedor; }
            set 
            {
                if (this.idFornecedor == value) { return; }
                this.idFornecedor = value;
                OnPropertyChanged("IdFornecedor");
            }
        }
        private int idFornecedor = 0;

        [DataMember(Name = "I")]
        public Decimal ValorLiquido
        {
            // ValorLiquido feeds into SaldoAIxverenrComFinanceiro and ValorReembolsavel, so the
            // setter also raises notifications for those computed properties. Any new property
            // derived from ValorLiquido must be added here as well, or bound screens will show a
            // stale value.
            get { return this.valorLiquido; }
            set 
            {
                if (this.valorLiquido == value) { return; }
                this.valorLiquido = value;
                OnPropertyChanged("SaldoAIxverenrComFinanceiro");
                OnPropertyChanged("ValorReembolsavel");
                OnPropertyChanged("ValorLiquido");
            }
        }
        private Decimal valorLiquido = 0;

        [DataMember(Name = "J", EmitDefaultValue = false)]
        public String Observacao
        {
            get { return this.observacao; }
            set
            {
                if (this.observacao == value) { return; }
                this.observacao = value;
                OnPropertyChanged("Observacao");
            }
        }
        private String observacao;

        /// <summary>
        /// There is no EmitDefaultValue = false here, so a null IdEmpresa is still written out.
        /// Assigning Empresa overwrites this value, but setting IdEmpresa directly never updates
        /// Empresa.
        /// </summary>
        [DataMember(Name = "L")]
        public int? IdEmpresa
        {
            get { return this.idEmpresa; }
            set 
            {
                if (this.idEmpresa == value) { return; }
                this.idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }
        private int? idEmpresa;

        [DataMember(Name = "N")]
        public Boolean VerificarOrdemDeCompra
        {
            get { return this.verificarOrdemDeCompra; }
            set
            {
                if (this.verificarOrdemDeCompra == value) { return; }
                this.verificarOrdemDeCompra = value;
                OnPropertyChanged("VerificarOrdemDeCompra");
            }
        }
        private Boolean verificarOrdemDeCompra = false;

        [DataMember(Name = "O")]
        public Decimal ValorTotalDosProdutos
        {
            get { return this.valorTotalDosProdutos; }
            set 
            {
                if (this.valorTotalDosProdutos == value) { return; }
                this.valorTotalDosProdutos = value;
                OnPropertyChanged("ValorTotalDosProdutos");
            }
        }
        private Decimal valorTotalDosProdutos = 0;

        [DataMember(Name = "Q", EmitDefaultValue = false)]
        public String ChaveDeAcesso
        {
            get { return this.chaveDeAcesso; }
            set 
            {
                if (this.chaveDeAcesso == value) { return; }
                this.chaveDeAcesso = value;
                // ChaveDeAcessoFormatada is computed from this key, so it is notified together
                // with the raw value. Otherwise a bound formatted view would keep showing the old
                // key.
                OnPropertyChanged("ChaveDeAcessoFormatada");
                OnPropertyChanged("ChaveDeAcesso");
            }
        }
        private String chaveDeAcesso;

        [DataMember(Name = "R", EmitDefaultValue = false)]
        public String NaturezaDaOperacao
        {
            get { return this.naturezaDaOperacao; }
            set 
            {
                if (this.naturezaDaOperacao == value) { return; }
                this.naturezaDaOperacao = value;
                OnPropertyChanged("NaturezaDaOperacao");
            }
        }
        private String naturezaDaOperacao;

        [DataMember(Name = "S", EmitDefaultValue = false)]
        public String SiglaDoEstadoDeOrigem
        {
            get { return this.siglaDoEstadoDeOrigem; }
            set 
            {
                if (this.siglaDoEstadoDeOrigem == value) { return; }
                this.siglaDoEstadoDeOrigem = value;
                OnPropertyChanged("SiglaDoEstadoDeOrigem");
            }
        }
        private String siglaDoEstadoDeOrigem;

        [DataMember(Name = "T", EmitDefaultValue = false)]
        public String SiglaDoEstadoDeDestino
        {
            get { return this.siglaDoEstadoDeDestino; }
            set 
            {
                if (this.siglaDoEstadoDeDestino == value) { return; }
                this.siglaDoEstadoDeDestino = value;
                OnPropertyChanged("SiglaDoEstadoDeDestino");
            }
        }
        private String siglaDoEstadoDeDestino;

        [DataMember(Name = "U", EmitDefaultValue = false)]
        public String TipoDeOperacao
        {
            get { return this.tipoDeOperacao; }
            set 
            {
                if (this.tipoDeOperacao == value) { return; }
                this.tipoDeOperacao = value;
                OnPropertyChanged("TipoDeOperacao");
            }
        }
        private String tipoDeOperacao;

        [DataMember(Name = "V", EmitDefaultValue = false)]
        public String NomeDoFornecedor
        {
            get { return this.nomeDoFornecedor; }
            set 
            {
                if (this.nomeDoFornecedor == value) { return; }
                this.nomeDoFornecedor = value;
                OnPropertyChanged("NomeDoFornecedor");
            }
        }
        private String nomeDoFornecedor;

        [DataMember(Name = "W", EmitDefaultValue = false)]
        public String NomeFantasiaDoFornecedor
        {
            get { return this.nomeFantasiaDoFornecedor; }
            set 
            {
                if (this.nomeFantasiaDoFornecedor == value) { return; }
                this.nomeFantasiaDoFornecedor = value;
                OnPropertyChanged("NomeFantasiaDoFornecedor");
            }
        }
        private String nomeFantasiaDoFornecedor;

        [DataMember(Name = "X")]
        public Decimal ValorIxverendo
        {
            get { return this.valorIxverendo; }
            // SaldoAIxverenrComFinanceiro is computed as ValorLiquido minus ValorIxverendo, so
            // this setter has to notify it too.
            set 
            {
                if (this.valorIxverendo == value) { return; }
                this.valorIxverendo = value;
                OnPropertyChanged("SaldoAIxverenrComFinanceiro");
                OnPropertyChanged("ValorIxverendo");
            }
        }
        private Decimal valorIxverendo;

        [DataMember(Name = "c")]
        public String Contabilizada
        {
            get { return this.contabilizada; }
            set 
            {
                if (this.contabilizada == value) { return; }
                this.contabilizada = value;
                OnPropertyChanged("Contabilizada");
            }
        }
        private String contabilizada;

        [DataMember(Name = "d", EmitDefaultValue = false)]
        public Int32? IdNotaDeDebito
        {
            get { return this.idNotaDeDebito; }
            set 
            {
                if (this.idNotaDeDebito == value) { return; }
                this.idNotaDeDebito = value;
                OnPropertyChanged("IdNotaDeDebito");
            }
        }
        private Int32? idNotaDeDebito;

        [DataMember(Name = "e", EmitDefaultValue = false)]
        public String DescricaoDaNotaDeDebito
        {
            get { return this.descricaoDaNotaDeDebito; }
            set
            {
                if (this.descricaoDaNotaDeDebito == value) { return; }
                this.descricaoDaNotaDeDebito = value;
                OnPropertyChanged("DescricaoDaNotaDeDebito");
            }
        }
        private String descricaoDaNotaDeDebito;

        [DataMember(Name = "f", EmitDefaultValue = false)]
        public String CnpjCpfDoFornecedor
        {
            get { return this.cnpjCpfDoFornecedor; }
            set
            {
                if (this.cnpjCpfDoFornecedor == value) { return; }
                this.cnpjCpfDoFornecedor = value;
                // CnpjCpfFormatadoDoFornecedor reads this value, so it is notified here. It picks
                // its mask from the length of the new string.
                OnPropertyChanged("CnpjCpfFormatadoDoFornecedor");
                OnPropertyChanged("CnpjCpfDoFornecedor");
            }
        }
        private String cnpjCpfDoFornecedor;

        [DataMember(Name = "g")]
        public Decimal ValorImpostosARecuperar
        {
            get
            {
                return this.valorImpostosARecuperar;
            }
            set
            {
                if (this.valorImpostosARecuperar == value) { return; }
                this.valorImpostosARecuperar = value;
                OnPropertyChanged("ValorImpostosARecuperar");
            }
        }
        private Decimal valorImpostosARecuperar;

        [DataMember(Name = "h")]
        public Decimal ValorLiquidoDosItens
        {
            get
            {
                return this.valorLiquidoDosItens;
            }
            set 
            {
                if (this.valorLiquidoDosItens == value) { return; }
                this.valorLiquidoDosItens = value;
                OnPropertyChanged("ValorLiquidoDosItens"); 
            }
        }
        private Decimal valorLiquidoDosItens;

        [DataMember(Name = "i")]
        public Decimal ValorDoDesconto
        {
            get
            {
                return this.valorDoDesconto;
            }
            set 
            {
                if (this.valorDoDesconto == value) { return; }
                this.valorDoDesconto = value;
                OnPropertyChanged("ValorDoDesconto"); 
            }
        }
        private Decimal valorDoDesconto;

        [DataMember(Name = "j", EmitDefaultValue = false)]
        public Int32? IdUnidadeDeNegocio
        {
            get { return this.idUnidadeDeNegocio; }
            set 
            {
                if (this.idUnidadeDeNegocio == value) { return; }
                this.idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }
        private Int32? idUnidadeDeNegocio;

        [DataMember(Name = "k", EmitDefaultValue = false)]
        public String NomeDaUnidadeDeNegocio
        {
            get { return this.nomeDaUnidadeDeNegocio; }
            set 
            {
                if (this.nomeDaUnidadeDeNegocio == value) { return; }
                this.nomeDaUnidadeDeNegocio = value;
                OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }
        private String nomeDaUnidadeDeNegocio;

        [DataMember(Name = "o", EmitDefaultValue = false)]
        public Int32? IdPesagem
        {
            get { return this.idPesagem; }
            set 
            {
                if (this.idPesagem == value) { return; }
                this.idPesagem = value;
                OnPropertyChanged("IdPesagem");
            }
        }
        private Int32? idPesagem;

        [DataMember(Name = "p", EmitDefaultValue = false)]
        public String DescricaoDaPesagem
        {
            get { return this.descricaoDaPesagem; }
            set
            {
                if (this.descricaoDaPesagem == value) { return; }
                this.descricaoDaPesagem = value;
                OnPropertyChanged("DescricaoDaPesagem");
            }
        }
        private String descricaoDaPesagem;

        [DataMember(Name = "q", EmitDefaultValue = false)]
        public LancamentoContabilBO LancamentoContabil
        {
            get { return this.lancamentoContabil; }
            set
            {
                if (this.lancamentoContabil == value) { return; }
                this.lancamentoContabil = value;
                OnPropertyChanged("LancamentoContabil");
            }
        }
        private LancamentoContabilBO lancamentoContabil;

        [DataMember(Name = "r")]
        public ExtendedBindingList<Item> Itens
        {
            get { return this.itens; }
            set 
            {
                if (this.itens == value) { return; }
                this.itens = value;

                OnPropertyChanged("NomeDoLocalDeArmazenagem");
                OnPropertyChanged("NumerosDasOrdensDeCompra");
                OnPropertyChanged("NumerosDosPedidos");
                OnPropertyChanged("ValorTotalDosDescontos");
                OnPropertyChanged("ValorReembolsavel");
                OnPropertyChanged("PossuiVinculoComOrdemDeCompra");
                OnPropertyChanged("PossuiVinculoComClienteDORNEVO");
                OnPropertyChanged("ManutencoesDeAtivoFixo");                
                OnPropertyChanged("ItensDaClassificacaoContabil");
                OnPropertyChanged("ValorClassificado");
                OnPropertyChanged("PesoLiquido");
                OnPropertyChanged("PossuiVinculoComOrdensDeCompraEmMoedaEstrangeira");
                OnPropertyChanged("ValorNaoReembolsavel");
                OnPropertyChanged("Itens");
            }
        }
        private ExtendedBindingList<Item> itens;

        /// <summary>
        /// MergeRetencoes and ExtraiRetencao read Retencoes.Itens without a null check. Both this
        /// object and its Itens list must be assigned before those methods run.
        /// </summary>
        [DataMember(Name = "s")]
        public RetencoesDeImpostos Retencoes{
            get { return this.retencoes; }
            set 
            {
                if (this.retencoes == value) { return; }
                this.retencoes = value;
                OnPropertyChanged("Retencoes");
            }
        }
        private RetencoesDeImpostos retencoes;

        [DataMember(Name = "t")]
        public Int32 IdAnoAgricola
        {
            get { return this.idAnoAgricola; }
            set 
            {
                if (this.idAnoAgricola == value) { return; }
                this.idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }
        private Int32 idAnoAgricola;

        [DataMember(Name = "u", EmitDefaultValue = false)]
        public string Tag1
        {
            get { return this.tag1; }
            set
            {
                if (this.tag1 == value) { return; }
                this.tag1 = value;
                OnPropertyChanged("Tag1");
            }
        }
        private string tag1 = null;

        /// <summary>
        /// Nothing in this class keeps this value in step with Retencoes.ValorTotal or with the
        /// individual Retencao values. It changes only when it is assigned from outside.
        /// </summary>
        [DataMember(Name = "v")]
        public Decimal ValorTotalDasRetencoesPersistidas
        {
            get { return this.valorTotalDasRetencoesPersistidas; }
            set
            {
                if (this.valorTotalDasRetencoesPersistidas == value) { return; }
                this.valorTotalDasRetencoesPersistidas = value;
                OnPropertyChanged("ValorTotalDasRetencoesPersistidas");
            }
        }
        private Decimal valorTotalDasRetencoesPersistidas;

        [DataMember(Name = "x")]
        public ClassificacaoContabilBO ClassificacaoContabilDoDesconto
        {
            get { return this.classificacaoContabilDoDesconto; }
            set
            {
                if (this.classificacaoContabilDoDesconto == value) { return; }
                this.classificacaoContabilDoDesconto = value;
                OnPropertyChanged("ClassificacaoContabilDoDesconto");
            }
        }
        private ClassificacaoContabilBO classificacaoContabilDoDesconto;

        [DataMember(Name = "y")]
        public ClassificacaoContabilBO ClassificacaoContabilDoCredito
        {
            get { return this.classificacaoContabilDoCredito; }
            set
            {
                if (this.classificacaoContabilDoCredito == value) { return; }
                this.classificacaoContabilDoCredito = value;
                OnPropertyChanged("ClassificacaoContabilDoCredito");
            }
        }
        private ClassificacaoContabilBO classificacaoContabilDoCredito;

        [DataMember(Name = "z", EmitDefaultValue = false)]
        public ConhecimentoDeTransporteBO ConhecimentoDeTransporte
        {
            get { return this.conhecimentoDeTransporte; }
            set
            {
                if (this.conhecimentoDeTransporte == value) { return; }
                this.conhecimentoDeTransporte = value;
                // ValorTotalFrete reads ConhecimentoDeTransporte.ValorTotalLiquido, so replacing
                // the transport document notifies it. A change made inside the same
                // ConhecimentoDeTransporteBO instance raises nothing here.
                OnPropertyChanged("ValorTotalFrete");
                OnPropertyChanged("ConhecimentoDeTransporte");
            }
        }
        private ConhecimentoDeTransporteBO conhecimentoDeTransporte;

        [DataMember(Name = "a1")]
        public int IdTipoDeEntrada
        {
            get { return this.idTipoDeEntrada; }
            set
            {
                if (this.idTipoDeEntrada == value) { return; }
                this.idTipoDeEntrada = value;
                // TipoDeEntrada is resolved from this id, and ValorReembolsavel branches on
                // TipoDeEntrada, so both are notified before the id itself. The TipoDeEntrada
                // getter can also write back into this property when it is 0.
                OnPropertyChanged("TipoDeEntrada");
                OnPropertyChanged("ValorReembolsavel");
                OnPropertyChanged("IdTipoDeEntrada");
            }
        }
        private int idTipoDeEntrada;
        #endregion
        #region Objetos agregados
        /// <summary>
        /// Not serialized. Only IdEmpresa travels, so after deserialization Empresa is null and
        /// NomeDaEmpresa is empty until the object is assigned again.
        /// </summary>
        [IgnoreDataMember]
        public EmpresaBO Empresa 
        {
            get { return this.empresa; }
            set 
            {
                if (this.empresa == value) { return; }
                this.empresa = value;
                OnPropertyChanged("NomeDaEmpresa");
                OnPropertyChanged("Empresa");
                // The id is set after the two notifications, so a listener on Empresa still sees
                // the previous IdEmpresa at that point. Clearing Empresa with null stores 0 in
                // IdEmpresa, not null.
                this.IdEmpresa = this.empresa == null ? 0 : this.empresa.Id;
            }
        }
        private EmpresaBO empresa;        

        /// <summary>
        /// Not serialized. Setting it does not touch IdPesagem or DescricaoDaPesagem, which are
        /// kept separately.
        /// </summary>
        [IgnoreDataMember]
        public Pesagem Pesagem
        {
            get { return this.pesagem; }
            set
            {
                if (this.pesagem == value) { return; }
                this.pesagem = value;
                OnPropertyChanged("Pesagem");
            }
        }
        private Pesagem pesagem;
        #endregion
        #region Apresentação
        /// <summary>
        /// These three file ids are marked [IgnoreDataMember], so they exist only on the side that
        /// sets them and are never serialized with the note.
        /// </summary>
        [IgnoreDataMember]
        public Int32? IdArquivoPdf
        {
            get { return this.idArquivoPdf; }
            set
            {
                if (this.idArquivoPdf == value) { return; }
                this.idArquivoPdf = value;
                OnPropertyChanged("IdArquivoPdf");
            }
        }
        private Int32? idArquivoPdf;

        [IgnoreDataMember]
        public Int32? IdArquivoXml
        {
            get { return this.idArquivoXml; }
            set
            {
                if (this.idArquivoXml == value) { return; }
                this.idArquivoXml = value;
                OnPropertyChanged("IdArquivoXml");
            }
        }
        private Int32? idArquivoXml;

        [IgnoreDataMember]
        public Int32? IdArquivoRSE
        {
            get { return this.idArquivoRSE; }
            set
            {
                if (this.idArquivoRSE == value) { return; }
                this.idArquivoRSE = value;
                OnPropertyChanged("IdArquivoRSE");
            }
        }
        private Int32? idArquivoRSE;

        /// <summary>
        /// Reads Itens without a null check, so Itens must be set first. Names that are null are
        /// skipped, but empty strings are kept, unlike NumerosDosPedidos.
        /// </summary>
        public String NomeDoLocalDeArmazenagem
        {
            get 
            {
                String campo = String.Empty;
                // Distinct removes repeats before joining. Items named "A", "B", "A" and null give
                // the list A, B.
                List<String> nomes = this.Itens.Where(item => item.NomeDoLocalDeArmazenagem != null).Select(item => item.NomeDoLocalDeArmazenagem).Distinct().ToList();
                foreach (String nome in nomes)
                {
                    // The separator is added only after the first name, so the text has no leading
                    // or trailing comma: A then B becomes "A, B".
                    campo += campo.Length > 0 ? ", " : "";
                    campo += nome;
                }
                return campo;
            }
        }

        public String NumerosDasOrdensDeCompra
        {
            get 
            {
                String campo = String.Empty;
                // For an Int32? value, `!= 0` is also true when the value is null, so HasValue is
                // what excludes items with no order. Order ids 5, 5, null, 0 and 7 produce "5, 7".
                List<Int32?> numeros = this.Itens.Where(item => item.IdOrdemDeCompra != 0 && item.IdOrdemDeCompra.HasValue).Select(item => item.IdOrdemDeCompra).Distinct().ToList();
                foreach (Int32? numero in numeros)
                {
                    campo += campo.Length > 0 ? ", " : "";
                    campo += Convert.ToString(numero);
                }
                return campo;
            }
        }

        public String NumerosDosPedidos
        {
            get
            {
                String campo = String.Empty;
                // Null and empty order numbers are both skipped here. The other joined lists keep
                // empty strings.
                List<String> numeros = this.Itens.Where(item => !String.IsNullOrEmpty(item.NumeroDoPedido)).Select(item => item.NumeroDoPedido).Distinct().ToList();
                foreach (String numero in numeros)
                {
                    campo += campo.Length > 0 ? ", " : "";
                    campo += numero;
                }
                return campo;
            }
        }

        public Decimal SaldoAIxverenrComFinanceiro
        {
            // This can go negative when ValorIxverendo is greater than ValorLiquido. For example,
            // 100 - 120 = -20.
            get { return this.ValorLiquido - this.ValorIxverendo; }
        }

        public String CnpjCpfFormatadoDoFornecedor
        {
            get
            {
                // The length picks the mask: 14 characters get the CNPJ layout
                // "##.###.###/####-##", and 11 get the CPF layout "###.###.###-##". Any other
                // length, including text that is already formatted, yields an empty string.
                if (String.IsNullOrEmpty(this.CnpjCpfDoFornecedor)) { return String.Empty; }
                if (this.CnpjCpfDoFornecedor.Length == 14) { return this.CnpjCpfDoFornecedor.Formatted("##.###.###/####-##"); }
                if (this.CnpjCpfDoFornecedor.Length == 11) { return this.CnpjCpfDoFornecedor.Formatted("###.###.###-##");  }
                return String.Empty;
            }
        }

        public String ChaveDeAcessoFormatada
        {
            get
            {
                if (String.IsNullOrEmpty(this.ChaveDeAcesso)) { return String.Empty; }
                // The mask has 44 placeholders in eleven groups of four. The raw key and this mask
                // go to the Formatted extension.
                return this.ChaveDeAcesso.Formatted("#### #### #### #### #### #### #### #### #### #### ####");
            }
        }

        public String NomeDaEmpresa
        { 
            get
            {
                // Resolved only through the Empresa object. A note that has only IdEmpresa shows
                // an empty company name.
                if (this.Empresa != null) { return this.Empresa.RazaoSocial; }
                return String.Empty;
            }
        }

        public Decimal ValorTotalDosDescontos
        {
            get
            {
                // With an empty list, Sum would also return 0. The Any check just short-circuits,
                // and the null check is what prevents an exception.
                if (this.Itens != null && this.Itens.Any())
                {
                    return this.Itens.Sum(i => i.ValorDesconto);
                }
                return 0;
            }
        }

        public Boolean PossuiVinculoComOrdemDeCompra
        {
            get
            {
                // A null Itens counts as having no purchase-order link. The check is HasValue on
                // IdItemDeOrdemDeCompra, not on IdOrdemDeCompra.
                if (this.Itens != null) 
                {
                    return this.Itens.Any(i => i.IdItemDeOrdemDeCompra.HasValue);
                }
                return false;
            }
        }

        public Boolean PossuiVinculoComClienteDORNEVO
        {
            get
            {
                if (this.Itens != null)
                {
                    return this.Itens.Any(i => i.IdCliente.HasValue);
                }
                return false;
            }
        }

        public List<Item> ManutencoesDeAtivoFixo 
        {
            get
            { 
                // Itens must be non-null. An item matches only when Destino equals one of the two
                // literals exactly, accents and case included, and it also has
                // IdItemDeImobilizado. AtribuiDestino compares against the same two literals, so
                // both places must change together.
                return this.Itens.Where(
                                          i => (
                                                    i.Destino == "Manutenção corretiva de ativo fixo" 
                                                    || 
                                                    i.Destino == "Manutenção preventiva de ativo fixo"
                                                ) 
                                                && i.IdItemDeImobilizado.HasValue
                                        ).ToList<Item>();
            }
        }

        public List<ClassificacaoContabilBO.Item> ItensDaClassificacaoContabil 
        {
            get
            {
                // A new list is built on every read, so adding to the returned list does not
                // change any item. A null Itens gives an empty list. Items whose classification is
                // null or has no entries add nothing.
                List<ClassificacaoContabilBO.Item> itens = new List<ClassificacaoContabilBO.Item>();
                if (this.Itens == null) { return itens; }
                foreach (Item itemDaNota in this.Itens)
                {
                    if (itemDaNota.ClassificacaoContabil != null && itemDaNota.ClassificacaoContabil.Itens != null && itemDaNota.ClassificacaoContabil.Itens.Any())
                    {
                        itens.AddRange(itemDaNota.ClassificacaoContabil.Itens);
                    }
                }
                return itens;
            }
        } 

        public Int32 PesoLiquido
        {
            get
            {
                Int32 peso = 0;
                // Itens must be non-null here. Items without FatorDeConversaoParaKg add nothing to
                // the weight.
                foreach (Item item in this.Itens)
                {
                    if (item.FatorDeConversaoParaKg != null)
                    {
                        // Each product is cast to Int32, which truncates toward zero before
                        // summing. Quantities 2.5 × 1.3 = 3.25 and 0.6 × 1 = 0.6 give 3 + 0 = 3.
                        // The sum of Item.PesoEmKg, which rounds to 2 decimals, would give 3.85
                        // instead.
                        peso = peso + (Int32)(item.Quantidade * item.FatorDeConversaoParaKg.Value);
                    }
                }
                return peso;
            }
        }

        public Decimal ValorClassificado
        {
            // Flattens the classifications again on every read and adds only entries that have an
            // IdContaContabil. Entries without an account are left out of the total.
            get { return this.ItensDaClassificacaoContabil.Where(i => i.IdContaContabil != null).Sum(i => i.Valor); }
        }

        public Decimal ValorTotalFrete
        {
            get
            {
                // With no transport document the freight total is 0.
                if (this.ConhecimentoDeTransporte != null) { return this.ConhecimentoDeTransporte.ValorTotalLiquido; }
                return 0;
            }
        }

        public Boolean PossuiVinculoComOrdensDeCompraEmMoedaEstrangeira 
        {
            get
            {
                // Itens must be non-null. An item counts only when it has a currency id and that
                // id is not 1. A null id and id 1 both count as no foreign-currency link.
                return this.Itens.Any(i => i.IdMoedaDaOrdemDeCompra != null && i.IdMoedaDaOrdemDeCompra.Value != 1);
            }
        }

        public TipoDeEntradaVO TipoDeEntrada 
        {
            get
            {
                // Reading this property can change state. When IdTipoDeEntrada is 0 the getter
                // assigns TipoDeEntradaVO.Compra.Id, which goes through the setter and raises
                // PropertyChanged for TipoDeEntrada, ValorReembolsavel and IdTipoDeEntrada in the
                // middle of a read.
                if (this.IdTipoDeEntrada == 0) { this.IdTipoDeEntrada = TipoDeEntradaVO.Compra.Id; }
                return TipoDeEntradaVO.Tipo(this.IdTipoDeEntrada);
            }
        }

        public Decimal ValorNaoReembolsavel
        {
            get
            {
                // Sums the stored ValorNaoReembolsavel of each item and needs a non-null Itens.
                // Editing an item's value raises no notification on this note.
                return this.Itens.Sum(i => i.ValorNaoReembolsavel);
            }
        }

        public Decimal ValorReembolsavel
        {
            get
            {
                // ValorLiquido 1000, item discounts 50 and non-reimbursable 200 give 1000 + 50 −
                // 200 = 850 for DespesasReembolsaveisGestaoDeFrotas and 1000 − 200 = 800 for
                // DespesasReembolsaveis. Every other entry type gives 0.
                if (this.TipoDeEntrada == null) { return 0; }
                if (this.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
                {
                    return this.ValorLiquido + this.ValorTotalDosDescontos - this.ValorNaoReembolsavel;
                }   
                if (this.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveis)
                {
                    return this.ValorLiquido - this.ValorNaoReembolsavel;
                }
                return 0;
            }
        }
        #endregion
        #region Métodos
        /// <summary>
        /// Rebuilds Retencoes.Itens so it holds one entry per name, in the order of
        /// nomesDosImpostos. An existing retention with a matching name is reused with its id and
        /// values, a new one is created for a missing name, and entries whose names are not passed
        /// are dropped. Existing IR and PIS merged with PIS and COFINS give the existing PIS
        /// followed by a new COFINS. No PropertyChanged is raised for Retencoes.
        /// </summary>
        public void MergeRetencoes(IEnumerable<String> nomesDosImpostos)
        {
            // The snapshot has to be taken before Clear. Otherwise the lookup below would search
            // an empty list and every retention would be recreated, losing its id and amounts.
            var retencoes = this.Retencoes.Itens.ToList();
            this.Retencoes.Itens.Clear();
            foreach (String nomeDoImposto in nomesDosImpostos)
            {
                // Matching is exact and case-sensitive, and the first match wins. A name repeated
                // in nomesDosImpostos adds the same Retencao instance twice.
                Retencao retencao = retencoes.Where(r => r.NomeDoImposto == nomeDoImposto).FirstOrDefault();
                if (retencao == null) 
                {
                    retencao = new Retencao();
                    retencao.NomeDoImposto = nomeDoImposto;
                }
                this.Retencoes.Itens.Add(retencao);
            }
        }

        public Retencao ExtraiRetencao(String nomeDoImposto)
        {
            // Returns the first retention with exactly this name, or null when there is none.
            // Retencoes and its Itens must already be set.
            return this.Retencoes.Itens.Where(r => r.NomeDoImposto == nomeDoImposto).FirstOrDefault<Retencao>();
        }

        /// <summary>
        /// Returns the items at the given positions in the order the indices arrive, so a repeated
        /// index yields the same item twice. Null indices give an empty list. An index outside
        /// Itens makes the indexer fail instead of being skipped.
        /// </summary>
        public List<Item> ExtraiItens(IEnumerable<Int32> indices)
        {
            List<Item> itens = new List<Item>();
            if (indices == null) { return itens; }
            foreach (Int32 indice in indices)
            {
                itens.Add(this.Itens[indice]);
            }
            return itens;
        }

        public void SuprimeDebitos()
        {
            // A null or empty Itens is a no-op. Only items whose classification has at least one
            // entry are passed to SuprimeItens.
            if (this.Itens == null || !this.Itens.Any()) { return; }
            foreach (Item item in this.Itens)
            {
                if (item.ClassificacaoContabil != null && item.ClassificacaoContabil.Itens != null && item.ClassificacaoContabil.Itens.Any())
                {
                    item.ClassificacaoContabil.SuprimeItens();
                }
            }
        }

        /// <summary>
        /// Itens must be non-null. Each item's Destino is overwritten, and the fields that do not
        /// apply to the new destination are cleared. The note-level properties built from those
        /// fields, such as NomeDoLocalDeArmazenagem and ManutencoesDeAtivoFixo, are not notified by
        /// this method.
        /// </summary>
        public void AtribuiDestino(String destino)
        {
            foreach (Item item in Itens)
            {
                item.Destino = destino;
                // The storage location survives only for "Estoque". Any other destination,
                // including the two maintenance ones, clears the location id and name.
                if (destino != "Estoque") 
                {
                    item.IdLocalDeArmazenagem = null;
                    item.NomeDoLocalDeArmazenagem = null;
                }
                // The fixed-asset fields survive only for the two maintenance destinations, the
                // same literals that ManutencoesDeAtivoFixo tests. "Estoque" therefore keeps the
                // location and clears the asset fields, and an unrelated destination clears both
                // groups. LeituraHorimetro is reset to 0 because it is not nullable.
                if (destino != "Manutenção corretiva de ativo fixo" && destino != "Manutenção preventiva de ativo fixo") 
                {
                    item.IdItemDeImobilizado = null;
                    item.DescricaoDoItemDeImobilizado = null;
                    item.Especialidade = null;
                    item.LeituraHorimetro = 0;
                    item.CodigoDeFrota = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// One line of the note, serialized under the contract name DC177 with its own
        /// single-letter member names, which are separate from those of the note.
        /// </summary>
        [DataContract(Name = "DC177")]
		public class Item : BusinessObjectBase
        {
            #region Entidade Persistível
            [DataMember(Name = "A")]
            public Int32 Id
            {
                get { return this.id; }
                set
                {
                    if (this.id == value) { return; }
                    this.id = value;
                    OnPropertyChanged("Id");
                }
            }
            private Int32 id = 0;

            /// <summary>
            /// As on the note, this setter always raises PropertyChanged, even for the same array.
            /// Copia assigns the source array itself, so a clone shares that byte array.
            /// </summary>
            [DataMember(Name = "B", EmitDefaultValue = false)]
            public byte[] TimeStamp 
            {
                get { return this.timeStamp; }
                set
                {
                    this.timeStamp = value;
                    OnPropertyChanged("TimeStamp");
                }
            }
            private byte[] timeStamp = null;

            [DataMember(Name = "C")]
            public Int32 IdNota
            {
                get { return this.idNota; }
                set
                {
                    if (this.idNota == value) { return; }
                    this.idNota = value;
                    OnPropertyChanged("IdNota");
                }
            }
            private Int32 idNota = 0;
            
            [DataMember(Name = "D", EmitDefaultValue = false)]
            public Int32? IdItem
            {
                get { return this.idItem; }
                set
                {
                    if (this.idItem == value) { return; }
                    this.idItem = value;
                    OnPropertyChanged("IdItem");
                }
            }
            private Int32? idItem = null;
            
            [DataMember(Name = "E", EmitDefaultValue = false)]
            public Int32? IdUnidade
            {
                get { return this.idUnidade; }
                set
                {
                    if (this.idUnidade == value) { return; }
                    this.idUnidade = value;
                    OnPropertyChanged("IdUnidade");
                }
            }
            private Int32? idUnidade = null;
            
            [DataMember(Name = "F")]
            public Decimal Quantidade
            {
                get { return this.quantidade; }
                set 
                {
                    if (this.quantidade == value) { return; }
                    this.quantidade = value;
                    // PesoEmKg multiplies this quantity by FatorDeConversaoParaKg, so it is
                    // notified along with Quantidade. The note's PesoLiquido is not notified from
                    // here.
                    OnPropertyChanged("PesoEmKg");
                    OnPropertyChanged("Quantidade");
                }
            }
            private Decimal quantidade = 0;
            
            [DataMember(Name = "G")]
            public Decimal Valor
            {
                get { return this.valor; }
                set
                {
                    if (this.valor == value) { return; }
                    this.valor = value;
                    OnPropertyChanged("Valor");
                }
            }
            private Decimal valor = 0;
            
            [DataMember(Name = "H")]
            public Decimal ValorUnitario
            {
                get { return this.valorUnitario; }
                set
                {
                    if (this.valorUnitario == value) { return; }
                    this.valorUnitario = value;
                    OnPropertyChanged("ValorUnitario");
                }
            }
            private Decimal valorUnitario = 0;
            
            [DataMember(Name = "I")]
            public Int32? IdItemDeOrdemDeCompra
            {
                get { return this.idItemDeOrdemDeCompra; }
                set
                {
                    if (this.idItemDeOrdemDeCompra == value) { return; }
                    this.idItemDeOrdemDeCompra = value;
                    OnPropertyChanged("IdItemDeOrdemDeCompra");
                }
            }
            private Int32? idItemDeOrdemDeCompra = null;
            
            [DataMember(Name = "J", EmitDefaultValue = false)]
            public Int32? IdLocalDeArmazenagem
            {
                get { return this.idLocalDeArmazenagem; }
                set
                {
                    if (this.idLocalDeArmazenagem == value) { return; }
                    this.idLocalDeArmazenagem = value;
                    OnPropertyChanged("IdLocalDeArmazenagem");
                }
            }
            private Int32? idLocalDeArmazenagem = null;
            
            [DataMember(Name = "K")]
            public String Especificacoes
            {
                get { return this.especificacoes; }
                set
                {
                    if (this.especificacoes == value) { return; }
                    this.especificacoes = value;
                    OnPropertyChanged("Especificacoes");
                }
            }
            private String especificacoes = null;
            
            [DataMember(Name = "L")]
            public Decimal ValorDesconto
            {
                get { return this.valorDesconto; }
                set
                {
                    if (this.valorDesconto == value) { return; }
                    this.valorDesconto = value;
                    OnPropertyChanged("ValorDesconto");
                }
            }
            private Decimal valorDesconto = 0;
            
            [DataMember(Name = "M")]
            public Decimal ValorLiquido
            {
                get { return this.valorLiquido; }
                set
                {
                    if (this.valorLiquido == value) { return; }
                    this.valorLiquido = value;
                    OnPropertyChanged("ValorLiquido");
                }
            }
            private Decimal valorLiquido = 0;

            [DataMember(Name = "N")]
            public String Destino
            {
                get { return this.destino; }
                set 
                {
                    if (this.destino == value) { return; }
                    this.destino = value;
                    // DescricaoDoDestino is built from Destino and NomeDoLocalDeArmazenagem, so
                    // both setters notify it.
                    OnPropertyChanged("DescricaoDoDestino");
                    OnPropertyChanged("Destino");
                }
            }
            private String destino;

            
            [DataMember(Name = "O")]
            public Decimal ValorFinalLiquido
            {
                get { return this.valorFinalLiquido; }
                set
                {
                    if (this.valorFinalLiquido == value) { return; }
                    this.valorFinalLiquido = value;
                    OnPropertyChanged("ValorFinalLiquido");
                }
            }
            private Decimal valorFinalLiquido = 0;

            [DataMember(Name = "P")]
            public Decimal ValorRateioFrete
            {
                get { return this.valorRateioFrete; }
                set
                {
                    if (this.valorRateioFrete == value) { return; }
                    this.valorRateioFrete = value;
                    OnPropertyChanged("ValorRateioFrete");
                }
            }
            private Decimal valorRateioFrete = 0; 
            #endregion

            [DataMember(Name = "Q", EmitDefaultValue = false)]
            public Int32? IdItemDeImobilizado
            {
                get { return this.idItemDeImobilizado; }
                set
                {
                    if (this.idItemDeImobilizado == value) { return; }
                    this.idItemDeImobilizado = value;
                    OnPropertyChanged("IdItemDeImobilizado");
                }
            }
            private Int32? idItemDeImobilizado = null;

            /// <summary>
            /// AtribuiDestino sets this back to 0 whenever the destination is not one of the two
            /// fixed-asset maintenance literals.
            /// </summary>
            [DataMember(Name = "R")]
            public Decimal LeituraHorimetro
            {
                get { return this.leituraHorimetro; }
                set
                {
                    if (this.leituraHorimetro == value) { return; }
                    this.leituraHorimetro = value;
                    OnPropertyChanged("LeituraHorimetro");
                }
            }
            private Decimal leituraHorimetro = 0;

            [DataMember(Name = "S", EmitDefaultValue = false)]
            public String Especialidade
            {
                get { return this.especialidade; }
                set
                {
                    if (this.especialidade == value) { return; }
                    this.especialidade = value;
                    OnPropertyChanged("Especialidade");
                }
            }
            private String especialidade = null; 

            [DataMember(Name = "T")]
            public Decimal ValorIcms
            {
                get { return this.valorIcms; }
                set 
                {
                    if (this.valorIcms == value) { return; }
                    this.valorIcms = value;
                    OnPropertyChanged("ValorIcms");
                }
            }
            private Decimal valorIcms = 0;

            [DataMember(Name = "U")]
            public Decimal ValorIcmsSt
            {
                get { return this.valorIcmsSt; }
                set 
                {
                    if (this.valorIcmsSt == value) { return; }
                    this.valorIcmsSt = value;
                    OnPropertyChanged("ValorIcmsSt");
                }
            }
            private Decimal valorIcmsSt = 0;

            [DataMember(Name = "V")]
            public Decimal ValorIpi
            {
                get { return this.valorIpi; }
                set 
                {
                    if (this.valorIpi == value) { return; }
                    this.valorIpi = value;
                    OnPropertyChanged("ValorIpi");
                }
            }
            private Decimal valorIpi = 0;

            [DataMember(Name = "W")]
            public Decimal ValorFrete
            {
                get { return this.valorFrete; }
                set 
                {
                    if (this.valorFrete == value) { return; }
                    this.valorFrete = value;
                    OnPropertyChanged("ValorFrete");
                }
            }
            private Decimal valorFrete = 0;

            [DataMember(Name = "X")]
            public Decimal ValorSeguro
            {
                get { return this.valorSeguro; }
                set 
                {
                    if (this.valorSeguro == value) { return; }
                    this.valorSeguro = value;
                    OnPropertyChanged("ValorSeguro");
                }
            }
            private Decimal valorSeguro = 0;

            [DataMember(Name = "Y")]
            public Decimal ValorOutrasDespesas
            {
                get { return this.valorOutrasDespesas; }
                set 
                {
                    if (this.valorOutrasDespesas == value) { return; }
                    this.valorOutrasDespesas = value;
                    OnPropertyChanged("ValorOutrasDespesas");
                }
            }
            private Decimal valorOutrasDespesas = 0;

            [DataMember(Name = "Z")]
            public Decimal ValorAcrescimosEDescontos
            {
                get { return this.valorAcrescimosEDescontos; }
                set 
                {
                    if (this.valorAcrescimosEDescontos == value) { return; }
                    this.valorAcrescimosEDescontos = value;
                    OnPropertyChanged("ValorAcrescimosEDescontos");
                }
            }
            private Decimal valorAcrescimosEDescontos = 0;

            [DataMember(Name = "a", EmitDefaultValue = false)]
            public Int32? CfopSaida
            {
                get { return this.cfopSaida; }
                set 
                {
                    if (this.cfopSaida == value) { return; }
                    this.cfopSaida = value;
                    OnPropertyChanged("CfopSaida");
                }
            }
            private Int32? cfopSaida = null;

            [DataMember(Name = "b", EmitDefaultValue = false)]
            public Int32? CfopEntrada
            {
                get { return this.cfopEntrada; }
                set 
                {
                    if (this.cfopEntrada == value) { return; }
                    this.cfopEntrada = value;
                    OnPropertyChanged("CfopEntrada");
                }
            }
            private Int32? cfopEntrada = null;

            [DataMember(Name = "c")]
            public Boolean GeraCreditoIcms
            {
                get { return this.geraCreditoIcms; }
                set
                {
                    if (this.geraCreditoIcms == value) { return; }
                    this.geraCreditoIcms = value;
                    OnPropertyChanged("GeraCreditoIcms");
                }
            }
            private Boolean geraCreditoIcms = false;

            [DataMember(Name = "d")]
            public Boolean GeraCreditoIcmsSt
            {
                get { return this.geraCreditoIcmsSt; }
                set
                {
                    if (this.geraCreditoIcmsSt == value) { return; }
                    this.geraCreditoIcmsSt = value;
                    OnPropertyChanged("GeraCreditoIcmsSt");
                }
            }
            private Boolean geraCreditoIcmsSt = false;

            [DataMember(Name = "e")]
            public Boolean GeraCreditoIpi
            {
                get { return this.geraCreditoIpi; }
                set
                { 
                    if (this.geraCreditoIpi == value) { return; }
                    this.geraCreditoIpi = value;
                    OnPropertyChanged("GeraCreditoIpi");
                }
            }
            private Boolean geraCreditoIpi = false;

            [DataMember(Name = "f")]
            public String CodigoDeFrota
            {
                get { return this.codigoDeFrota; }
                set
                {
                    if (this.codigoDeFrota == value) { return; }
                    this.codigoDeFrota = value;
                    OnPropertyChanged("CodigoDeFrota");
                }
            }
            private String codigoDeFrota = null;

            [DataMember(Name = "g", EmitDefaultValue = false)]
            public String DescricaoDoItemDeImobilizado
            {
                get { return this.descricaoDoItemDeImobilizado; }
                set
                {
                    if (this.descricaoDoItemDeImobilizado == value) { return; }
                    this.descricaoDoItemDeImobilizado = value;
                    OnPropertyChanged("DescricaoDoItemDeImobilizado");
                }
            }
            private String descricaoDoItemDeImobilizado = null;

            [DataMember(Name = "h", EmitDefaultValue = false)]
            public String UnidadeDeTrabalho
            {
                get { return this.unidadeDeTrabalho; }
                set
                {
                    if (this.unidadeDeTrabalho == value) { return; }
                    this.unidadeDeTrabalho = value;
                    OnPropertyChanged("UnidadeDeTrabalho");
                }
            }
            private String unidadeDeTrabalho = null;


            [DataMember(Name = "i", EmitDefaultValue = false)]
            public Int32? IdOrdemDeCompra
            {
                get { return this.idOrdemDeCompra; }
                set 
                {
                    if (this.idOrdemDeCompra == value) { return; }
                    this.idOrdemDeCompra = value;
                    OnPropertyChanged("IdOrdemDeCompra");
                }
            }
            private Int32? idOrdemDeCompra;

            [DataMember(Name = "j", EmitDefaultValue = false)]
            public String NomeDoLocalDeArmazenagem
            {
                get { return this.nomeDoLocalDeArmazenagem; }
                set
                {
                    if (this.nomeDoLocalDeArmazenagem == value) { return; }
                    this.nomeDoLocalDeArmazenagem = value;
                    OnPropertyChanged("DescricaoDoDestino");
                    OnPropertyChanged("NomeDoLocalDeArmazenagem");
                }
            }
            private String nomeDoLocalDeArmazenagem;

            [DataMember(Name = "k", EmitDefaultValue = false)]
            public String NumeroESerieDaNotaFiscal
            {
                get { return this.numeroESerieDaNotaFiscal; }
                set 
                {
                    if (this.numeroESerieDaNotaFiscal == value) { return; }
                    this.numeroESerieDaNotaFiscal = value;
                    OnPropertyChanged("NumeroESerieDaNotaFiscal");
                }
            }
            private String numeroESerieDaNotaFiscal;

            [DataMember(Name = "l")]
            public DateTime DataDaNotaFiscal
            {
                get { return this.dataDaNotaFiscal; }
                set 
                {
                    if (this.dataDaNotaFiscal == value) { return; }
                    // Unlike the header dates, this one is stored with whatever Kind the caller
                    // supplies. No Utc relabelling happens here.
                    this.dataDaNotaFiscal = value;
                    OnPropertyChanged("DataDaNotaFiscal");
                }
            }
            private DateTime dataDaNotaFiscal;

            [DataMember(Name = "m", EmitDefaultValue = false)]
            public Int32? IdMoedaDaOrdemDeCompra
            {
                get { return this.idMoedaDaOrdemDeCompra; }
                set
                {
                    if (this.idMoedaDaOrdemDeCompra == value) { return; }
                    this.idMoedaDaOrdemDeCompra = value;
                    OnPropertyChanged("IdMoedaDaOrdemDeCompra");
                }
            }
            private Int32? idMoedaDaOrdemDeCompra = null;

            [DataMember(Name = "n")]
            public Decimal ValorUnitarioMedioDaOrdemDeCompra
            {
                get { return this.valorUnitarioMedioDaOrdemDeCompra; }
                set
                {
                    if (this.valorUnitarioMedioDaOrdemDeCompra == value) { return; }
                    this.valorUnitarioMedioDaOrdemDeCompra = value;
                    OnPropertyChanged("ValorUnitarioMedioDaOrdemDeCompra");
                }
            }
            private Decimal valorUnitarioMedioDaOrdemDeCompra = 0;

            [DataMember(Name = "o", EmitDefaultValue = false)]
            public Decimal? ValorLiquidoEmMoedaEstrangeira
            {
                get { return this.valorLiquidoEmMoedaEstrangeira; }
                set
                {
                    if (this.valorLiquidoEmMoedaEstrangeira == value) { return; }
                    this.valorLiquidoEmMoedaEstrangeira = value;
                    OnPropertyChanged("ValorLiquidoEmMoedaEstrangeira");
                }
            }
            private Decimal? valorLiquidoEmMoedaEstrangeira;

            [DataMember(Name = "p", EmitDefaultValue = false)]
            public String NumeroDoPedido
            {
                get { return this.numeroDoPedido; }
                set
                {
                    if (this.numeroDoPedido == value) { return; }
                    this.numeroDoPedido = value;
                    OnPropertyChanged("NumeroDoPedido");
                }
            }
            private String numeroDoPedido = null;

            [DataMember(Name = "q", EmitDefaultValue = false)]
            public Int32? IdCliente
            {
                get { return this.idCliente; }
                set
                {
                    if (this.idCliente == value) { return; }
                    this.idCliente = value;
                    OnPropertyChanged("IdCliente");
                }
            }
            private Int32? idCliente = null;

            [DataMember(Name = "r", EmitDefaultValue = false)]
            public Int32? IdUnidadeDeMedidaDaOrdemDeCompra
            {
                get { return this.idUnidadeDeMedidaDaOrdemDeCompra; }
                set
                {
                    if (this.idUnidadeDeMedidaDaOrdemDeCompra == value) { return; }
                    this.idUnidadeDeMedidaDaOrdemDeCompra = value;
                    OnPropertyChanged("IdUnidadeDeMedidaDaOrdemDeCompra");
                }
            }
            private Int32? idUnidadeDeMedidaDaOrdemDeCompra = null;

            /// <summary>
            /// Copia clones this classification rather than sharing it. The note flattens these
            /// classifications in ItensDaClassificacaoContabil and passes them to SuprimeItens in
            /// SuprimeDebitos.
            /// </summary>
            [DataMember(Name = "s", EmitDefaultValue = false)]
            public ClassificacaoContabilBO ClassificacaoContabil
            {
                get { return this.classificacaoContabil; }
                set 
                {
                    if (this.classificacaoContabil == value) { return; }
                    this.classificacaoContabil = value;
                    OnPropertyChanged("ClassificacaoContabil");
                }
            }
            private ClassificacaoContabilBO classificacaoContabil = null;

            /// <summary>
            /// The note sums this value into its ValorNaoReembolsavel and ValorReembolsavel, but
            /// changing it here raises no notification on the note.
            /// </summary>
            [DataMember(Name = "t")]
            public Decimal ValorNaoReembolsavel
            {
                get { return this.valorNaoReembolsavel; }
                set
                {
                    if (this.valorNaoReembolsavel == value) { return; }
                    this.valorNaoReembolsavel = value;
                    OnPropertyChanged("ValorNaoReembolsavel");
                }
            }
            private Decimal valorNaoReembolsavel = 0;

            [DataMember(Name = "u", EmitDefaultValue = false)]
            public String AbreviaturaDaUnidade 
            {
                get { return this.abreviaturaDaUnidade; }
                set
                {
                    if (this.abreviaturaDaUnidade == value) { return; }
                    this.abreviaturaDaUnidade = value;
                    OnPropertyChanged("AbreviaturaDaUnidade");
                }
            }
            private String abreviaturaDaUnidade = null;

            [DataMember(Name = "v", EmitDefaultValue = false)]
            public Decimal? FatorDeConversaoParaKg
            {
                get { return this.fatorDeConversaoParaKg; }
                set
                {
                    if (this.fatorDeConversaoParaKg == value) { return; }
                    this.fatorDeConversaoParaKg = value;
                    // A change of factor changes PesoEmKg, so it is notified first. A null factor
                    // makes PesoEmKg 0, and the note's PesoLiquido skips the item.
                    OnPropertyChanged("PesoEmKg");
                    OnPropertyChanged("FatorDeConversaoParaKg");
                }
            }
            private Decimal? fatorDeConversaoParaKg = null;

            [DataMember(Name = "w", EmitDefaultValue = false)]
            public String NomeDoItemDeEstoque
            {
                get { return this.nomeDoItemDeEstoque; }
                set
                {
                    if (this.nomeDoItemDeEstoque == value) { return; }
                    this.nomeDoItemDeEstoque = value;
                    OnPropertyChanged("NomeDoItemDeEstoque");
                }
            }
            private String nomeDoItemDeEstoque = null;

            [DataMember(Name = "x", EmitDefaultValue = false)]
            public Int32? IdContaEstoque
            {
                get { return this.idContaEstoque; }
                set
                {
                    if (this.idContaEstoque == value) { return; }
                    this.idContaEstoque = value;
                    OnPropertyChanged("IdContaEstoque");
                }
            }
            private Int32? idContaEstoque = null;

            [DataMember(Name = "y", EmitDefaultValue = false)]
            public Int32? IdContaCustoDespesa
            {
                get { return this.idContaCustoDespesa; }
                set
                {
                    if (this.idContaCustoDespesa == value) { return; }
                    this.idContaCustoDespesa = value;
                    OnPropertyChanged("IdContaCustoDespesa");
                }
            }
            private Int32? idContaCustoDespesa = null;

            /// <summary>
            /// Not serialized, yet Copia copies it, so a clone keeps the GTIN while a deserialized
            /// item arrives without one.
            /// </summary>
            [IgnoreDataMember]
            public String GTINDoProduto
            {
                get { return this.GTINDoProd; }
                set
                {
                    if (this.GTINDoProd == value) { return; }
                    this.GTINDoProd = value;
                    OnPropertyChanged("GTINDoProduto");
                }
            }
            private String GTINDoProd;

            #region Apresentao
            /// <summary>
            /// The destination is uppercased and the location name is appended as given, after a
            /// space. "Estoque" with location "Galpão 1" gives "ESTOQUE Galpão 1". Values that are
            /// blank after trimming are skipped, but kept values are not trimmed.
            /// </summary>
            public String DescricaoDoDestino 
            {
                get 
                {
                    String destino = String.Empty;
                    if (this.Destino != null && this.Destino.Trim().Length > 0) 
                    {
                        destino += this.Destino.ToUpper();
                    }
                    if (this.NomeDoLocalDeArmazenagem != null && this.NomeDoLocalDeArmazenagem.Trim().Length > 0) 
                    {
                        destino += destino.Length > 0 ? " " + this.NomeDoLocalDeArmazenagem : this.NomeDoLocalDeArmazenagem;
                    }
                    return destino;
                }
            }

            public Decimal PesoEmKg
            {
                get 
                {
                    if (this.FatorDeConversaoParaKg != null)
                    {
                        // Decimal.Round with no mode uses banker's rounding. 3 × 0.3333 = 0.9999
                        // becomes 1.00, and 1 × 0.125 becomes 0.12, not 0.13.
                        return Decimal.Round((this.Quantidade * this.FatorDeConversaoParaKg.Value), 2);
                    }
                    return 0;
                }
            }
            #endregion
            #region Métodos
            public void CalculaValor()
            {
                // Rounds to cents with banker's rounding: 3 × 1.2345 = 3.7035 becomes 3.70. The
                // result goes through the Valor setter and raises its notification.
                this.Valor = Decimal.Round((this.Quantidade * this.ValorUnitario), 2);
            }

            public void CalculaValorUnitario()
            {
                // A zero quantity gives a unit value of 0 instead of dividing by zero. Otherwise
                // the result keeps 4 decimals: Valor 10 over Quantidade 3 gives 3.3333, and
                // CalculaValor then turns 3 × 3.3333 = 9.9999 back into 10.00.
                this.ValorUnitario = this.Quantidade == 0 ? 0 : Decimal.Round((this.Valor / this.Quantidade), 4);
            }

            public void CalculaValorLiquido()
            {
                // ICMS and ValorRateioFrete are not part of this sum. Valor 100, IPI 10, ICMS ST
                // 5, freight 3, insurance 2, other 0 and discount 4 give additions of 16 and a net
                // of 116.
                this.ValorAcrescimosEDescontos = this.ValorIpi + this.ValorIcmsSt + this.ValorFrete + this.ValorSeguro + this.ValorOutrasDespesas - this.ValorDesconto;
                // Must run after the line above because it reads the freshly computed
                // ValorAcrescimosEDescontos. Valor is used as stored, so call CalculaValor first
                // if the quantity or unit price changed.
                this.ValorLiquido = this.Valor + this.ValorAcrescimosEDescontos;
            }

            public Decimal CalculaQuantidadeEquivalente(UnidadeDeMedidaBO unidadeDeMedidaDaNota, UnidadeDeMedidaBO unidadeDeMedidaAlvo)
            {
                // Converts the quantity to the base unit and then to the target unit, rounding to
                // 2 decimals at each step. 5 units with multiple 1 into a unit with multiple 12
                // gives 5 / 12 = 0.4166…, which becomes 0.42. Both units must be non-null, and a
                // target multiple of 0 makes the division fail.
                Decimal quantidadeNaUnidadeBase = Decimal.Round((this.Quantidade * unidadeDeMedidaDaNota.Multiplo), 2);
                Decimal quantidadeNaUnidadeAlvo = Decimal.Round((quantidadeNaUnidadeBase / unidadeDeMedidaAlvo.Multiplo), 2);
                return quantidadeNaUnidadeAlvo;
            }

            public Item Clona()
            {
                Item item = new Item();
                // Copy runs through the public setters, so the new item raises PropertyChanged
                // once for each property that differs from its default.
                Item.Copia(this, item);
                return item;
            }

            /// <summary>
            /// Copies the stored properties one by one, the Id and TimeStamp included, so the copy
            /// stands for the same persisted line. A property added to Item has to be added here
            /// too, or Clona leaves it at its default.
            /// </summary>
            public static void Copia(Item origem, Item destino)
            {
                destino.AbreviaturaDaUnidade = origem.AbreviaturaDaUnidade;
                destino.FatorDeConversaoParaKg = origem.FatorDeConversaoParaKg;
                destino.CfopEntrada = origem.CfopEntrada;
                destino.CfopSaida = origem.CfopSaida;
                destino.CodigoDeFrota = origem.CodigoDeFrota;
                destino.UnidadeDeTrabalho = origem.UnidadeDeTrabalho;
                destino.DataDaNotaFiscal = origem.DataDaNotaFiscal;
                destino.DescricaoDoItemDeImobilizado = origem.DescricaoDoItemDeImobilizado;
                destino.Destino = origem.Destino;
                destino.Especialidade = origem.Especialidade;
                destino.Especificacoes = origem.Especificacoes;
                destino.GTINDoProduto = origem.GTINDoProduto;
                destino.GeraCreditoIcms = origem.GeraCreditoIcms;
                destino.GeraCreditoIcmsSt = origem.GeraCreditoIcmsSt;
                destino.GeraCreditoIpi = origem.GeraCreditoIpi;
                destino.Id = origem.Id;
                destino.IdCliente = origem.IdCliente;
                destino.IdContaEstoque = origem.IdContaEstoque;
                destino.IdContaCustoDespesa = origem.IdContaCustoDespesa;
                destino.IdItem = origem.IdItem;
                destino.IdItemDeImobilizado = origem.IdItemDeImobilizado;
                destino.IdItemDeOrdemDeCompra = origem.IdItemDeOrdemDeCompra;
                destino.IdLocalDeArmazenagem = origem.IdLocalDeArmazenagem;
                destino.IdNota = origem.IdNota;
                destino.IdOrdemDeCompra = origem.IdOrdemDeCompra;
                destino.IdUnidade = origem.IdUnidade;
                destino.LeituraHorimetro = origem.LeituraHorimetro;
                destino.NomeDoItemDeEstoque = origem.NomeDoItemDeEstoque;
                destino.NomeDoLocalDeArmazenagem = origem.NomeDoLocalDeArmazenagem;
                destino.NumeroESerieDaNotaFiscal = origem.NumeroESerieDaNotaFiscal;
                destino.NumeroDoPedido = origem.NumeroDoPedido;
                destino.IdUnidadeDeMedidaDaOrdemDeCompra = origem.IdUnidadeDeMedidaDaOrdemDeCompra;
                destino.Quantidade = origem.Quantidade;
                destino.TimeStamp = origem.TimeStamp;
                destino.Valor = origem.Valor;
                destino.ValorAcrescimosEDescontos = origem.ValorAcrescimosEDescontos;
                destino.ValorDesconto = origem.ValorDesconto;
                destino.ValorFinalLiquido = origem.ValorFinalLiquido;
                destino.ValorFrete = origem.ValorFrete;
                destino.ValorIcms = origem.ValorIcms;
                destino.ValorIcmsSt = origem.ValorIcmsSt;
                destino.ValorIpi = origem.ValorIpi;
                destino.ValorLiquido = origem.ValorLiquido;
                destino.ValorOutrasDespesas = origem.ValorOutrasDespesas;
                destino.ValorRateioFrete = origem.ValorRateioFrete;
                destino.ValorSeguro = origem.ValorSeguro;
                destino.ValorUnitario = origem.ValorUnitario;
                destino.IdMoedaDaOrdemDeCompra = origem.IdMoedaDaOrdemDeCompra;
                destino.ValorUnitarioMedioDaOrdemDeCompra = origem.ValorUnitarioMedioDaOrdemDeCompra;
                destino.ValorLiquidoEmMoedaEstrangeira = origem.ValorLiquidoEmMoedaEstrangeira;
                destino.ValorNaoReembolsavel = origem.ValorNaoReembolsavel;
                // Only the classification is deep-copied. The other reference-typed values, such
                // as the TimeStamp array, are assigned as is.
                destino.ClassificacaoContabil = origem.ClassificacaoContabil == null ? null : origem.ClassificacaoContabil.Clona();
            }
            #endregion
        }
        #region DC178 - Retencao
        /// <summary>
        /// A single tax retention on the note, serialized under the contract name DC178 and grouped
        /// in RetencoesDeImpostos.Itens.
        /// </summary>
        [DataContract(Name = "DC178")]
        public class Retencao : BusinessObjectBase
        {
            #region Entidade Persistível
            [DataMember(Name = "A")]
            public int Id
            {
                get { return this.id; }
                set 
                {
                    if (this.id == value) { return; }
                    this.id = value;
                    OnPropertyChanged("Id");
                }
            }
            private int id = 0;

            /// <summary>
            /// Unlike the other TimeStamp members, this one has no EmitDefaultValue = false, so a
            /// null timestamp is still written out. The setter also has no equality check.
            /// </summary>
            [DataMember(Name = "B")]
            public byte[] TimeStamp
            {
                get { return this.timeStamp; }
                set
                {
                    this.timeStamp = value;
                    OnPropertyChanged("TimeStamp");
                }
            }
            private byte[] timeStamp = null;

            [DataMember(Name = "C")]
            public int IdNota
            {
                get { return this.idNota; }
                set 
                {
                    if (this.idNota == value) { return; }
                    this.idNota = value;
                    OnPropertyChanged("IdNota");
                }
            }
            private int idNota = 0;

            [DataMember(Name = "D")]
            public String NomeDoImposto
            {
                get { return this.nomeDoImposto; }
                set 
                {
                    if (this.nomeDoImposto == value) { return; }
                    this.nomeDoImposto = value;
                    OnPropertyChanged("NomeDoImposto");
                }
            }
            private String nomeDoImposto;

            [DataMember(Name = "E")]
            public Decimal Percentagem
            {
                get { return this.percentagem; }
                set
                {
                    if (this.percentagem == value) { return; }
                    this.percentagem = value;
                    OnPropertyChanged("Percentagem");
                }
            }
            private Decimal percentagem;

            [DataMember(Name = "F")]
            public Decimal Valor
            {
                get { return this.valor; }
                set 
                {
                    if (this.valor == value) { return; }
                    this.valor = value;
                    OnPropertyChanged("Valor");
                }
            }
            private Decimal valor;
            #endregion
            #region Métodos
            public static void Copia(Retencao origem, Retencao destino)
            {
                // Copies the id and timestamp too, so the copy refers to the same stored
                // retention. The TimeStamp array reference is shared, not duplicated.
                destino.Id = origem.Id;
                destino.TimeStamp = origem.TimeStamp;
                destino.IdNota = origem.IdNota;
                destino.NomeDoImposto = origem.NomeDoImposto;
                destino.Percentagem = origem.Percentagem;
                destino.Valor = origem.Valor;
            }

            public Retencao Clona()
            {
                Retencao retencao = new Retencao();
                Retencao.Copia(this, retencao);
                return retencao;
            }

            public void CalculaValor(Decimal valorDaBaseDeCalculo)
            {
                // Percentagem is a percent, hence the division by 100, and the result is rounded
                // to cents with banker's rounding. A base of 1000 at 1.5 gives 15.00, and 333.33
                // at 4.65 gives 15.499845, which becomes 15.50. The base comes from the caller.
                this.Valor = Decimal.Round(valorDaBaseDeCalculo * (this.Percentagem / 100), 2);
            }
            #endregion
        }
        #endregion
        #region RetencoesDeImpostos
        /// <summary>
        /// A plain holder with auto-properties and no change notification, so editing its values or
        /// its list raises nothing on the note. Nothing here keeps ValorTotal or PercentagemTotal
        /// equal to the sum of the items.
        /// </summary>
        public class RetencoesDeImpostos
        {
            public Decimal ValorDaBaseDeCalculo { get; set; }
            public Decimal PercentagemTotal { get; set; }
            public Decimal ValorTotal { get; set; }
            public List<Retencao> Itens { get; set; }

            public RetencoesDeImpostos Clona()
            {
                RetencoesDeImpostos retencoes = new RetencoesDeImpostos();
                RetencoesDeImpostos.Copia(this, retencoes);
                return retencoes;
            }

            public static void Copia(RetencoesDeImpostos origem, RetencoesDeImpostos destino)
            {
                destino.ValorDaBaseDeCalculo = origem.ValorDaBaseDeCalculo;
                destino.PercentagemTotal = origem.PercentagemTotal;
                destino.ValorTotal = origem.ValorTotal;
                // Copy builds a fresh list of cloned retentions, so changing the copy's entries
                // does not affect the source. The three totals are plain decimals and are copied
                // by value.
                destino.Itens = new List<Retencao>();
                // origem.Itens must be non-null, since the loop reads it with no check.
                foreach (Retencao retencao in origem.Itens)
                {
                    destino.Itens.Add(retencao.Clona());
                }
            }
        }
        #endregion
    }
}
