/*
 * Service receipt model that snapshots the issuing company and the client's identity and address,
 * and carries a bindable list of service items whose values add up to a gross total. The totals
 * recalculate themselves through events. Assigning Itens subscribes to the list's ListChanged and
 * recomputes ValorTotal. Any add, remove or item edit recomputes it again. The constructor's
 * PropertyChanged handler then derives ValorTotalLiquido whenever ValorTotal or ValorDoDesconto is
 * reported changed. Valida methods on the receipt and on each item collect every missing-field
 * message and throw them together. VinculaFaturaveis stamps each linked Faturavel with its item's
 * id.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using RENRAVO.Infra.TypeExtension;

namespace Domain.bo
{
    /// <summary>
    /// Business object for one receipt; most setters return early when the value is unchanged, so
    /// change notifications fire only on real changes.
    /// </summary>
    public class ReciboDeServicos : BusinessObjectBase
    {
        private System.DateTime dataDeEmissao;
        private System.DateTime dataDeVencimento;
        private int id;
        private byte[] timeStamp;
        private int idEmpresa;
        private string nomeDaEmpresa;
        private int idCliente;
        private string nomeDoCliente;
        private string cpfDoCliente;
        private string cnpjDoCliente;
        private string inscricaoEstadualDoCliente;
        private string enderecoDoClienteLogradouro;
        private string enderecoDoClienteNumero;
        private string enderecoDoClienteComplemento;
        private string enderecoDoClienteCep;
        private string enderecoDoClienteBairro;
        private string enderecoDoClienteNomeDoMunicipio;
        private string enderecoDoClienteSiglaDoEstado;
        /// <summary>
        /// Gross sum of item values; written only by calculaValorTotal through the private setter.
        /// </summary>
        private decimal valorTotal;
        private decimal valorDoDesconto;
        /// <summary>
        /// Gross total minus discount; written only by calculaValorTotalLiquido.
        /// </summary>
        private decimal valorTotalLiquido;
        private int? idFatura;
        private DateTime? dataDaFatura;
        private string observacoes;

        public int Id
        {
            get { return id;}
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// There is no equality check here, so every assignment raises a notification, even one
        /// that reassigns the same array.
        /// </summary>
        public byte[] TimeStamp
        {
            get { return timeStamp;}
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        public System.DateTime DataDeEmissao
        {
            get { return dataDeEmissao;}
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so a value with the same
                // clock time but a different Kind exits here without being stored.
                if (DateTime.Equals(dataDeEmissao, value)) return;
                // SpecifyKind relabels the value as Utc without shifting it: 10:00 Local is stored
                // as 10:00 Utc.
                dataDeEmissao = DateTime.SpecifyKind(value,DateTimeKind.Utc);
                OnPropertyChanged("DataDeEmissao");
            }
        }
        public System.DateTime DataDeVencimento
        {
            get { return dataDeVencimento;}
            set
            {
                if (DateTime.Equals(dataDeVencimento, value)) return;
                // Same relabel-as-Utc rule as DataDeEmissao; the clock time is kept, not
                // converted.
                dataDeVencimento = DateTime.SpecifyKind(value,DateTimeKind.Utc);
                OnPropertyChanged("DataDeVencimento");
            }
        }
        public int IdEmpresa
        {
            get { return idEmpresa;}
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }
        public string NomeDaEmpresa
        {
            get { return nomeDaEmpresa;}
            set
            {
                if (string.Equals(nomeDaEmpresa, value, StringComparison.Ordinal)) return;
                nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }
        public int IdCliente
        {
            get { return idCliente;}
            set
            {
                if (idCliente == value) return;
                idCliente = value;
                OnPropertyChanged("IdCliente");
            }
        }
        public string NomeDoCliente
        {
            get { return nomeDoCliente;}
            set
            {
                if (string.Equals(nomeDoCliente, value, StringComparison.Ordinal)) return;
                nomeDoCliente = value;
                OnPropertyChanged("NomeDoCliente");
            }
        }
        public string CpfDoCliente
        {
            get { return cpfDoCliente;}
            set
            {
                if (string.Equals(cpfDoCliente, value, StringComparison.Ordinal)) return;
                cpfDoCliente = value;
                OnPropertyChanged("CpfDoCliente");
            }
        }
        public string CnpjDoCliente
        {
            get { return cnpjDoCliente;}
            set
            {
                if (string.Equals(cnpjDoCliente, value, StringComparison.Ordinal)) return;
                cnpjDoCliente = value;
                OnPropertyChanged("CnpjDoCliente");
            }
        }
        public string InscricaoEstadualDoCliente
        {
            get { return inscricaoEstadualDoCliente;}
            set
            {
                if (string.Equals(inscricaoEstadualDoCliente, value, StringComparison.Ordinal)) return;
                inscricaoEstadualDoCliente = value;
                OnPropertyChanged("InscricaoEstadualDoCliente");
            }
        }
        public string EnderecoDoClienteLogradouro
        {
            get { return enderecoDoClienteLogradouro;}
            set
            {
                if (string.Equals(enderecoDoClienteLogradouro, value, StringComparison.Ordinal)) return;
                enderecoDoClienteLogradouro = value;
                OnPropertyChanged("EnderecoDoClienteLogradouro");
            }
        }
        public string EnderecoDoClienteNumero
        {
            get { return enderecoDoClienteNumero;}
            set
            {
                if (string.Equals(enderecoDoClienteNumero, value, StringComparison.Ordinal)) return;
                enderecoDoClienteNumero = value;
                OnPropertyChanged("EnderecoDoClienteNumero");
            }
        }
        public string EnderecoDoClienteComplemento
        {
            get { return enderecoDoClienteComplemento;}
            set
            {
                if (string.Equals(enderecoDoClienteComplemento, value, StringComparison.Ordinal)) return;
                enderecoDoClienteComplemento = value;
                OnPropertyChanged("EnderecoDoClienteComplemento");
            }
        }
        public string EnderecoDoClienteCep
        {
            get { return enderecoDoClienteCep;}
            set
            {
                if (string.Equals(enderecoDoClienteCep, value, StringComparison.Ordinal)) return;
                enderecoDoClienteCep = value;
                // The formatted property is derived from this field, so its notification is raised
                // too, letting views bound to it refresh along with the raw value.
                OnPropertyChanged("EnderecoDoClienteCepFormatado");
                OnPropertyChanged("EnderecoDoClienteCep");
            }
        }

        public string EnderecoDoClienteCepFormatado
        {
            get
            {
                // Null or empty input yields an empty string rather than passing an empty value to
                // the mask.
                if (string.IsNullOrEmpty(EnderecoDoClienteCep))
                    return string.Empty;
                // Delegates to the Formatted extension with the mask "#####-###"; the result
                // depends entirely on that helper.
                return EnderecoDoClienteCep.Formatted("#####-###");
            }
        }

        public string EnderecoDoClienteBairro
        {
            get { return enderecoDoClienteBairro;}
            set
            {
                if (string.Equals(enderecoDoClienteBairro, value, StringComparison.Ordinal)) return;
                enderecoDoClienteBairro = value;
                OnPropertyChanged("EnderecoDoClienteBairro");
            }
        }
        public string EnderecoDoClienteNomeDoMunicipio
        {
            get { return enderecoDoClienteNomeDoMunicipio;}
            set
            {
                if (string.Equals(enderecoDoClienteNomeDoMunicipio, value, StringComparison.Ordinal)) return;
                enderecoDoClienteNomeDoMunicipio = value;
                OnPropertyChanged("EnderecoDoClienteNomeDoMunicipio");
            }
        }
        public string EnderecoDoClienteSiglaDoEstado
        {
            get { return enderecoDoClienteSiglaDoEstado;}
            set
            {
                if (string.Equals(enderecoDoClienteSiglaDoEstado, value, StringComparison.Ordinal)) return;
                enderecoDoClienteSiglaDoEstado = value;
                OnPropertyChanged("EnderecoDoClienteSiglaDoEstado");
            }
        }

        /// <summary>
        /// Backing list of receipt lines; it can be null, and in that case the total is zero.
        /// </summary>
        private System.ComponentModel.BindingList<Item> itens;
        public decimal ValorTotal
        {
            get { return valorTotal;}
            // Private so the total cannot drift from the item sum; external code changes it only
            // by changing Itens or its contents.
            private set
            {
                if (decimal.Equals(valorTotal, value)) return;
                valorTotal = value;
                OnPropertyChanged("ValorTotal");
            }
        }
        public decimal ValorDoDesconto
        {
            get { return valorDoDesconto;}
            set
            {
                if (decimal.Equals(valorDoDesconto, value)) return;
                valorDoDesconto = value;
                OnPropertyChanged("ValorDoDesconto");
            }
        }
        public decimal ValorTotalLiquido
        {
            get { return valorTotalLiquido;}
            // Private, like ValorTotal, so the net value always comes from the subtraction in
            // calculaValorTotalLiquido.
            private set
            {
                if (decimal.Equals(valorTotalLiquido, value)) return;
                valorTotalLiquido = value;
                OnPropertyChanged("ValorTotalLiquido");
            }
        }
        public int? IdFatura
        {
            get { return idFatura;}
            set
            {
                if (Nullable.Equals(idFatura, value)) return;
                idFatura = value;
                OnPropertyChanged("IdFatura");
            }
        }
        public DateTime? DataDaFatura
        {
            get { return dataDaFatura;}
            set
            {
                if (Nullable.Equals(dataDaFatura, value)) return;
                dataDaFatura = value;
                OnPropertyChanged("DataDaFatura");
            }
        }

        public string Observacoes
        {
            get { return observacoes;}
            set
            {
                if (string.Equals(observacoes, value, StringComparison.Ordinal)) return;
                observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

        public BindingList<Item> Itens
        {
            get { return itens;}
            set
            {
                // Assigning the same list exits early, so the ListChanged handler is never
                // attached twice to the list already held.
                if (itens == value) return;
                itens = value;
                OnPropertyChanged("Itens");
                // The handler is attached before the total is computed, so edits to the new list
                // from now on keep the total current.
                if (itens != null)
                    itens.ListChanged += itens_ListChanged;
                // Recomputing here covers a list that already holds items, and also a null
                // assignment, which sets the total to 0.
                calculaValorTotal();
            }
        }

        public ReciboDeServicos()
        {
            // This self-subscription is what keeps ValorTotalLiquido in step with ValorTotal and
            // ValorDoDesconto.
            PropertyChanged += reciboDeServicos_PropertyChanged;
        }

        /// <summary>
        /// Throws one Exception whose message lists every failed check, one per line. With both ids
        /// at 0 the message has two lines. It returns normally when nothing fails.
        /// </summary>
        public void Valida()
        {
            var msg = new StringBuilder();

            // An id of 0 is the unset default for int and is treated as not informed.
            if (IdEmpresa == 0)
                msg.AppendLine("Empresa não informada!");
            if (IdCliente == 0)
                msg.AppendLine("Cliente não informado!");

            if (msg.Length > 0)
            {
                throw new Exception(msg.ToString());
            }
        }

        /// <summary>
        /// Itens must be non-null here, because foreach over a null list throws
        /// NullReferenceException.
        /// </summary>
        public void VinculaFaturaveis()
        {
            foreach(var i in Itens)
            {
                if (i.Faturavel != null)
                {
                    // Copies the item's Id as it is at call time; an item whose Id is still 0
                    // links its Faturavel to 0.
                    i.Faturavel.IdItemDeRecibo = i.Id;
                    // Marks the linked Faturavel as billed; items without a Faturavel are skipped.
                    i.Faturavel.Situacao = "Faturado";
                }
            }
        }

        private void calculaValorTotal()
        {
            // Sums Valor over all items; an empty list sums to 0. For example, items of 100 and
            // 50.5 give 150.5.
            ValorTotal = itens == null ? 0 : itens.Select(i => i.Valor).Sum();
        }
        private void calculaValorTotalLiquido()
        {
            // Reads the fields directly. With a total of 150.5 and a discount of 20 the net is
            // 130.5. There is no floor, so a discount of 15 on a total of 10 gives -5.
            ValorTotalLiquido = valorTotal - valorDoDesconto;
        } 

        #region Events methods


        /// <summary>
        /// BindingList raises ListChanged for adds, removes and resets, and also as ItemChanged
        /// when an item's PropertyChanged fires, because Item implements INotifyPropertyChanged. So
        /// editing an item's Valor updates the total too.
        /// </summary>
        void itens_ListChanged(object sender, ListChangedEventArgs e)
        {
            calculaValorTotal();
        }

        /// <summary>
        /// Matches the event's property name against names taken from property expressions, so both
        /// the total and the discount route to the same net recomputation.
        /// </summary>
        void reciboDeServicos_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == this.getPropertyName(() => ValorTotal))
            {
                calculaValorTotalLiquido();
            }
            if (e.PropertyName == this.getPropertyName(() => ValorDoDesconto))
            {
                calculaValorTotalLiquido();
            }
        }


        #endregion

        #region Item

        /// <summary>
        /// One receipt line; it raises its own PropertyChanged so the owning BindingList can report
        /// edits to the receipt.
        /// </summary>
        public class Item : INotifyPropertyChanged
        {
            private int id;
            private byte[] timeStamp;
            private int idRecibo;
            private int idContaCredito;
            private int idUnidadeDeNegocio;
            private string nomeDaContaDeCredito;
            private string nomeDaUnidadeDeNegocio;
            private string descricao;
            private decimal valor;
            private int? idContrato;
            /// <summary>
            /// Optional billable source linked to this line; VinculaFaturaveis updates it.
            /// </summary>
            private Faturavel faturavel;

            public int Id
            {
                get { return id;}
                set
                {
                    if (id == value) return;
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
            public byte[] TimeStamp
            {
                get { return timeStamp;}
                set
                {
                    timeStamp = value;
                    OnPropertyChanged("TimeStamp");
                }
            }
            public int IdRecibo
            {
                get { return idRecibo;}
                set
                {
                    if (idRecibo == value) return;
                    idRecibo = value;
                    OnPropertyChanged("IdRecibo");
                }
            }
            public int IdContaCredito
            {
                get { return idContaCredito;}
                set
                {
                    if (idContaCredito == value) return;
                    idContaCredito = value;
                    OnPropertyChanged("IdContaCredito");
                }
            }
            public int IdUnidadeDeNegocio
            {
                get { return idUnidadeDeNegocio;}
                set
                {
                    if (idUnidadeDeNegocio == value) return;
                    idUnidadeDeNegocio = value;
                    OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }
            public string NomeDaContaDeCredito
            {
                get { return nomeDaContaDeCredito;}
                set
                {
                    if (string.Equals(nomeDaContaDeCredito, value, StringComparison.Ordinal)) return;
                    nomeDaContaDeCredito = value;
                    OnPropertyChanged("NomeDaContaDeCredito");
                }
            }
            public string NomeDaUnidadeDeNegocio
            {
                get { return nomeDaUnidadeDeNegocio;}
                set
                {
                    if (string.Equals(nomeDaUnidadeDeNegocio, value, StringComparison.Ordinal)) return;
                    nomeDaUnidadeDeNegocio = value;
                    OnPropertyChanged("NomeDaUnidadeDeNegocio");
                }
            }
            public string Descricao
            {
                get { return descricao;}
                set
                {
                    if (string.Equals(descricao, value, StringComparison.Ordinal)) return;
                    descricao = value;
                    OnPropertyChanged("Descricao");
                }
            }
            public decimal Valor
            {
                get { return valor;}
                set
                {
                    if (decimal.Equals(valor, value)) return;
                    valor = value;
                    OnPropertyChanged("Valor");
                }
            }
            public int? IdContrato
            {
                get { return idContrato;}
                set
                {
                    if (Nullable.Equals(idContrato, value)) return;
                    idContrato = value;
                    OnPropertyChanged("IdContrato");
                }
            }
            
            /// <summary>
            /// Excluded from data-contract serialization, so a serialized item carries no
            /// Faturavel.
            /// </summary>
            [IgnoreDataMember]
            public Faturavel Faturavel
            {
                get { return faturavel;}
                set
                {
                    if (faturavel == value) return;
                    faturavel = value;
                    OnPropertyChanged("Faturavel");
                }
            }

            /// <summary>
            /// New item filled by CopyTo, so it has the same gaps: IdContrato and Faturavel stay
            /// null on the clone.
            /// </summary>
            public Item Clone()
            {
                var clone = new Item();
                CopyTo(clone);
                return clone;
            }

            /// <summary>
            /// Copies nine properties through their setters, so the target raises notifications for
            /// each value that differs. IdContrato and Faturavel are not assigned. TimeStamp gets
            /// the same array reference, not a copy.
            /// </summary>
            public void CopyTo(Item target)
            {
                target.Id = Id;
                target.Descricao = Descricao;
                target.IdContaCredito = IdContaCredito;
                target.IdRecibo = IdRecibo;
                target.IdUnidadeDeNegocio = IdUnidadeDeNegocio;
                target.NomeDaContaDeCredito = NomeDaContaDeCredito;
                target.NomeDaUnidadeDeNegocio = NomeDaUnidadeDeNegocio;
                target.TimeStamp = TimeStamp;
                target.Valor = Valor;
            }

            /// <summary>
            /// Same pattern as the receipt's Valida: all failures are gathered, then thrown as one
            /// Exception.
            /// </summary>
            public void Valida()
            {
                var msg = new StringBuilder();

                // Null, empty and whitespace-only descriptions all count as missing, because Trim
                // runs before the length check.
                if (Descricao == null || Descricao.Trim().Length == 0)
                    msg.AppendLine("Descrição não informada!");
                if (IdContaCredito == 0)
                    msg.AppendLine("Conta a creditar não informada!");
                if (IdUnidadeDeNegocio == 0)
                    msg.AppendLine("Unidade de negócio não informada!");
                // Zero and negative values are rejected; 0.01 passes.
                if (Valor <= 0)
                    msg.AppendLine("Valor incorreto!");

                if (msg.Length > 0)
                    throw new Exception(msg.ToString());
            }

            #region INotifyPropertyChanged Members

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Virtual, so subclasses can extend or replace how notifications are raised.
            /// </summary>
            public virtual void OnPropertyChanged(string propertyName)
            {
                // Copying the delegate to a local keeps the null check and the call on the same
                // instance, even if a handler is removed between them.
                PropertyChangedEventHandler temp = PropertyChanged;
                if (temp != null)
                {
                    temp(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            #endregion
        }

        #endregion
    }


}
