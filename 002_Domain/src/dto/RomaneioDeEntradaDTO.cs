/*
 * Carries one entry record as a data contract with short serialized member names: dates, vehicle
 * and origin details, weights, price, freight and a list of nested Desconto lines. Most setters
 * store a new value and call OnPropertyChanged from DTOBase only when it differs from the stored
 * one. The TimeStamp setter calls it on every assignment. Valida checks the filled-in record and
 * throws one Exception listing every failed rule. CalculaPMSSeco derives PMSSeco from PMSUmido and
 * the line whose parameter is UMIDADE, so it reads Descontos. Copia and Clona build a copy whose
 * Descontos list holds clones of each source line, and both need a non-null Descontos on the
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Domain.bo;

namespace Domain.dto
{
    /// <summary>
    /// The contract name DC041, the empty namespace and the one- or two-character DataMember names
    /// below form the serialized shape. Renaming any of them changes what a DataContractSerializer
    /// writes and expects to read. Renaming only the C# properties does not.
    /// </summary>
    [DataContract(Name = "DC041", Namespace = "")]
    public class RomaneioDeEntradaDTO : DTOBase
    {
        #region Propriedades
        /// <summary>
        /// Backing fields for the properties below. Code in this class writes them only inside the
        /// setters, which is where the change notification is raised. A direct field write anywhere
        /// else in the class would skip that notification.
        /// </summary>
        private DateTime dataDaEntrada;
        private int id;
        /// <summary>
        /// Held by reference: the setter stores the array it is given, and Copia passes the same
        /// array instance to the destination.
        /// </summary>
        private byte[] timeStamp;
        private int idLocalDeArmazenagem;
        private int? idPesagem;
        private string descricaoDaPesagem;
        private string placaDoVeiculo1;
        private string placaDoVeiculo2;
        private string nomeDoMotorista;
        private int idItemDeEstoque;
        private int idAnoAgricola;
        private string safra;
        private string tipoDeOrigem;
        private int? idLavoura;
        private int? idFazenda;
        private int? idProdutor;
        private string nomeDoProdutor;
        private int? numeroRomaneioOrigem;
        private string numeroNotaFiscalOrigem;
        private int? idTabelaDeClassificacao;
        private int idUsuario;
        private int pesoBruto;
        private int tara;
        private int pesoLiquido;
        private int pesoDesconto;
        private int pesoLimpoESeco;
        private string observacoes;
        private decimal valorUnitario;
        private string nomeDoLocalDeArmazenagem;
        private string nomeDoItemDeEstoque;
        private int? idTransportadora;
        private string numeroDoConhecimento;
        private int pesoBaseFrete;
        private decimal fretePorTonelada;
        private decimal valorBrutoFrete;
        private int pesoBaseDescontoFrete;
        private decimal precoReferenciaDescontoFrete;
        private decimal valorDescontoFrete;
        private decimal valorLiquidoFrete;
        private DateTime? dataFechamentoFrete;
        private int? idContaDebitoFrete;
        private string descricaoDaContaDebitoFrete;
        private int? idCentroDeCustoFrete;
        private string nomeDoCentroDeCustoFrete;
        private int? idDeterminacaoDeUmidade;
        private int? pmsUmido;
        private int? pmsSeco;
        private bool declarouSojaIntacta;
        private string numeroTesteSojaIntacta;
        private bool testeSojaIntactaPositivo;
        /// <summary>
        /// Null until assigned. Copia always enumerates it, and CalculaPMSSeco does so whenever
        /// PMSUmido is non-zero, so both throw NullReferenceException while it is still null.
        /// </summary>
        private List<Desconto> descontos;
        /// <summary>
        /// This is the pattern the value-type properties share: compare with the stored value, and
        /// only on a difference store it and call OnPropertyChanged with the property's own name.
        /// Assigning the same value twice therefore raises one notification, not two.
        /// </summary>
        [DataMember(Name = "A")]
        public int Id
        {
            get { return this.id; }
            set
            {
                if (id != value)
                {
                    this.id = value;
                    OnPropertyChanged("Id");
                }
            }
        }
        [DataMember(Name = "B")]
        public byte[] TimeStamp
        {
            get { return this.timeStamp; }
            // Unlike the other setters there is no equality check, so every assignment calls
            // OnPropertyChanged, even one that passes the same array again.
            set
            {
                this.timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        [DataMember(Name = "C")]
        public DateTime DataDaEntrada
        {
            get { return this.dataDaEntrada; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind. Assigning the same clock
                // time with a different Kind therefore counts as no change, and the stored Kind
                // stays as it was.
                if (!DateTime.Equals(this.dataDaEntrada, value))
                {
                    // SpecifyKind relabels the value without converting it. A Local value of 08:30
                    // is stored as 08:30 Utc, not shifted by the time-zone offset, so serializers
                    // that honour Kind will write it as UTC.
                    dataDaEntrada = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataDaEntrada");
                }
            }
        }
        private DateTime horaDaEntrada;
        [DataMember(Name = "D")]
        public DateTime HoraDaEntrada
        {
            get { return this.horaDaEntrada; }
            set
            {
                if (!DateTime.Equals(this.horaDaEntrada, value))
                {
                    // Same relabelling as DataDaEntrada. The two values are stored independently,
                    // and nothing in this class combines them or validates this one.
                    horaDaEntrada = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("HoraDaEntrada");
                }
            }
        }
        /// <summary>
        /// IdLocalDeArmazenagem, IdItemDeEstoque and IdAnoAgricola are plain ints whose unset value
        /// is 0, and Valida rejects 0 for each of them.
        /// </summary>
        [DataMember(Name = "E")]
        public int IdLocalDeArmazenagem
        {
            get { return this.idLocalDeArmazenagem; }
            set
            {
                if (this.idLocalDeArmazenagem != value)
                {
                    this.idLocalDeArmazenagem = value;
                    OnPropertyChanged("IdLocalDeArmazenagem");
                }
            }
        }
        /// <summary>
        /// With EmitDefaultValue false, a null IdPesagem is left out of the serialized form, and
        /// reading a form without it leaves the property null. The same holds for every member
        /// marked this way below.
        /// </summary>
        [DataMember(Name = "F", EmitDefaultValue = false)]
        public int? IdPesagem
        {
            get { return this.idPesagem; }
            set
            {
                // Nullable.Equals treats two nulls as equal, but null and any number, 0 included,
                // as different. Changing null to 0 therefore stores the value and notifies.
                if (!Nullable.Equals<int>(this.idPesagem, value))
                {
                    this.idPesagem = value;
                    OnPropertyChanged("IdPesagem");
                }
            }
        }
        [DataMember(Name = "G", EmitDefaultValue = false)]
        public string DescricaoDaPesagem
        {
            get { return this.descricaoDaPesagem; }
            set
            {
                // The ordinal comparison is case-sensitive and treats null and an empty string as
                // different. Replacing null with an empty string counts as a change and notifies;
                // the other string properties behave the same way.
                if (!String.Equals(this.descricaoDaPesagem, value, StringComparison.Ordinal))
                {
                    this.descricaoDaPesagem = value;
                    OnPropertyChanged("DescricaoDaPesagem");
                }
            }
        }
        [DataMember(Name = "H", EmitDefaultValue = false)]
        public string PlacaDoVeiculo1
        {
            get { return this.placaDoVeiculo1; }
            set
            {
                if (!string.Equals(this.placaDoVeiculo1, value, StringComparison.Ordinal))
                {
                    this.placaDoVeiculo1 = value;
                    OnPropertyChanged("PlacaDoVeiculo1");
                }
            }
        }
        [DataMember(Name = "I", EmitDefaultValue = false)]
        public string PlacaDoVeiculo2
        {
            get { return this.placaDoVeiculo2; }
            set
            {
                if (!string.Equals(this.placaDoVeiculo2, value, StringComparison.Ordinal))
                {
                    this.placaDoVeiculo2 = value;
                    OnPropertyChanged("PlacaDoVeiculo2");
                }
            }
        }
        [DataMember(Name = "J", EmitDefaultValue = false)]
        public string NomeDoMotorista
        {
            get { return this.nomeDoMotorista; }
            set
            {
                if (!string.Equals(this.nomeDoMotorista, value, StringComparison.Ordinal))
                {
                    this.nomeDoMotorista = value;
                    OnPropertyChanged("NomeDoMotorista");
                }
            }
        }
        [DataMember(Name = "K")]
        public int IdItemDeEstoque
        {
            get { return this.idItemDeEstoque; }
            set
            {
                if (this.idItemDeEstoque != value)
                {
                    this.idItemDeEstoque = value;
                    OnPropertyChanged("IdItemDeEstoque");
                }
            }
        }
        [DataMember(Name = "L")]
        public int IdAnoAgricola
        {
            get { return this.idAnoAgricola; }
            set
            {
                if (this.idAnoAgricola != value)
                {
                    this.idAnoAgricola = value;
                    OnPropertyChanged("IdAnoAgricola");
                }
            }
        }
        /// <summary>
        /// Safra has no EmitDefaultValue setting, so a null value is still written as an explicit
        /// nil member. Valida rejects both null and empty.
        /// </summary>
        [DataMember(Name = "M")]
        public string Safra
        {
            get { return this.safra; }
            set
            {
                if (!string.Equals(this.safra, value, StringComparison.Ordinal))
                {
                    this.safra = value;
                    OnPropertyChanged("Safra");
                }
            }
        }
        /// <summary>
        /// Valida compares this with the exact uppercase text LAVOURA. Any other text, including a
        /// different letter case, skips the IdLavoura requirement.
        /// </summary>
        [DataMember(Name = "N")]
        public string TipoDeOrigem
        {
            get { return this.tipoDeOrigem; }
            set
            {
                if (!string.Equals(this.tipoDeOrigem, value, StringComparison.Ordinal))
                {
                    this.tipoDeOrigem = value;
                    OnPropertyChanged("TipoDeOrigem");
                }
            }
        }
        [DataMember(Name = "O", EmitDefaultValue = false)]
        public int? IdLavoura
        {
            get { return this.idLavoura; }
            set
            {
                if (!Nullable.Equals<int>(this.idLavoura, value))
                {
                    this.idLavoura = value;
                    OnPropertyChanged("IdLavoura");
                }
            }
        }
        [DataMember(Name = "P", EmitDefaultValue = false)]
        public int? IdFazenda
        {
            get { return this.idFazenda; }
            set
            {
                if (!Nullable.Equals<int>(this.idFazenda, value))
                {
                    this.idFazenda = value;
                    OnPropertyChanged("IdFazenda");
                }
            }
        }
        [DataMember(Name = "Q", EmitDefaultValue = false)]
        public int? IdProdutor
        {
            get { return this.idProdutor; }
            set
            {
                if (!Nullable.Equals<int>(this.idProdutor, value))
                {
                    this.idProdutor = value;
                    OnPropertyChanged("IdProdutor");
                }
            }
        }
        [DataMember(Name = "R", EmitDefaultValue = false)]
        public string NomeDoProdutor
        {
            get { return this.nomeDoProdutor; }
            set
            {
                if (!string.Equals(this.nomeDoProdutor, value, StringComparison.Ordinal))
                {
                    this.nomeDoProdutor = value;
                    OnPropertyChanged("NomeDoProdutor");
                }
            }
        }
        [DataMember(Name = "S", EmitDefaultValue = false)]
        public int? NumeroRomaneioOrigem
        {
            get { return this.numeroRomaneioOrigem; }
            set
            {
                if (!Nullable.Equals<int>(this.numeroRomaneioOrigem, value))
                {
                    this.numeroRomaneioOrigem = value;
                    OnPropertyChanged("NumeroRomaneioOrigem");
                }
            }
        }
        [DataMember(Name = "T", EmitDefaultValue = false)]
        public string NumeroNotaFiscalOrigem
        {
            get { return this.numeroNotaFiscalOrigem; }
            set
            {
                if (!string.Equals(this.numeroNotaFiscalOrigem, value, StringComparison.Ordinal))
                {
                    this.numeroNotaFiscalOrigem = value;
                    OnPropertyChanged("NumeroNotaFiscalOrigem");
                }
            }
        }
        [DataMember(Name = "U", EmitDefaultValue = false)]
        public int? IdTabelaDeClassificacao
        {
            get { return this.idTabelaDeClassificacao; }
            set
            {
                if (!Nullable.Equals<int>(this.idTabelaDeClassificacao, value))
                {
                    this.idTabelaDeClassificacao = value;
                    OnPropertyChanged("IdTabelaDeClassificacao");
                }
            }
        }
        [DataMember(Name = "V")]
        public int IdUsuario
        {
            get { return this.idUsuario; }
            set
            {
                if (this.idUsuario != value)
                {
                    this.idUsuario = value;
                    OnPropertyChanged("IdUsuario");
                }
            }
        }
        /// <summary>
        /// The weight fields are plain integers set from outside. Nothing in this class computes
        /// PesoLiquido from PesoBruto and Tara, or PesoLimpoESeco from the discounts, so any
        /// relation among them is kept by the code that sets them.
        /// </summary>
        [DataMember(Name = "X")]
        public int PesoBruto
        {
            get { return this.pesoBruto; }
            set
            {
                if (this.pesoBruto != value)
                {
                    this.pesoBruto = value;
                    OnPropertyChanged("PesoBruto");
                }
            }
        }
        [DataMember(Name = "Y")]
        public int Tara
        {
            get { return this.tara; }
            set
            {
                if (this.tara != value)
                {
                    this.tara = value;
                    OnPropertyChanged("Tara");
                }
            }
        }
        [DataMember(Name = "Z")]
        public int PesoLiquido
        {
            get { return this.pesoLiquido; }
            set
            {
                if (this.pesoLiquido != value)
                {
                    this.pesoLiquido = value;
                    OnPropertyChanged("PesoLiquido");
                }
            }
        }
        [DataMember(Name = "a")]
        public int PesoDesconto
        {
            get { return this.pesoDesconto; }
            set
            {
                if (this.pesoDesconto != value)
                {
                    this.pesoDesconto = value;
                    OnPropertyChanged("PesoDesconto");
                }
            }
        }
        /// <summary>
        /// Valida requires this to be greater than zero.
        /// </summary>
        [DataMember(Name = "b")]
        public int PesoLimpoESeco
        {
            get { return this.pesoLimpoESeco; }
            set
            {
                if (this.pesoLimpoESeco != value)
                {
                    this.pesoLimpoESeco = value;
                    OnPropertyChanged("PesoLimpoESeco");
                }
            }
        }
        [DataMember(Name = "c", EmitDefaultValue = false)]
        public string Observacoes
        {
            get { return this.observacoes; }
            set
            {
                if (!string.Equals(this.observacoes, value, StringComparison.Ordinal))
                {
                    this.observacoes = value;
                    OnPropertyChanged("Observacoes");
                }
            }
        }
        /// <summary>
        /// Valida rejects zero and negative values, so a record cannot pass validation without a
        /// price.
        /// </summary>
        [DataMember(Name = "d")]
        public decimal ValorUnitario
        {
            get { return this.valorUnitario; }
            set
            {
                if (!decimal.Equals(this.valorUnitario, value))
                {
                    this.valorUnitario = value;
                    OnPropertyChanged("ValorUnitario");
                }
            }
        }
        [DataMember(Name = "e", EmitDefaultValue = false)]
        public string NomeDoLocalDeArmazenagem
        {
            get { return this.nomeDoLocalDeArmazenagem; }
            set
            {
                if (!string.Equals(this.nomeDoLocalDeArmazenagem, value, StringComparison.Ordinal))
                {
                    this.nomeDoLocalDeArmazenagem = value;
                    OnPropertyChanged("NomeDoLocalDeArmazenagem");
                }
            }
        }
        [DataMember(Name = "f", EmitDefaultValue = false)]
        public string NomeDoItemDeEstoque
        {
            get { return this.nomeDoItemDeEstoque; }
            set
            {
                if (!string.Equals(this.nomeDoItemDeEstoque, value, StringComparison.Ordinal))
                {
                    this.nomeDoItemDeEstoque = value;
                    OnPropertyChanged("NomeDoItemDeEstoque");
                }
            }
        }
        [DataMember(Name = "i", EmitDefaultValue = false)]
        public int? IdTransportadora
        {
            get { return this.idTransportadora; }
            set
            {
                if (!Nullable.Equals<int>(this.idTransportadora, value))
                {
                    this.idTransportadora = value;
                    OnPropertyChanged("IdTransportadora");
                }
            }
        }
        [DataMember(Name = "k", EmitDefaultValue = false)]
        public string NumeroDoConhecimento
        {
            get { return this.numeroDoConhecimento; }
            set
            {
                if (!string.Equals(this.numeroDoConhecimento, value, StringComparison.Ordinal))
                {
                    this.numeroDoConhecimento = value;
                    OnPropertyChanged("NumeroDoConhecimento");
                }
            }
        }
        /// <summary>
        /// The freight base weights, rate per ton and gross and discount values are stored as
        /// given. Valida checks only ValorLiquidoFrete from this group.
        /// </summary>
        [DataMember(Name = "l")]
        public int PesoBaseFrete
        {
            get { return this.pesoBaseFrete; }
            set
            {
                if (this.pesoBaseFrete != value)
                {
                    this.pesoBaseFrete = value;
                    OnPropertyChanged("PesoBaseFrete");
                }
            }
        }
        [DataMember(Name = "m")]
        public decimal FretePorTonelada
        {
            get { return this.fretePorTonelada; }
            set
            {
                if (!decimal.Equals(this.fretePorTonelada, value))
                {
                    this.fretePorTonelada = value;
                    OnPropertyChanged("FretePorTonelada");
                }
            }
        }
        [DataMember(Name = "n")]
        public decimal ValorBrutoFrete
        {
            get { return this.valorBrutoFrete; }
            set
            {
                if (!decimal.Equals(this.valorBrutoFrete, value))
                {
                    this.valorBrutoFrete = value;
                    OnPropertyChanged("ValorBrutoFrete");
                }
            }
        }
        [DataMember(Name = "o")]
        public int PesoBaseDescontoFrete
        {
            get { return this.pesoBaseDescontoFrete; }
            set
            {
                if (this.pesoBaseDescontoFrete != value)
                {
                    this.pesoBaseDescontoFrete = value;
                    OnPropertyChanged("PesoBaseDescontoFrete");
                }
            }
        }
        [DataMember(Name = "p")]
        public decimal PrecoReferenciaDescontoFrete
        {
            get { return this.precoReferenciaDescontoFrete; }
            set
            {
                if (!decimal.Equals(this.precoReferenciaDescontoFrete, value))
                {
                    this.precoReferenciaDescontoFrete = value;
                    OnPropertyChanged("PrecoReferenciaDescontoFrete");
                }
            }
        }
        [DataMember(Name = "q")]
        public decimal ValorDescontoFrete
        {
            get { return this.valorDescontoFrete; }
            set
            {
                if (!decimal.Equals(this.valorDescontoFrete, value))
                {
                    this.valorDescontoFrete = value;
                    OnPropertyChanged("ValorDescontoFrete");
                }
            }
        }
        /// <summary>
        /// Drives three Valida rules: a negative amount is rejected, and a positive one requires
        /// both IdTransportadora and IdContaDebitoFrete.
        /// </summary>
        [DataMember(Name = "r")]
        public decimal ValorLiquidoFrete
        {
            get { return this.valorLiquidoFrete; }
            set
            {
                if (!decimal.Equals(this.valorLiquidoFrete, value))
                {
                    this.valorLiquidoFrete = value;
                    OnPropertyChanged("ValorLiquidoFrete");
                }
            }
        }
        /// <summary>
        /// Unlike the entry date and time, this setter keeps the value's Kind unchanged.
        /// </summary>
        [DataMember(Name = "s", EmitDefaultValue = false)]
        public DateTime? DataFechamentoFrete
        {
            get { return this.dataFechamentoFrete; }
            set
            {
                if (!Nullable.Equals<DateTime>(this.dataFechamentoFrete, value))
                {
                    this.dataFechamentoFrete = value;
                    OnPropertyChanged("DataFechamentoFrete");
                }
            }
        }
        [DataMember(Name = "t", EmitDefaultValue = false)]
        public int? IdContaDebitoFrete
        {
            get { return this.idContaDebitoFrete; }
            set
            {
                if (!Nullable.Equals<int>(this.idContaDebitoFrete, value))
                {
                    this.idContaDebitoFrete = value;
                    OnPropertyChanged("IdContaDebitoFrete");
                }
            }
        }
        [DataMember(Name = "u", EmitDefaultValue = false)]
        public string DescricaoDaContaDebitoFrete
        {
            get { return this.descricaoDaContaDebitoFrete; }
            set
            {
                if (!string.Equals(this.descricaoDaContaDebitoFrete, value, StringComparison.Ordinal))
                {
                    this.descricaoDaContaDebitoFrete = value;
                    OnPropertyChanged("DescricaoDaContaDebitoFrete");
                }
            }
        }
        [DataMember(Name = "v", EmitDefaultValue = false)]
        public int? IdCentroDeCustoFrete
        {
            get { return this.idCentroDeCustoFrete; }
            set
            {
                if (!Nullable.Equals<int>(this.idCentroDeCustoFrete, value))
                {
                    this.idCentroDeCustoFrete = value;
                    OnPropertyChanged("IdCentroDeCustoFrete");
                }
            }
        }
        [DataMember(Name = "w", EmitDefaultValue = false)]
        public string NomeDoCentroDeCustoFrete
        {
            get { return this.nomeDoCentroDeCustoFrete; }
            set
            {
                if (!string.Equals(this.nomeDoCentroDeCustoFrete, value, StringComparison.Ordinal))
                {
                    this.nomeDoCentroDeCustoFrete = value;
                    OnPropertyChanged("NomeDoCentroDeCustoFrete");
                }
            }
        }
        [DataMember(Name = "x", EmitDefaultValue = false)]
        public int? IdDeterminacaoDeUmidade
        {
            get { return this.idDeterminacaoDeUmidade; }
            set
            {
                if (!Nullable.Equals<int>(this.idDeterminacaoDeUmidade, value))
                {
                    this.idDeterminacaoDeUmidade = value;
                    OnPropertyChanged("IdDeterminacaoDeUmidade");
                }
            }
        }
        /// <summary>
        /// Input to CalculaPMSSeco, where null, zero and non-zero values each take a different
        /// branch.
        /// </summary>
        [DataMember(Name = "a6", EmitDefaultValue = false)]
        public int? PMSUmido
        {
            get { return this.pmsUmido; }
            set
            {
                if (!Nullable.Equals<int>(this.pmsUmido, value))
                {
                    this.pmsUmido = value;
                    OnPropertyChanged("PMSUmido");
                }
            }
        }
        /// <summary>
        /// CalculaPMSSeco overwrites this on each call. A value assigned directly stays only until
        /// that method next runs.
        /// </summary>
        [DataMember(Name = "a7", EmitDefaultValue = false)]
        public int? PMSSeco
        {
            get { return this.pmsSeco; }
            set
            {
                if (!Nullable.Equals<int>(this.pmsSeco, value))
                {
                    this.pmsSeco = value;
                    OnPropertyChanged("PMSSeco");
                }
            }
        }
        [DataMember(Name = "a8")]
        public bool DeclarouSojaIntacta
        {
            get { return this.declarouSojaIntacta; }
            set
            {
                if (this.declarouSojaIntacta != value)
                {
                    this.declarouSojaIntacta = value;
                    OnPropertyChanged("DeclarouSojaIntacta");
                }
            }
        }
        [DataMember(Name = "a9", EmitDefaultValue = false)]
        public string NumeroTesteSojaIntacta
        {
            get { return this.numeroTesteSojaIntacta; }
            set
            {
                if (!string.Equals(this.numeroTesteSojaIntacta, value, StringComparison.Ordinal))
                {
                    this.numeroTesteSojaIntacta = value;
                    OnPropertyChanged("NumeroTesteSojaIntacta");
                }
            }
        }
        /// <summary>
        /// This flag and DeclarouSojaIntacta have no EmitDefaultValue setting, so false is still
        /// serialized. Nothing in this class links either flag to NumeroTesteSojaIntacta.
        /// </summary>
        [DataMember(Name = "a10")]
        public bool TesteSojaIntactaPositivo
        {
            get { return this.testeSojaIntactaPositivo; }
            set
            {
                if (this.testeSojaIntactaPositivo != value)
                {
                    this.testeSojaIntactaPositivo = value;
                    OnPropertyChanged("TesteSojaIntactaPositivo");
                }
            }
        }
        [DataMember(Name = "a11")]
        public List<Desconto> Descontos
        {
            get { return this.descontos; }
            set
            {
                // Compares list references, not contents. Adding, removing or editing Desconto
                // entries in the current list raises no notification; only assigning a different
                // list instance does.
                if (this.descontos != value)
                {
                    this.descontos = value;
                    OnPropertyChanged("Descontos");
                }
            }
        }

        #endregion

        #region Publicos - Padrão

        /// <summary>
        /// Runs all twelve checks rather than stopping at the first, and appends one line per
        /// broken rule. It then throws a single Exception whose message lists them all, and returns
        /// normally only when every check passed.
        /// </summary>
        public void Valida()
        {
            StringBuilder message = new StringBuilder();
            if (IdAnoAgricola == 0) message.AppendLine("Ano não informado!");
            if (String.IsNullOrEmpty(Safra)) message.AppendLine("Safra não informada!");
            if (IdItemDeEstoque == 0) message.AppendLine("Produto não informado!");
            // Both null and 0 count as a missing IdLavoura. The rule applies only when
            // TipoDeOrigem is exactly LAVOURA, compared case-sensitively by ==.
            if (this.TipoDeOrigem == "LAVOURA" && (IdLavoura == null || IdLavoura == 0)) message.AppendLine("Lavoura não informada!");
            if (ValorUnitario <= 0) message.AppendLine("Valor unitário não informado!");
            // A positive net freight needs a carrier, zero freight needs none, and a negative
            // value is reported separately below. Example: ValorLiquidoFrete 150 with
            // IdTransportadora null adds this line, while 0 with null adds nothing.
            if (this.ValorLiquidoFrete > 0 && (IdTransportadora == null || IdTransportadora == 0)) message.AppendLine("Transportadora não informada!");
            if (IdLocalDeArmazenagem == 0) message.AppendLine("Local de armazenagem não informado!");
            // A DataDaEntrada that was never assigned keeps default(DateTime), whose date equals
            // DateTime.MinValue, so this catches an unset date.
            if (DataDaEntrada.Date == DateTime.MinValue) message.AppendLine("Data de entrada não informada!");
            // DateTime.Today is the local calendar date, and DataDaEntrada is compared by its
            // stored date with no time-zone conversion, even though it is labelled Utc. A record
            // dated tomorrow fails and one dated today passes.
            if (DataDaEntrada.Date > DateTime.Today) message.AppendLine("Data de entrada futura não permitida!");
            if (this.PesoLimpoESeco <= 0) message.AppendLine("Peso limpo e sêco inválido!");
            if (ValorLiquidoFrete < 0) message.AppendLine("Valor do frete negativo!");
            // Same condition as the carrier check: a positive net freight also needs a debit
            // account, with null and 0 both counting as missing.
            if (ValorLiquidoFrete > 0 && (IdContaDebitoFrete == null || IdContaDebitoFrete == 0)) message.AppendLine("Conta de débito do frete não informada!");
            // Each message was added with AppendLine and so ends in a newline, and the thrown
            // message is the whole block in check order.
            if (message.Length > 0)
            {
                throw new Exception(message.ToString());
            }
        }
        
        /// <summary>
        /// Derives PMSSeco from PMSUmido by removing the moisture discount percentage. No wet value
        /// gives no dry value and a zero wet value gives zero. A missing moisture line or a zero
        /// percentage copies the wet value unchanged; otherwise the rounded discount is subtracted.
        /// </summary>
        public void CalculaPMSSeco()
        {
        	if(!this.PMSUmido.HasValue)
        	{
        		this.PMSSeco = null;
        		return;
        	}
        	if(this.PMSUmido == 0)
        	{
        		this.PMSSeco = 0;
        		return;
        	}
        	// Takes the first line whose NomeDoParametro, once uppercased, equals UMIDADE, so both
        	// umidade and Umidade match. Descontos must be non-null here, and each line examined
        	// before a match needs a non-null NomeDoParametro, or ToUpper throws.
        	var umidade = this.Descontos.FirstOrDefault(d => d.NomeDoParametro.ToUpper() == "UMIDADE");
        	if(umidade == null || umidade.PercentagemDesconto == 0)
        	{
        		this.PMSSeco = this.PMSUmido;
        		return;
        	}
        	// decimal.Round without a MidpointRounding argument rounds halves to the nearest even
        	// number. Example: PMSUmido 250 at 14% gives 35, so PMSSeco is 215. PMSUmido 125 at 2%
        	// gives 2.5, which rounds to 2, so PMSSeco is 123.
        	int descontoPms = (int)decimal.Round((this.PMSUmido.Value * (umidade.PercentagemDesconto / 100)),0);
        	// Subtracting from the nullable PMSUmido yields a value here because the null case
        	// already returned above.
        	this.PMSSeco = this.PMSUmido - descontoPms;
        }

        /// <summary>
        /// Copies each property of origem onto destino through the public setters. Destino
        /// therefore raises a change notification for each value that differs, and its
        /// DataDaEntrada and HoraDaEntrada pass through the Utc relabelling. Id and TimeStamp are
        /// copied too, so the copy keeps the source's identity.
        /// </summary>
        public static void Copia(RomaneioDeEntradaDTO origem, RomaneioDeEntradaDTO destino)
        {
            destino.DataDaEntrada = origem.DataDaEntrada;
            destino.DataFechamentoFrete = origem.DataFechamentoFrete;
            destino.DeclarouSojaIntacta = origem.DeclarouSojaIntacta;
            destino.DescricaoDaContaDebitoFrete = origem.DescricaoDaContaDebitoFrete;
            destino.DescricaoDaPesagem = origem.DescricaoDaPesagem;
            destino.FretePorTonelada = origem.FretePorTonelada;
            destino.HoraDaEntrada = origem.HoraDaEntrada;
            destino.Id = origem.Id;
            destino.IdAnoAgricola = origem.IdAnoAgricola;
            destino.IdCentroDeCustoFrete = origem.IdCentroDeCustoFrete;
            destino.IdContaDebitoFrete = origem.IdContaDebitoFrete;
            destino.IdDeterminacaoDeUmidade = origem.IdDeterminacaoDeUmidade;
            destino.IdFazenda = origem.IdFazenda;
            destino.IdItemDeEstoque = origem.IdItemDeEstoque;
            destino.IdLavoura = origem.IdLavoura;
            destino.IdLocalDeArmazenagem = origem.IdLocalDeArmazenagem;
            destino.IdPesagem = origem.IdPesagem;
            destino.IdProdutor = origem.IdProdutor;
            destino.IdTabelaDeClassificacao = origem.IdTabelaDeClassificacao;
            destino.IdTransportadora = origem.IdTransportadora;
            destino.IdUsuario = origem.IdUsuario;
            destino.NomeDoCentroDeCustoFrete = origem.NomeDoCentroDeCustoFrete;
            destino.NomeDoItemDeEstoque = origem.NomeDoItemDeEstoque;
            destino.NomeDoLocalDeArmazenagem = origem.NomeDoLocalDeArmazenagem;
            destino.NomeDoMotorista = origem.NomeDoMotorista;
            destino.NomeDoProdutor = origem.NomeDoProdutor;
            destino.NumeroDoConhecimento = origem.NumeroDoConhecimento;
            destino.NumeroNotaFiscalOrigem = origem.NumeroNotaFiscalOrigem;
            destino.NumeroRomaneioOrigem = origem.NumeroRomaneioOrigem;
            destino.NumeroTesteSojaIntacta = origem.NumeroTesteSojaIntacta;
            destino.Observacoes = origem.Observacoes;
            destino.PMSSeco = origem.PMSSeco;
            destino.PMSUmido = origem.PMSUmido;
            destino.PesoBaseDescontoFrete = origem.PesoBaseDescontoFrete;
            destino.PesoBaseFrete = origem.PesoBaseFrete;
            destino.PesoBruto = origem.PesoBruto;
            destino.PesoDesconto = origem.PesoDesconto;
            destino.PesoLimpoESeco = origem.PesoLimpoESeco;
            destino.PesoLiquido = origem.PesoLiquido;
            destino.PlacaDoVeiculo1 = origem.PlacaDoVeiculo1;
            destino.PlacaDoVeiculo2 = origem.PlacaDoVeiculo2;
            destino.PrecoReferenciaDescontoFrete = origem.PrecoReferenciaDescontoFrete;
            destino.Safra = origem.Safra;
            destino.Tara = origem.Tara;
            destino.TesteSojaIntactaPositivo = origem.TesteSojaIntactaPositivo;
            // Shares the same byte array with origem instead of copying its contents, so changing
            // an element through one record is seen by the other.
            destino.TimeStamp = origem.TimeStamp;
            destino.TipoDeOrigem = origem.TipoDeOrigem;
            destino.ValorBrutoFrete = origem.ValorBrutoFrete;
            destino.ValorDescontoFrete = origem.ValorDescontoFrete;
            destino.ValorLiquidoFrete = origem.ValorLiquidoFrete;
            destino.ValorUnitario = origem.ValorUnitario;
            // A fresh list, so adding or removing lines on one record does not touch the other.
            // Being a new instance, it always passes the setter's reference check, so Descontos
            // always notifies on destino. origem.Descontos must be non-null or the loop below
            // throws.
            destino.Descontos = new List<Desconto>();
            
            foreach(var d in origem.Descontos)
            {
            	// Each line is cloned through Desconto.Clona, so edits to a line in the copy leave
            	// the source's lines untouched.
            	destino.Descontos.Add(d.Clona());
            }
        }

        /// <summary>
        /// Returns a new instance filled by Copia, so it has the same requirement of a non-null
        /// Descontos and the same shared TimeStamp array.
        /// </summary>
        public RomaneioDeEntradaDTO Clona()
        {
            RomaneioDeEntradaDTO retorno = new RomaneioDeEntradaDTO();
            Copia(this, retorno);
            return retorno;
        }

        #endregion

        /// <summary>
        /// Nested contract DC042 for one discount line, with its own short member names A to H,
        /// separate from those of DC041.
        /// </summary>
        [DataContract(Name = "DC042", Namespace = "")]
        public class Desconto : Domain.bo.BusinessObjectBase
        {
            private int id;
            private int idRomaneio;
            private int idVariavel;
            private string nomeDoParametro;
            private int pesoBase;
            private decimal percentagemObservada;
            private decimal percentagemDesconto;
            private int pesoDesconto;
            private string tipo;

            #region Publicos - Padrão

            /// <summary>
            /// Same compare-then-notify setter pattern as the outer record, here calling
            /// OnPropertyChanged from BusinessObjectBase.
            /// </summary>
            [DataMember(Name = "A")]
            public int Id
            {
                get { return this.id; }
                set
                {
                    if (id != value)
                    {
                        this.id = value;
                        OnPropertyChanged("Id");
                    }
                }
            }
            [DataMember(Name = "B")]
            public int IdRomaneio
            {
                get { return this.idRomaneio; }
                set
                {
                    if (this.idRomaneio != value)
                    {
                        this.idRomaneio = value;
                        OnPropertyChanged("IdRomaneio");
                    }
                }
            }
            [DataMember(Name = "C")]
            public int IdVariavel
            {
                get { return this.idVariavel; }
                set
                {
                    if (this.idVariavel != value)
                    {
                        this.idVariavel = value;
                        OnPropertyChanged("IdVariavel");
                    }
                }
            }
            /// <summary>
            /// CalculaPMSSeco picks the line whose name uppercases to UMIDADE, so this value
            /// decides whether a line counts as the moisture discount.
            /// </summary>
            [DataMember(Name = "D")]
            public string NomeDoParametro
            {
                get { return this.nomeDoParametro; }
                set
                {
                    if (!String.Equals(this.nomeDoParametro, value, StringComparison.Ordinal))
                    {
                        this.nomeDoParametro = value;
                        OnPropertyChanged("NomeDoParametro");
                    }
                }
            }
            [DataMember(Name = "E")]
            public int PesoBase
            {
                get { return this.pesoBase; }
                set
                {
                    if (this.pesoBase != value)
                    {
                        this.pesoBase = value;
                        OnPropertyChanged("PesoBase");
                    }
                }
            }
            [DataMember(Name = "F")]
            public decimal PercentagemObservada
            {
                get { return this.percentagemObservada; }
                set
                {
                    if (!decimal.Equals(this.percentagemObservada, value))
                    {
                        this.percentagemObservada = value;
                        OnPropertyChanged("PercentagemObservada");
                    }
                }
            }
            /// <summary>
            /// CalculaPMSSeco reads this as a percentage out of 100, so 14 means 14 percent, not
            /// 0.14.
            /// </summary>
            [DataMember(Name = "G")]
            public decimal PercentagemDesconto
            {
                get { return this.percentagemDesconto; }
                set
                {
                    if (!decimal.Equals(this.percentagemDesconto, value))
                    {
                        this.percentagemDesconto = value;
                        OnPropertyChanged("PercentagemDesconto");
                    }
                }
            }
            [DataMember(Name = "H")]
            public int PesoDesconto
            {
                get { return this.pesoDesconto; }
                set
                {
                    if (this.pesoDesconto != value)
                    {
                        this.pesoDesconto = value;
                        OnPropertyChanged("PesoDesconto");
                    }
                }
            }
            /// <summary>
            /// IgnoreDataMember keeps Tipo out of the serialized form, so a line read back from
            /// serialized data has Tipo null. Copia and Clona still carry it over in memory.
            /// </summary>
            [IgnoreDataMember]
            public string Tipo
            {
                get { return this.tipo; }
                set
                {
                    if (!String.Equals(this.tipo, value, StringComparison.Ordinal))
                    {
                        this.tipo = value;
                        OnPropertyChanged("Tipo");
                    }
                }
            }

            /// <summary>
            /// Copies all nine properties through their setters, Tipo included, so destino notifies
            /// for each one that differs.
            /// </summary>
            public static void Copia(Desconto origem, Desconto destino)
            {
                destino.Id = origem.Id;
                destino.IdRomaneio = origem.IdRomaneio;
                destino.IdVariavel = origem.IdVariavel;
                destino.NomeDoParametro = origem.NomeDoParametro;
                destino.PercentagemDesconto = origem.PercentagemDesconto;
                destino.PercentagemObservada = origem.PercentagemObservada;
                destino.PesoBase = origem.PesoBase;
                destino.PesoDesconto = origem.PesoDesconto;
                destino.Tipo = origem.Tipo;
            }

            /// <summary>
            /// Returns a separate Desconto filled by Copia. The outer Copia relies on this so that
            /// a cloned record gets its own line objects.
            /// </summary>
            public Desconto Clona()
            {
                Desconto retorno = new Desconto();
                Copia(this, retorno);
                return retorno;
            }

            #endregion
        }
    }
}
