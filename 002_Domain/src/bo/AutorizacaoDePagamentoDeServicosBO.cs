/*
 * Holds a payment authorization for services as a bindable data object. Each property setter
 * ignores an assignment of the value already held; otherwise it stores the new value and calls
 * OnPropertyChanged with the property's name. The two date setters relabel their values as UTC.
 * The class and its nested Parcela installment type carry DataContract attributes with short
 * letter wire names, while the three name properties are marked IgnoreDataMember and stay out of
 * serialized data. Copia moves every property from one authorization to another, giving the
 * destination its own IdsOrigens list and Parcela clones made through Parcela.Clona, so later
 * edits to the destination's installments leave the source untouched.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// The short contract name and the single-letter member names below are what serialized data is
    /// matched against, so renaming any of them or reusing a letter breaks exchange with data
    /// written under the current names.
    /// </summary>
    [Table]
    [DataContract(Name = "DC152", Namespace = "")]
    public class AutorizacaoDePagamentoDeServicosBO : BusinessObjectBase
    {
        #region MVVM Properties

        /// <summary>
        /// Stored with Kind Utc by the Data setter; the relabeling does not shift the clock time.
        /// </summary>
        private DateTime data;
        private Int32 id;
        /// <summary>
        /// Kept by reference: whatever array is assigned is the one held, and Copia passes that
        /// same array on to the destination.
        /// </summary>
        private Byte[] timeStamp;
        private Int32 idEmpresa;
        private Int32 idFornecedor;
        private String tipoDeServico;
        private Decimal valorAutorizado;
        private Int32? idUnidadeDeNegocio;
        private String numeroDocumento;
        private Int32 numeroDeParcelas;
        private String observacoes;
        private String formaDeCobranca;
        /// <summary>
        /// Copia calls ToList on this list and enumerates the installment list below, so both must
        /// be non-null before a copy or Copia throws.
        /// </summary>
        private List<Int32> idsOrigens;
        private List<Parcela> parcelas;
        /// <summary>
        /// These three display names are not serialized, so an instance read from serialized data
        /// has them null until they are set again.
        /// </summary>
        private string nomeDaUnidadeDeNegocio;
        private string nomeDaEmpresa;
        private string nomeDoFornecedor;

        [DataMember(Name="A")]
        public Int32 Id
        {
            get
            {
                return this.id;
            }
            set
            {
                // Assigning the value already held returns here without a notification; every
                // setter in this file follows the same pattern except TimeStamp.
                if (this.id == value)
                {
                    return;
                }
                this.id = value;
                OnPropertyChanged("Id");
            }
        }

        [DataMember(Name="B")]
        public Byte[] TimeStamp
        {
            get
            {
                return this.timeStamp;
            }
            set
            {
                // No equality check: any assignment, even of the same array, raises a
                // notification.
                this.timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [DataMember(Name = "C")]
        public DateTime Data
        {
            get
            {
                return this.data;
            }
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs from the stored one
                // only in Kind counts as equal and is ignored.
                if (DateTime.Equals(this.data, value))
                {
                    return;
                }
                // SpecifyKind relabels without converting: 10:00 Local is stored as 10:00 Utc, not
                // moved by the UTC offset.
                this.data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("Data");
            }
        }

        [DataMember(Name="D")]
        public Int32 IdEmpresa
        {
            get
            {
                return this.idEmpresa;
            }
            set
            {
                if (this.idEmpresa == value)
                {
                    return;
                }
                this.idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        [DataMember(Name="E")]
        public Int32 IdFornecedor
        {
            get
            {
                return this.idFornecedor;
            }
            set
            {
                if (this.idFornecedor == value)
                {
                    return;
                }
                this.idFornecedor = value;
                OnPropertyChanged("IdFornecedor");
            }
        }

        [DataMember(Name="F")]
        public String TipoDeServico
        {
            get
            {
                return this.tipoDeServico;
            }
            set
            {
                // Ordinal comparison: "abc" and "ABC" differ and notify, while null assigned over
                // null returns early.
                if (String.Equals(this.tipoDeServico, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.tipoDeServico = value;
                OnPropertyChanged("TipoDeServico");
            }
        }

        [DataMember(Name="G")]
        public Decimal ValorAutorizado
        {
            get
            {
                return this.valorAutorizado;
            }
            set
            {
                if (Decimal.Equals(this.valorAutorizado, value))
                {
                    return;
                }
                this.valorAutorizado = value;
                OnPropertyChanged("ValorAutorizado");
            }
        }

        [DataMember(Name="H")]
        public Int32? IdUnidadeDeNegocio
        {
            get
            {
                return this.idUnidadeDeNegocio;
            }
            set
            {
                // Nullable.Equals treats null and null as equal, so only a change between null and
                // a number, or between two numbers, notifies.
                if (Nullable.Equals(this.idUnidadeDeNegocio, value))
                {
                    return;
                }
                this.idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        [DataMember(Name="I")]
        public String NumeroDocumento
        {
            get
            {
                return this.numeroDocumento;
            }
            set
            {
                if (String.Equals(this.numeroDocumento, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        [DataMember(Name="J")]
        public Int32 NumeroDeParcelas
        {
            get
            {
                return this.numeroDeParcelas;
            }
            set
            {
                if (this.numeroDeParcelas == value)
                {
                    return;
                }
                this.numeroDeParcelas = value;
                OnPropertyChanged("NumeroDeParcelas");
            }
        }

        [DataMember(Name="K")]
        public String Observacoes
        {
            get
            {
                return this.observacoes;
            }
            set
            {
                if (String.Equals(this.observacoes, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

        [DataMember(Name="L")]
        public String FormaDeCobranca
        {
            get
            {
                return this.formaDeCobranca;
            }
            set
            {
                if (String.Equals(this.formaDeCobranca, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.formaDeCobranca = value;
                OnPropertyChanged("FormaDeCobranca");
            }
        }

        [DataMember(Name="M")]
        public List<Int32> IdsOrigens
        {
            get
            {
                return this.idsOrigens;
            }
            set
            {
                // Compares list references, not contents: adding ids to the current list raises
                // nothing, while assigning a new list with the same ids still notifies.
                if (this.idsOrigens == value)
                {
                    return;
                }
                this.idsOrigens = value;
                OnPropertyChanged("IdsOrigens");
            }
        }

        [DataMember(Name="N")]
        public List<Parcela> Parcelas
        {
            get
            {
                return this.parcelas;
            }
            set
            {
                // Same reference rule as IdsOrigens: adding, removing or editing installments
                // inside the current list raises no notification for Parcelas.
                if (this.parcelas == value)
                {
                    return;
                }
                this.parcelas = value;
                OnPropertyChanged("Parcelas");
            }
        }

        [IgnoreDataMember]
        public String NomeDaUnidadeDeNegocio
        {
            get
            {
                return this.nomeDaUnidadeDeNegocio;
            }
            set
            {
                if (String.Equals(this.nomeDaUnidadeDeNegocio, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.nomeDaUnidadeDeNegocio = value;
                OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }

        [IgnoreDataMember]
        public String NomeDaEmpresa
        {
            get
            {
                return this.nomeDaEmpresa;
            }
            set
            {
                if (String.Equals(this.nomeDaEmpresa, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        [IgnoreDataMember]
        public String NomeDoFornecedor
        {
            get
            {
                return this.nomeDoFornecedor;
            }
            set
            {
                if (String.Equals(this.nomeDoFornecedor, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.nomeDoFornecedor = value;
                OnPropertyChanged("NomeDoFornecedor");
            }
        }

        #endregion //MVVM Properties

        public static void Copia(AutorizacaoDePagamentoDeServicosBO origem, AutorizacaoDePagamentoDeServicosBO destino)
        {
            // Reads the backing field, which the Data setter has already marked Utc, so the
            // destination receives the same ticks and kind.
            destino.Data = origem.data;
            destino.FormaDeCobranca = origem.FormaDeCobranca;
            // The destination takes the source's Id and TimeStamp as well; the TimeStamp array
            // instance ends up shared by both objects.
            destino.Id = origem.Id;
            destino.IdEmpresa = origem.IdEmpresa;
            destino.IdFornecedor = origem.IdFornecedor;
            // ToList builds a separate list, so later adding or removing ids on either object does
            // not affect the other.
            destino.IdsOrigens = origem.IdsOrigens.ToList();
            destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
            destino.NomeDaEmpresa = origem.NomeDaEmpresa;
            destino.NomeDaUnidadeDeNegocio = origem.NomeDaUnidadeDeNegocio;
            destino.NomeDoFornecedor = origem.NomeDoFornecedor;
            destino.NumeroDeParcelas = origem.NumeroDeParcelas;
            destino.Observacoes = origem.Observacoes;
            destino.TimeStamp = origem.TimeStamp;
            destino.TipoDeServico = origem.TipoDeServico;
            destino.ValorAutorizado = origem.ValorAutorizado;

            // The destination gets a fresh list before cloning, so its Parcelas notification fires
            // with the still-empty list and the Add calls that follow raise no further property
            // notification; a null source list makes the loop throw after this replacement.
            destino.Parcelas = new List<Parcela>();
            foreach (Parcela p in origem.Parcelas)
            {
                // Each installment is cloned, so the destination and the source never hold the
                // same Parcela object.
                destino.Parcelas.Add(p.Clona());
            }
        }

        /// <summary>
        /// An installment's number, due date and value, serialized under its own contract, so its
        /// letter member names can repeat the outer class's letters without clashing.
        /// </summary>
        [DataContract(Name = "DC153", Namespace = "")]
        public class Parcela : BusinessObjectBase
        {
            #region MVVM

            private DateTime dataVencimento;
            private Int32 numeroParcela;
            private Decimal valor;

            [DataMember(Name="A")]
            public Int32 NumeroParcela
            {
                get { return numeroParcela; }
                set
                {
                    if (numeroParcela == value)
                    {
                        return;
                    }
                    numeroParcela = value;
                    OnPropertyChanged("NumeroParcela");
                }
            }

            [DataMember(Name="B")]
            public DateTime DataVencimento
            {
                get { return dataVencimento; }
                set
                {
                    if (DateTime.Equals(dataVencimento, value))
                    {
                        return;
                    }
                    // Same rule as the outer Data setter: the comparison ignores Kind and the
                    // stored value is relabeled Utc with no time conversion.
                    dataVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataVencimento");
                }
            }

            [DataMember(Name="C")]
            public Decimal Valor
            {
                get { return valor; }
                set
                {
                    if (Decimal.Equals(valor, value))
                    {
                        return;
                    }
                    valor = value;
                    OnPropertyChanged("Valor");
                }
            }

            #endregion //MVVM;

            /// <summary>
            /// Copies through the setters, so the destination raises notifications only for the
            /// values that actually change.
            /// </summary>
            public static void Copia(Parcela origem, Parcela destino)
            {
                destino.DataVencimento = origem.DataVencimento;
                destino.NumeroParcela = origem.NumeroParcela;
                destino.Valor = origem.Valor;
            }

            /// <summary>
            /// Returns a new Parcela with equal values; the outer Copia calls this once per
            /// installment.
            /// </summary>
            public Parcela Clona()
            {
                Parcela clone = new Parcela();
                Copia(this, clone);
                return clone;
            }
        }
    }
}
