/*
 * Holds one outgoing invoice row as a bindable data object. Each property setter stores a new
 * value only when it differs from the current one and then raises PropertyChanged, so bound views
 * refresh only on real changes. The class is also a data contract whose members are serialized
 * under short single-letter names, so the wire format depends on those Name values rather than on
 * the C# property names. The one derived value is CnpjCpfDoClienteFormatado, which is recomputed
 * inside the CnpjCpfDoCliente setter through FormatadorDeCnpjCpf.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using Domain.service;

namespace Domain.proxy
{
    /// <summary>
    /// Changing a contract or member Name changes the serialized shape and breaks exchange with any
    /// peer still using the old names; renaming the C# class or properties does not.
    /// </summary>
    [DataContract(Name = "DC081")]
    public class NotaFiscalDeSaidaProxy : INotifyPropertyChanged
    {
        private string cnpjCpfDoCliente;
        private int id;
        private int idEmpresa;
        private string nomeDaEmpresa;
        private string numeroNotaFiscal;
        private string serieNotaFiscal;
        private string inscricaoEstadual;
        private System.DateTime dataDeEmissao;
        private System.DateTime dataDeSaida;
        private string naturezaDaOperacao;
        private string nomeDoCliente;
        private string cnpjCpfDoClienteFormatado;
        private decimal valorTotalDosProdutos;
        private decimal valorAcrescimosEDescontos;
        private decimal valorLiquido;
        private decimal valorLiquidoConfirmado;
        private decimal valorTotalDasDuplicatas;
        private decimal valorRecebido;
        private int? idFatura;
        private System.DateTime? dataDaConfirmacaoDeEntrega;
        private string nomeDoTipo;
        private bool isTotal;

        [DataMember(Name = "A")]
        public int Id
        {
            get { return id; }
            set
            {
                // Each setter returns early on an equal value, so assigning the same Id twice
                // raises PropertyChanged only once.
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        [DataMember(Name = "B")]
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

        [DataMember(Name = "C")]
        public string NomeDaEmpresa
        {
            get { return nomeDaEmpresa; }
            set
            {
                // The static string.Equals is null-safe and ordinal: null to null is no change,
                // while "abc" to "ABC" counts as a change and raises the event.
                if (string.Equals(nomeDaEmpresa, value)) return;
                nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        [DataMember(Name = "D")]
        public string NumeroNotaFiscal
        {
            get { return numeroNotaFiscal; }
            set
            {
                if (string.Equals(numeroNotaFiscal, value)) return;
                numeroNotaFiscal = value;
                OnPropertyChanged("NumeroNotaFiscal");
            }
        }

        [DataMember(Name = "E")]
        public string SerieNotaFiscal
        {
            get { return serieNotaFiscal; }
            set
            {
                if (string.Equals(serieNotaFiscal, value)) return;
                serieNotaFiscal = value;
                OnPropertyChanged("SerieNotaFiscal");
            }
        }

        [DataMember(Name = "F")]
        public string InscricaoEstadual
        {
            get { return inscricaoEstadual; }
            set
            {
                if (string.Equals(inscricaoEstadual, value)) return;
                inscricaoEstadual = value;
                OnPropertyChanged("InscricaoEstadual");
            }
        }

        [DataMember(Name = "G")]
        public System.DateTime DataDeEmissao
        {
            get { return dataDeEmissao; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so the same instant
                // assigned with a different Kind is treated as unchanged and the new Kind is not
                // stored.
                if (System.DateTime.Equals(dataDeEmissao, value)) return;
                dataDeEmissao = value;
                OnPropertyChanged("DataDeEmissao");
            }
        }

        [DataMember(Name = "H")]
        public System.DateTime DataDeSaida
        {
            get { return dataDeSaida; }
            set
            {
                if (System.DateTime.Equals(dataDeSaida, value)) return;
                dataDeSaida = value;
                OnPropertyChanged("DataDeSaida");
            }
        }

        [DataMember(Name = "I")]
        public string NaturezaDaOperacao
        {
            get { return naturezaDaOperacao; }
            set
            {
                if (string.Equals(naturezaDaOperacao, value)) return;
                naturezaDaOperacao = value;
                OnPropertyChanged("NaturezaDaOperacao");
            }
        }

        [DataMember(Name = "J")]
        public string NomeDoCliente
        {
            get { return nomeDoCliente; }
            set
            {
                if (string.Equals(nomeDoCliente, value)) return;
                nomeDoCliente = value;
                OnPropertyChanged("NomeDoCliente");
            }
        }

        [DataMember(Name = "K")]
        public string CnpjCpfDoCliente
        {
            get { return cnpjCpfDoCliente; }
            set
            {
                if (string.Equals(cnpjCpfDoCliente, value)) return;
                cnpjCpfDoCliente = value;
                // The raw value's event is raised before the formatted value is recomputed, so a
                // handler for CnpjCpfDoCliente still reads the previous CnpjCpfDoClienteFormatado.
                OnPropertyChanged("CnpjCpfDoCliente");
                // A new formatter is created on every change. Its result goes through the private
                // setter, which raises a second PropertyChanged only when the formatted text
                // actually differs from the cached one.
                CnpjCpfDoClienteFormatado = new FormatadorDeCnpjCpf().Formata(CnpjCpfDoCliente);
            }
        }

        [DataMember(Name = "L")]
        public string CnpjCpfDoClienteFormatado
        {
            get { return cnpjCpfDoClienteFormatado; }
            // Being private, it changes from outside only through the CnpjCpfDoCliente setter. The
            // data contract serializer can still assign it from member L, so after deserialization
            // it can hold the payload's value instead of the one computed when K was read.
            private set
            {
                if (string.Equals(cnpjCpfDoClienteFormatado, value)) return;
                cnpjCpfDoClienteFormatado = value;
                OnPropertyChanged("CnpjCpfDoClienteFormatado");
            }
        }

        [DataMember(Name = "M")]
        public decimal ValorTotalDosProdutos
        {
            get { return valorTotalDosProdutos; }
            set
            {
                // Decimal equality compares numeric value, not scale, so changing 10.0m to 10.00m
                // keeps the old 10.0m and raises no event.
                if (decimal.Equals(valorTotalDosProdutos, value)) return;
                valorTotalDosProdutos = value;
                OnPropertyChanged("ValorTotalDosProdutos");
            }
        }

        [DataMember(Name = "N")]
        public decimal ValorAcrescimosEDescontos
        {
            get { return valorAcrescimosEDescontos; }
            set
            {
                if (decimal.Equals(valorAcrescimosEDescontos, value)) return;
                valorAcrescimosEDescontos = value;
                OnPropertyChanged("ValorAcrescimosEDescontos");
            }
        }

        [DataMember(Name = "O")]
        public decimal ValorLiquido
        {
            get { return valorLiquido; }
            set
            {
                if (decimal.Equals(valorLiquido, value)) return;
                valorLiquido = value;
                OnPropertyChanged("ValorLiquido");
            }
        }

        [DataMember(Name = "P")]
        public decimal ValorLiquidoConfirmado
        {
            get { return valorLiquidoConfirmado; }
            set
            {
                if (decimal.Equals(valorLiquidoConfirmado, value)) return;
                valorLiquidoConfirmado = value;
                OnPropertyChanged("ValorLiquidoConfirmado");
            }
        }

        [DataMember(Name = "Q")]
        public decimal ValorTotalDasDuplicatas
        {
            get { return valorTotalDasDuplicatas; }
            set
            {
                if (decimal.Equals(valorTotalDasDuplicatas, value)) return;
                valorTotalDasDuplicatas = value;
                OnPropertyChanged("ValorTotalDasDuplicatas");
            }
        }

        [DataMember(Name = "R")]
        public decimal ValorRecebido
        {
            get { return valorRecebido; }
            set
            {
                if (decimal.Equals(valorRecebido, value)) return;
                valorRecebido = value;
                OnPropertyChanged("ValorRecebido");
            }
        }

        /// <summary>
        /// With EmitDefaultValue false, a null IdFatura is left out of the serialized output and
        /// stays null when read back.
        /// </summary>
        [DataMember(Name = "S", EmitDefaultValue = false)]
        public int? IdFatura
        {
            get { return idFatura; }
            set
            {
                // The static object.Equals boxes both nullables: null to null is unchanged, while
                // null to 5 or 5 to null counts as a change.
                if (Equals(idFatura, value)) return;
                idFatura = value;
                OnPropertyChanged("IdFatura");
            }
        }

        [DataMember(Name = "T", EmitDefaultValue = false)]
        public System.DateTime? DataDaConfirmacaoDeEntrega
        {
            get { return dataDaConfirmacaoDeEntrega; }
            set
            {
                // The boxed DateTime comparison still ignores Kind, as in the non-nullable date
                // setters.
                if (Equals(dataDaConfirmacaoDeEntrega, value)) return;
                dataDaConfirmacaoDeEntrega = value;
                OnPropertyChanged("DataDaConfirmacaoDeEntrega");
            }
        }

        [DataMember(Name = "U")]
        public string NomeDoTipo
        {
            get { return nomeDoTipo; }
            set
            {
                if (string.Equals(nomeDoTipo, value)) return;
                nomeDoTipo = value;
                OnPropertyChanged("NomeDoTipo");
            }
        }

        [DataMember(Name = "V")]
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
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Being virtual, subclasses can override how notifications are raised. Being public, any
        /// caller can raise an event for any name, including one that is not a property.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot leave a null invocation.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
