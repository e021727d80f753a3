/*
 * Defines the LINQ to SQL entity classes for six tables: FaturaEntity, ServicoISS,
 * DescricaoParaNotaDeDebito, PagamentoDeTitulo, TipoDeDocumento and UnidadeDaFederacao. Each class
 * derives from BasicEntity, overrides its Id and TimeStamp, and keeps every value in a private
 * backing field. Setters raise change notification through the inherited OnPropertyChanged, and
 * most of them first return early when the new value equals the stored one. Read-only properties
 * such as Caption, CodigoPrincipal, Subcodigo, CaptionAtivo and ValorParaPagamento have no field
 * of their own and are worked out from other properties. Because of that, the setters of their
 * inputs also raise notifications under the derived names. PagamentoDeTitulo also carries unmapped
 * properties that exist only to fill bound views.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
using RENRAVO.Infra.TypeExtension;

namespace Domain.entity
{
    /// <summary>
    /// The Name argument maps this class to the table Fatura instead of a table named after the
    /// class, as the bare [Table] attributes below do.
    /// </summary>
    [Table(Name = "Fatura")]
    public class FaturaEntity : BasicEntity
    {
        private int id;
        /// <summary>
        /// IsDbGenerated means the database assigns the key on insert, and LINQ to SQL writes it
        /// back into this property after the insert succeeds. So a new, unsaved instance holds 0
        /// here.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                // The early return keeps a repeated assignment of the same key from raising a
                // change notification, so bound views only refresh on real changes. The same guard
                // appears in most setters below.
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        private byte[] timeStamp;
        /// <summary>
        /// IsVersion marks the row-version column that LINQ to SQL compares on update and delete to
        /// detect concurrent changes. This setter has no equality guard, so every assignment
        /// notifies, even one that passes the same array back.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private int? idAnoAgricola;
        [Column]
        public int? IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                // Nullable.Equals treats two nulls as equal and a null and a value as different.
                // Going from null to 0 therefore still stores the 0 and notifies.
                if (Nullable.Equals(idAnoAgricola, value)) return;
                idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        private int idEmpresa;
        [Column]
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        private int? idUnidadeDeNegocio;
        [Column]
        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (Nullable.Equals(idUnidadeDeNegocio, value)) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        private int idCliente;
        [Column]
        public int IdCliente
        {
            get { return idCliente; }
            set
            {
                if (idCliente == value) return;
                idCliente = value;
                OnPropertyChanged("IdCliente");
            }
        }

        private int? idFaturaPadrao;
        [Column]
        public int? IdFaturaPadrao
        {
            get { return idFaturaPadrao; }
            set
            {
                if (Nullable.Equals(idFaturaPadrao, value)) return;
                idFaturaPadrao = value;
                OnPropertyChanged("IdFaturaPadrao");
            }
        }

        private DateTime dataDeEmissao;
        [Column]
        public DateTime DataDeEmissao
        {
            get { return dataDeEmissao; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. The same clock time
                // given with a different Kind is treated as unchanged, and the old Kind is kept.
                if (DateTime.Equals(dataDeEmissao, value)) return;
                dataDeEmissao = value;
                OnPropertyChanged("DataDeEmissao");
            }
        }

        private decimal valorTotalBruto;
        [Column]
        public decimal ValorTotalBruto
        {
            get { return valorTotalBruto; }
            set
            {
                // Decimal.Equals compares numeric value and ignores scale. Assigning 10.00m over a
                // stored 10.0m returns early, so the stored scale stays 10.0m.
                if (Decimal.Equals(valorTotalBruto, value)) return;
                valorTotalBruto = value;
                OnPropertyChanged("ValorTotalBruto");
            }
        }

        private decimal valorLiquidoDosItens;
        [Column]
        public decimal ValorLiquidoDosItens
        {
            get { return valorLiquidoDosItens; }
            set
            {
                if (Decimal.Equals(valorLiquidoDosItens, value)) return;
                valorLiquidoDosItens = value;
                OnPropertyChanged("ValorLiquidoDosItens");
            }
        }

        private decimal valorTotalLiquido;
        [Column]
        public decimal ValorTotalLiquido
        {
            get { return valorTotalLiquido; }
            set
            {
                if (Decimal.Equals(valorTotalLiquido, value)) return;
                valorTotalLiquido = value;
                OnPropertyChanged("ValorTotalLiquido");
            }
        }

        private decimal valorDescontoComercial;
        [Column]
        public decimal ValorDescontoComercial
        {
            get { return valorDescontoComercial; }
            set
            {
                if (Decimal.Equals(valorDescontoComercial, value)) return;
                valorDescontoComercial = value;
                OnPropertyChanged("ValorDescontoComercial");
            }
        }

        private decimal valorDescontoCalculado;
        [Column]
        public decimal ValorDescontoCalculado
        {
            get { return valorDescontoCalculado; }
            set
            {
                if (Decimal.Equals(valorDescontoCalculado, value)) return;
                valorDescontoCalculado = value;
                OnPropertyChanged("ValorDescontoCalculado");
            }
        }

        private decimal baseDeCalculoDosDescontos;
        [Column]
        public decimal BaseDeCalculoDosDescontos
        {
            get { return baseDeCalculoDosDescontos; }
            set
            {
                if (Decimal.Equals(baseDeCalculoDosDescontos, value)) return;
                baseDeCalculoDosDescontos = value;
                OnPropertyChanged("BaseDeCalculoDosDescontos");
            }
        }

        private string observacoes;
        [Column]
        public string Observacoes
        {
            get { return observacoes; }
            set
            {
                // Ordinal comparison is case-sensitive. Changing "abc" to "ABC" stores the new
                // text and notifies, while null over null returns early.
                if (String.Equals(observacoes, value, StringComparison.Ordinal)) return;
                observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

        private string tipoDeFatura;
        [Column]
        public string TipoDeFatura
        {
            get { return tipoDeFatura; }
            set
            {
                if (String.Equals(tipoDeFatura, value, StringComparison.Ordinal)) return;
                tipoDeFatura = value;
                OnPropertyChanged("TipoDeFatura");
            }
        }

        private decimal valorDoFrete;
        [Column]
        public decimal ValorDoFrete
        {
            get { return valorDoFrete; }
            set
            {
                if (Decimal.Equals(valorDoFrete, value)) return;
                valorDoFrete = value;
                OnPropertyChanged("ValorDoFrete");
            }
        }
    }

    /// <summary>
    /// The bare [Table] attribute maps the class to a table with the class's own name.
    /// </summary>
    [Table]
    public class ServicoISS : BasicEntity
    {
        private int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        private byte[] timeStamp;
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private string codigo;
        [Column()]
        public string Codigo
        {
            get { return codigo; }
            set
            {
                if (String.Equals(codigo, value, StringComparison.Ordinal)) return;
                codigo = value;
                // Caption, CodigoPrincipal and Subcodigo are all computed from Codigo. They are
                // announced before Codigo itself so that anything bound to them re-reads the new
                // code.
                OnPropertyChanged("Caption");
                OnPropertyChanged("CodigoPrincipal");
                OnPropertyChanged("Subcodigo");
                OnPropertyChanged("Codigo");
            }
        }

        private string descricao;
        [Column()]
        public string Descricao
        {
            get { return descricao; }
            set
            {
                if (String.Equals(descricao, value, StringComparison.Ordinal)) return;
                descricao = value;
                // Caption also includes Descricao, so a description change announces Caption as
                // well.
                OnPropertyChanged("Caption");
                OnPropertyChanged("Descricao");
            }
        }

        /// <summary>
        /// Builds "Codigo - Descricao". When the description is longer than 80 characters, it is
        /// passed through LimitLength(80) and "..." is added. Descricao.Length is read first, so
        /// Descricao has to be set before Caption is read.
        /// </summary>
        public override string Caption
        {
            get
            {
                if (Descricao.Length > 80) return Codigo + " - " + Descricao.LimitLength(80) + "...";
                return Codigo + " - " + Descricao;
            }
        }

        public int CodigoPrincipal
        {
            get
            {
                // A null or empty code yields 0. A code without a dot is converted whole, so "14"
                // gives 14. Otherwise only the digits before the first dot are used, so "7.02"
                // gives 7. Convert.ToInt32 throws FormatException when that part is not a whole
                // number.
                if (string.IsNullOrEmpty(Codigo)) return 0;
                if (!Codigo.Contains(".")) return Convert.ToInt32(Codigo);
                var ponto = Codigo.IndexOf('.');
                return Convert.ToInt32(Codigo.Substring(0, ponto));
            }
        }

        public int Subcodigo
        {
            get
            {
                // Subcodigo is 0 when the code is empty or has no dot. Otherwise it reads exactly
                // the two characters after the first dot: "7.02" gives 2, "7.123" gives 12, and
                // fewer than two characters after the dot makes Substring throw.
                if (string.IsNullOrEmpty(Codigo)) return 0;
                if (!Codigo.Contains(".")) return 0;
                var ponto = Codigo.IndexOf('.');
                return Convert.ToInt32(Codigo.Substring(ponto + 1, 2));
            }
        }
    }

    /// <summary>
    /// The bare [Table] attribute maps to a table named after the class. Nome and Ativo are its
    /// only mapped columns besides the key and version.
    /// </summary>
    [Table]
    public class DescricaoParaNotaDeDebito : BasicEntity
    {
        private int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        private byte[] timeStamp;
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private string nome;
        [Column]
        public string Nome
        {
            get { return nome; }
            set
            {
                if (String.Equals(nome, value, StringComparison.Ordinal)) return;
                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        private bool ativo;
        /// <summary>
        /// The flag is stored in a smallint column rather than a bit column, and LINQ to SQL
        /// converts between that column and bool.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool Ativo
        {
            get { return ativo; }
            set
            {
                if (ativo == value) return;
                ativo = value;
                // CaptionAtivo is derived from Ativo, so it is announced whenever the flag
                // actually changes.
                OnPropertyChanged("CaptionAtivo");
                OnPropertyChanged("Ativo");
            }
        }

        public string CaptionAtivo
        {
            // Gives the display text "Inativo" for false and "Ativo" for true.
            get { return !Ativo ? "Inativo" : "Ativo"; }
        }
    }

    /// <summary>
    /// Records one payment against a payable (IdContaAPagar). The mapped amount columns feed the
    /// computed ValorParaPagamento, and the region at the end holds unmapped values used only for
    /// display.
    /// </summary>
    [Table]
    public class PagamentoDeTitulo : BasicEntity
    {
        private int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        private byte[] timeStamp;
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private int idContaAPagar;
        [Column]
        public int IdContaAPagar
        {
            get { return idContaAPagar; }
            set
            {
                if (idContaAPagar == value) return;
                idContaAPagar = value;
                OnPropertyChanged("IdContaAPagar");
            }
        }

        private DateTime dataPagamento;
        [Column]
        public DateTime DataPagamento
        {
            get { return dataPagamento; }
            set
            {
                // The guard compares with == on DateTime, which ignores Kind. The stored value is
                // re-tagged as Utc by SpecifyKind, which changes only the Kind and not the clock
                // time. For example, 10:00 Local is stored as 10:00 Utc.
                if (dataPagamento == value) return;
                dataPagamento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataPagamento");
            }
        }

        private int? idContaCorrente;
        [Column]
        public int? IdContaCorrente
        {
            get { return idContaCorrente; }
            set
            {
                if (Nullable.Equals(idContaCorrente, value)) return;
                idContaCorrente = value;
                OnPropertyChanged("IdContaCorrente");
            }
        }

        private string formaPagamento;
        [Column]
        public string FormaPagamento
        {
            get { return formaPagamento; }
            set
            {
                if (String.Equals(formaPagamento, value, StringComparison.Ordinal)) return;
                formaPagamento = value;
                OnPropertyChanged("FormaPagamento");
            }
        }

        private string numeroCheque;
        [Column]
        public string NumeroCheque
        {
            get { return numeroCheque; }
            set
            {
                if (String.Equals(numeroCheque, value, StringComparison.Ordinal)) return;
                numeroCheque = value;
                OnPropertyChanged("NumeroCheque");
            }
        }

        private string numeroComprovante;
        [Column]
        public string NumeroComprovante
        {
            get { return numeroComprovante; }
            set
            {
                if (String.Equals(numeroComprovante, value, StringComparison.Ordinal)) return;
                numeroComprovante = value;
                OnPropertyChanged("NumeroComprovante");
            }
        }

        private int? idMovimentacaoFinanceira;
        [Column]
        public int? IdMovimentacaoFinanceira
        {
            get { return idMovimentacaoFinanceira; }
            set
            {
                if (Nullable.Equals(idMovimentacaoFinanceira, value)) return;
                idMovimentacaoFinanceira = value;
                OnPropertyChanged("IdMovimentacaoFinanceira");
            }
        }

        private decimal valorPrincipal;
        [Column]
        public decimal ValorPrincipal
        {
            get { return valorPrincipal; }
            set
            {
                if (Decimal.Equals(valorPrincipal, value)) return;
                valorPrincipal = value;
                // Each amount that takes part in ValorParaPagamento announces that total before
                // its own name, so a bound total refreshes whenever any component changes.
                OnPropertyChanged("ValorParaPagamento");
                OnPropertyChanged("ValorPrincipal");
            }
        }

        private decimal valorDosJuros;
        [Column]
        public decimal ValorDosJuros
        {
            get { return valorDosJuros; }
            set
            {
                if (Decimal.Equals(valorDosJuros, value)) return;
                valorDosJuros = value;
                OnPropertyChanged("ValorParaPagamento");
                OnPropertyChanged("ValorDosJuros");
            }
        }

        private decimal valorDaMulta;
        [Column]
        public decimal ValorDaMulta
        {
            get { return valorDaMulta; }
            set
            {
                if (Decimal.Equals(valorDaMulta, value)) return;
                valorDaMulta = value;
                OnPropertyChanged("ValorParaPagamento");
                OnPropertyChanged("ValorDaMulta");
            }
        }

        private decimal valorDeOutrosAcrescimos;
        [Column]
        public decimal ValorDeOutrosAcrescimos
        {
            get { return valorDeOutrosAcrescimos; }
            set
            {
                if (Decimal.Equals(valorDeOutrosAcrescimos, value)) return;
                valorDeOutrosAcrescimos = value;
                OnPropertyChanged("ValorParaPagamento");
                OnPropertyChanged("ValorDeOutrosAcrescimos");
            }
        }

        private decimal valorDaVariacaoCambial;
        [Column]
        public decimal ValorDaVariacaoCambial
        {
            get { return valorDaVariacaoCambial; }
            set
            {
                if (Decimal.Equals(valorDaVariacaoCambial, value)) return;
                valorDaVariacaoCambial = value;
                OnPropertyChanged("ValorParaPagamento");
                OnPropertyChanged("ValorDaVariacaoCambial");
            }
        }

        private decimal valorDosDescontos;
        [Column]
        public decimal ValorDosDescontos
        {
            get { return valorDosDescontos; }
            set
            {
                if (Decimal.Equals(valorDosDescontos, value)) return;
                valorDosDescontos = value;
                OnPropertyChanged("ValorParaPagamento");
                OnPropertyChanged("ValorDosDescontos");
            }
        }

        /// <summary>
        /// ValorPago is not part of ValorParaPagamento, so only its own name is announced.
        /// </summary>
        private decimal valorPago;
        [Column]
        public decimal ValorPago
        {
            get { return valorPago; }
            set
            {
                if (Decimal.Equals(valorPago, value)) return;
                valorPago = value;
                OnPropertyChanged("ValorPago");
            }
        }

        /// <summary>
        /// ValorBaixaProvisaoJuros is likewise left out of ValorParaPagamento and notifies only
        /// itself.
        /// </summary>
        private decimal valorBaixaProvisaoJuros;
        [Column]
        public decimal ValorBaixaProvisaoJuros
        {
            get { return valorBaixaProvisaoJuros; }
            set
            {
                if (Decimal.Equals(valorBaixaProvisaoJuros, value)) return;
                valorBaixaProvisaoJuros = value;
                OnPropertyChanged("ValorBaixaProvisaoJuros");
            }
        }

        private int? idNotificacao;
        [Column]
        public int? IdNotificacao
        {
            get { return idNotificacao; }
            set
            {
                if (Nullable.Equals(idNotificacao, value)) return;
                idNotificacao = value;
                OnPropertyChanged("IdNotificacao");
            }
        }

        /// <summary>
        /// IsTotal has no Column attribute, so LINQ to SQL neither loads nor saves it. It lives
        /// only on the object in memory.
        /// </summary>
        private bool isTotal;
        public bool IsTotal
        {
            get { return isTotal; }
            set
            {
                if (isTotal == value) return;
                isTotal = value;
                OnPropertyChanged("IsTotal");
            }
        }

        #region Propriedades auxiliares ao binding

        /// <summary>
        /// Nothing in this region carries a Column attribute, so these values are not persisted
        /// with the payment. They have to be filled in by whatever loads the entity for display.
        /// </summary>
        private int idFornecedor;
        public int IdFornecedor
        {
            get { return idFornecedor; }
            set
            {
                if (idFornecedor == value) return;
                idFornecedor = value;
                OnPropertyChanged("IdFornecedor");
            }
        }

        /// <summary>
        /// Unlike FaturaEntity.IdAnoAgricola, this one is a non-nullable int and is not mapped, so
        /// it starts at 0 until assigned.
        /// </summary>
        private int idAnoAgricola;
        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value) return;
                idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        private string nomeDoFornecedor;
        public string NomeDoFornecedor
        {
            get { return nomeDoFornecedor; }
            set
            {
                if (String.Equals(nomeDoFornecedor, value, StringComparison.Ordinal)) return;
                nomeDoFornecedor = value;
                OnPropertyChanged("NomeDoFornecedor");
            }
        }

        private DateTime dataVencimento;
        public DateTime DataVencimento
        {
            get { return dataVencimento; }
            set
            {
                if (DateTime.Equals(dataVencimento, value)) return;
                dataVencimento = value;
                OnPropertyChanged("DataVencimento");
            }
        }

        private string numeroDocumento;
        public string NumeroDocumento
        {
            get { return numeroDocumento; }
            set
            {
                if (String.Equals(numeroDocumento, value, StringComparison.Ordinal)) return;
                numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        private string numeroParcela;
        public string NumeroParcela
        {
            get { return numeroParcela; }
            set
            {
                if (String.Equals(numeroParcela, value, StringComparison.Ordinal)) return;
                numeroParcela = value;
                OnPropertyChanged("NumeroParcela");
            }
        }

        public decimal ValorParaPagamento
        {
            // Computed as principal minus discounts plus fine, interest, exchange variation and
            // other additions. For example, 1000 - 50 + 20 + 10 + (-5) + 0 gives 975. A negative
            // ValorDaVariacaoCambial lowers the total.
            get { return ValorPrincipal - ValorDosDescontos + ValorDaMulta + ValorDosJuros + ValorDaVariacaoCambial + ValorDeOutrosAcrescimos; }
        }

        private string descricaoDaContaCorrente;
        public string DescricaoDaContaCorrente
        {
            get { return descricaoDaContaCorrente; }
            set
            {
                if (String.Equals(descricaoDaContaCorrente, value, StringComparison.Ordinal)) return;
                descricaoDaContaCorrente = value;
                OnPropertyChanged("DescricaoDaContaCorrente");
            }
        }

        private string situacaoDaMovimentacaoFinanceira;
        public string SituacaoDaMovimentacaoFinanceira
        {
            get { return situacaoDaMovimentacaoFinanceira; }
            set
            {
                if (String.Equals(situacaoDaMovimentacaoFinanceira, value, StringComparison.Ordinal)) return;
                situacaoDaMovimentacaoFinanceira = value;
                OnPropertyChanged("SituacaoDaMovimentacaoFinanceira");
            }
        }

        private ContaAPagar titulo;
        /// <summary>
        /// IgnoreDataMember keeps the linked ContaAPagar out of DataContract serialization of the
        /// payment.
        /// </summary>
        [IgnoreDataMember]
        public ContaAPagar Titulo
        {
            get { return titulo; }
            set
            {
                // Casting both sides to object forces a reference comparison. Only assigning a
                // different instance notifies, whatever equality ContaAPagar defines.
                if ((object)titulo == (object)value) return;
                titulo = value;
                OnPropertyChanged("Titulo");
            }
        }
        #endregion Propriedades auxiliares ao binding
    }

    /// <summary>
    /// The bare [Table] attribute maps to a table named after the class, with Tipo as its only data
    /// column.
    /// </summary>
    [Table]
    public class TipoDeDocumento : BasicEntity
    {
        private int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        private byte[] timeStamp;
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private string tipo;
        [Column]
        public string Tipo
        {
            get { return tipo; }
            set
            {
                if (String.Equals(tipo, value, StringComparison.Ordinal)) return;
                tipo = value;
                OnPropertyChanged("Tipo");
            }
        }
    }

    /// <summary>
    /// The bare [Table] attribute maps to a table named after the class. Sigla and Nome feed the
    /// overridden Caption.
    /// </summary>
    [Table]
    public class UnidadeDaFederacao : BasicEntity
    {
        private int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        private byte[] timeStamp;
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private string sigla;
        [Column]
        public string Sigla
        {
            get { return sigla; }
            set
            {
                if (String.Equals(sigla, value, StringComparison.Ordinal)) return;
                sigla = value;
                // Caption is built from Sigla, so it is announced before Sigla.
                OnPropertyChanged("Caption");
                OnPropertyChanged("Sigla");
            }
        }

        private string nome;
        [Column]
        public string Nome
        {
            get { return nome; }
            set
            {
                if (String.Equals(nome, value, StringComparison.Ordinal)) return;
                nome = value;
                // Caption is also built from Nome, so a name change announces it too.
                OnPropertyChanged("Caption");
                OnPropertyChanged("Nome");
            }
        }

        public override string Caption
        {
            // Produces "Nome - Sigla", so Nome "Goiás" and Sigla "GO" give "Goiás - GO". String
            // concatenation treats a null part as empty, so an unset Sigla gives "Goiás - ".
            get { return Nome + " - " + Sigla; }
        }
    }
}
