/*
 * A serializable service contract with items and their parcels, all raising change notifications
 * through setters that return early on equal values. The constructors fill the item and parcel
 * lists. AdicionaItens and VinculaItens set the back references from items to the contract and
 * from parcels to their item, and the query and check methods walk these lists. Removed items and
 * parcels sit in separate lists beside the live ones, which this class only holds. Valida collects
 * every failed rule into one message before throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Domain.bo
{
    /// <summary>
    /// A service contract with its items, each item with the parcels (faturáveis) it bills.
    /// Items and parcels removed on the screen go to ItensExcluidos and ParcelasExcluidas, so
    /// saving can delete their stored rows. Ixverencao marks a contract that arrives through the
    /// integration service: its row versions are not checked and new parcels wait for
    /// authorisation.
    /// </summary>
    [DataContract]
    public class ContratoDeServicos : BusinessObjectBase
    {
        /// <summary>
        /// Only VinculaItens copies the contract's Id into each item's IdContrato; setting the Id
        /// afterwards leaves the items with the old value.
        /// </summary>
        private int _id;
        [DataMember]
        public int Id
        {
            get { return _id; }
            set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
        }

        /// <summary>
        /// This setter does not compare, so every assignment notifies.
        /// </summary>
        private byte[] _timeStamp;
        [DataMember]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        private bool _ativo;
        [DataMember]
        public bool Ativo
        {
            get { return _ativo; }
            set { if (_ativo == value) return; _ativo = value; OnPropertyChanged("Ativo"); }
        }

        /// <summary>
        /// Among the contract's text fields, only NumeroContrato is required by Valida.
        /// </summary>
        private string _numeroContrato;
        [DataMember]
        public string NumeroContrato
        {
            get { return _numeroContrato; }
            set { if (_numeroContrato == value) return; _numeroContrato = value; OnPropertyChanged("NumeroContrato"); }
        }

        /// <summary>
        /// Valida does not check DataContratacao; it compares only DataInicio and DataTermino.
        /// </summary>
        private DateTime _dataContratacao;
        [DataMember]
        public DateTime DataContratacao
        {
            get { return _dataContratacao; }
            set { if (_dataContratacao == value) return; _dataContratacao = value; OnPropertyChanged("DataContratacao"); }
        }

        private DateTime _dataInicio;
        [DataMember]
        public DateTime DataInicio
        {
            get { return _dataInicio; }
            set { if (_dataInicio == value) return; _dataInicio = value; OnPropertyChanged("DataInicio"); }
        }

        private DateTime _dataTermino;
        [DataMember]
        public DateTime DataTermino
        {
            get { return _dataTermino; }
            set { if (_dataTermino == value) return; _dataTermino = value; OnPropertyChanged("DataTermino"); }
        }

        private int _idEmpresa;
        [DataMember]
        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set { if (_idEmpresa == value) return; _idEmpresa = value; OnPropertyChanged("IdEmpresa"); }
        }

        private int _idUnidadeDeNegocio;
        [DataMember]
        public int IdUnidadeDeNegocio
        {
            get { return _idUnidadeDeNegocio; }
            set { if (_idUnidadeDeNegocio == value) return; _idUnidadeDeNegocio = value; OnPropertyChanged("IdUnidadeDeNegocio"); }
        }

        /// <summary>
        /// Valida checks IdCliente against 0. NomeDoCliente beside it is display text and is not
        /// kept in step with the id here.
        /// </summary>
        private int _idCliente;
        [DataMember]
        public int IdCliente
        {
            get { return _idCliente; }
            set { if (_idCliente == value) return; _idCliente = value; OnPropertyChanged("IdCliente"); }
        }

        private string _nomeDoCliente;
        [DataMember]
        public string NomeDoCliente
        {
            get { return _nomeDoCliente; }
            set { if (_nomeDoCliente == value) return; _nomeDoCliente = value; OnPropertyChanged("NomeDoCliente"); }
        }

        /// <summary>
        /// Nullable and not checked by Valida, so a contract may have no representative.
        /// </summary>
        private int? _idRepresentante;
        [DataMember]
        public int? IdRepresentante
        {
            get { return _idRepresentante; }
            set { if (_idRepresentante == value) return; _idRepresentante = value; OnPropertyChanged("IdRepresentante"); }
        }

        private string _observacao;
        [DataMember]
        public string Observacao
        {
            get { return _observacao; }
            set { if (_observacao == value) return; _observacao = value; OnPropertyChanged("Observacao"); }
        }

        private string _nomeDoProjeto;
        [DataMember]
        public string NomeDoProjeto
        {
            get { return _nomeDoProjeto; }
            set { if (_nomeDoProjeto == value) return; _nomeDoProjeto = value; OnPropertyChanged("NomeDoProjeto"); }
        }

        private string _situacaoDoProjeto;
        [DataMember]
        public string SituacaoDoProjeto
        {
            get { return _situacaoDoProjeto; }
            set { if (_situacaoDoProjeto == value) return; _situacaoDoProjeto = value; OnPropertyChanged("SituacaoDoProjeto"); }
        }

        private string _nomeDoIndiceDeReajuste;
        [DataMember]
        public string NomeDoIndiceDeReajuste
        {
            get { return _nomeDoIndiceDeReajuste; }
            set { if (_nomeDoIndiceDeReajuste == value) return; _nomeDoIndiceDeReajuste = value; OnPropertyChanged("NomeDoIndiceDeReajuste"); }
        }

        /// <summary>
        /// Nullable and only stored; no method here reads it.
        /// </summary>
        private DateTime? _dataDoUltimoReajuste;
        [DataMember]
        public DateTime? DataDoUltimoReajuste
        {
            get { return _dataDoUltimoReajuste; }
            set { if (_dataDoUltimoReajuste == value) return; _dataDoUltimoReajuste = value; OnPropertyChanged("DataDoUltimoReajuste"); }
        }

        private string _formaDeCobranca;
        [DataMember]
        public string FormaDeCobranca
        {
            get { return _formaDeCobranca; }
            set { if (_formaDeCobranca == value) return; _formaDeCobranca = value; OnPropertyChanged("FormaDeCobranca"); }
        }

        private string _formaDeRemuneracao;
        [DataMember]
        public string FormaDeRemuneracao
        {
            get { return _formaDeRemuneracao; }
            set { if (_formaDeRemuneracao == value) return; _formaDeRemuneracao = value; OnPropertyChanged("FormaDeRemuneracao"); }
        }

        /// <summary>
        /// Valor, ValorFaturado and ValorRecebido are stored as given, and nothing here sums them
        /// from items or parcels. Of the three, only Valor may be null.
        /// </summary>
        private decimal? _valor;
        [DataMember]
        public decimal? Valor
        {
            get { return _valor; }
            set { if (_valor == value) return; _valor = value; OnPropertyChanged("Valor"); }
        }

        private decimal _valorFaturado;
        [DataMember]
        public decimal ValorFaturado
        {
            get { return _valorFaturado; }
            set { if (_valorFaturado == value) return; _valorFaturado = value; OnPropertyChanged("ValorFaturado"); }
        }

        private decimal _valorRecebido;
        [DataMember]
        public decimal ValorRecebido
        {
            get { return _valorRecebido; }
            set { if (_valorRecebido == value) return; _valorRecebido = value; OnPropertyChanged("ValorRecebido"); }
        }

        /// <summary>
        /// The flag is only stored here; no method of this class reads it.
        /// </summary>
        private bool _ixverencao;
        [DataMember]
        public bool Ixverencao
        {
            get { return _ixverencao; }
            set { if (_ixverencao == value) return; _ixverencao = value; OnPropertyChanged("Ixverencao"); }
        }

        /// <summary>
        /// The list setters have no equality check and notify on every assignment. Adding entries
        /// to a list or removing them from it raises nothing.
        /// </summary>
        private List<Item> _itens;
        [DataMember]
        public List<Item> Itens
        {
            get { return _itens; }
            set { _itens = value; OnPropertyChanged("Itens"); }
        }

        /// <summary>
        /// No method of this class moves items into this list, and Valida and
        /// ContemParcelasFaturadas ignore it.
        /// </summary>
        private List<Item> _itensExcluidos;
        [DataMember]
        public List<Item> ItensExcluidos
        {
            get { return _itensExcluidos; }
            set { _itensExcluidos = value; OnPropertyChanged("ItensExcluidos"); }
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so after deserialization the lists are
        /// only what the sender sent and may be null. This constructor covers objects created in
        /// code.
        /// </summary>
        public ContratoDeServicos()
        {
            Itens = new List<Item>();
            ItensExcluidos = new List<Item>();
        }

        /// <summary>
        /// Appends the items and ties each one to this contract.
        /// </summary>
        public void AdicionaItens(IEnumerable<Item> itens)
        {
            // Sets Contrato but not IdContrato, and adds the items as given, so passing the same
            // item twice lists it twice.
            foreach (var item in itens)
            {
                item.Contrato = this;
                Itens.Add(item);
            }
        }

        /// <summary>
        /// Ties every item, and every parcel of it, to this contract; used when the contract
        /// arrives over the wire, where these back references are not carried.
        /// </summary>
        public void VinculaItens()
        {
            // Overwrites each item's back reference and IdContrato, then each parcel's IdItem. For
            // a new contract Id is still 0, so its items get IdContrato 0, and the parcels of a
            // new item get IdItem 0. ItensExcluidos and ParcelasExcluidas are not touched.
            foreach (var item in Itens)
            {
                item.Contrato = this;
                item.IdContrato = Id;

                // Parcelas may be null after deserialization; such an item still gets its contract
                // link and is skipped only for parcels.
                if (item.Parcelas == null)
                    continue;

                foreach (var parcela in item.Parcelas)
                    parcela.IdItem = item.Id;
            }
        }

        public bool ContemParcelasFaturadas()
        {
            // True as soon as one live item has a billed parcel; removed items and removed parcels
            // are not looked at.
            return Itens.Any(i => i.ContemParcelasFaturadas());
        }

        /// <summary>
        /// Gathers every failure and throws one Exception with one line per problem.
        /// </summary>
        public void Valida()
        {
            // The rules are checked in a fixed order, so the message lines come in that order, and
            // an Exception is thrown only when at least one line was written.
            var sb = new StringBuilder();

            // A null, empty or blank-only number counts as missing.
            if (string.IsNullOrWhiteSpace(NumeroContrato))
                sb.AppendLine("Número do contrato não informado!");

            // These ids default to 0, which the checks treat as not chosen.
            if (IdEmpresa == 0)
                sb.AppendLine("Empresa não informada!");

            if (IdCliente == 0)
                sb.AppendLine("Cliente não informado!");

            // The comparison includes the time of day. Equal values pass, and so do two dates both
            // left at DateTime.MinValue.
            if (DataTermino < DataInicio)
                sb.AppendLine("Data de término anterior à data de início!");

            // One line covers every item without a service, however many there are, and it does
            // not say which items.
            if (Itens.Any(i => i.IdServico == 0))
                sb.AppendLine("Serviço não informado em item do contrato!");

            // Only the item's IdSacado is checked here; the parcels' own IdSacado is not.
            if (Itens.Any(i => i.IdSacado == 0))
                sb.AppendLine("Sacado não informado em item do contrato!");

            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }

        /// <summary>
        /// An item of the contract: the service, how it is paid for and the parcels it bills.
        /// </summary>
        [DataContract]
        public class Item : BusinessObjectBase
        {
            /// <summary>
            /// Item setters follow the contract's pattern, and a change inside an item does not
            /// notify the contract.
            /// </summary>
            private int _id;
            [DataMember]
            public int Id
            {
                get { return _id; }
                set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
            }

            private byte[] _timeStamp;
            [DataMember]
            public byte[] TimeStamp
            {
                get { return _timeStamp; }
                set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
            }

            /// <summary>
            /// VinculaItens sets this from the contract; AdicionaItens leaves it unchanged.
            /// </summary>
            private int _idContrato;
            [DataMember]
            public int IdContrato
            {
                get { return _idContrato; }
                set { if (_idContrato == value) return; _idContrato = value; OnPropertyChanged("IdContrato"); }
            }

            /// <summary>
            /// A value of 0 here makes Valida report a missing service.
            /// </summary>
            private int _idServico;
            [DataMember]
            public int IdServico
            {
                get { return _idServico; }
                set { if (_idServico == value) return; _idServico = value; OnPropertyChanged("IdServico"); }
            }

            private string _descricaoParaNF;
            [DataMember]
            public string DescricaoParaNF
            {
                get { return _descricaoParaNF; }
                set { if (_descricaoParaNF == value) return; _descricaoParaNF = value; OnPropertyChanged("DescricaoParaNF"); }
            }

            private string _formaDeRemuneracao;
            [DataMember]
            public string FormaDeRemuneracao
            {
                get { return _formaDeRemuneracao; }
                set { if (_formaDeRemuneracao == value) return; _formaDeRemuneracao = value; OnPropertyChanged("FormaDeRemuneracao"); }
            }

            private string _abreviaturaDaUnidadeDeMedida;
            [DataMember]
            public string AbreviaturaDaUnidadeDeMedida
            {
                get { return _abreviaturaDaUnidadeDeMedida; }
                set { if (_abreviaturaDaUnidadeDeMedida == value) return; _abreviaturaDaUnidadeDeMedida = value; OnPropertyChanged("AbreviaturaDaUnidadeDeMedida"); }
            }

            /// <summary>
            /// Stored as given and not compared with the sum of the parcel values.
            /// </summary>
            private decimal _valorTotal;
            [DataMember]
            public decimal ValorTotal
            {
                get { return _valorTotal; }
                set { if (_valorTotal == value) return; _valorTotal = value; OnPropertyChanged("ValorTotal"); }
            }

            /// <summary>
            /// Stored as given, with no range or unit enforced here.
            /// </summary>
            private decimal _comissao;
            [DataMember]
            public decimal Comissao
            {
                get { return _comissao; }
                set { if (_comissao == value) return; _comissao = value; OnPropertyChanged("Comissao"); }
            }

            /// <summary>
            /// No range is enforced here; any int is accepted.
            /// </summary>
            private int _diaDeVencimento;
            [DataMember]
            public int DiaDeVencimento
            {
                get { return _diaDeVencimento; }
                set { if (_diaDeVencimento == value) return; _diaDeVencimento = value; OnPropertyChanged("DiaDeVencimento"); }
            }

            /// <summary>
            /// Nullable; lifted == means that assigning null to a null value raises nothing.
            /// </summary>
            private DateTime? _vencimentoPrimeiraFatura;
            [DataMember]
            public DateTime? VencimentoPrimeiraFatura
            {
                get { return _vencimentoPrimeiraFatura; }
                set { if (_vencimentoPrimeiraFatura == value) return; _vencimentoPrimeiraFatura = value; OnPropertyChanged("VencimentoPrimeiraFatura"); }
            }

            private int _idSacado;
            [DataMember]
            public int IdSacado
            {
                get { return _idSacado; }
                set { if (_idSacado == value) return; _idSacado = value; OnPropertyChanged("IdSacado"); }
            }

            private string _nomeDoSacado;
            [DataMember]
            public string NomeDoSacado
            {
                get { return _nomeDoSacado; }
                set { if (_nomeDoSacado == value) return; _nomeDoSacado = value; OnPropertyChanged("NomeDoSacado"); }
            }

            /// <summary>
            /// Not checked by Valida, so an item with IdContaDeReceita 0 passes it.
            /// </summary>
            private int _idContaDeReceita;
            [DataMember]
            public int IdContaDeReceita
            {
                get { return _idContaDeReceita; }
                set { if (_idContaDeReceita == value) return; _idContaDeReceita = value; OnPropertyChanged("IdContaDeReceita"); }
            }

            /// <summary>
            /// Parcelas and ParcelasExcluidas have plain setters like the contract's lists and
            /// notify on every assignment.
            /// </summary>
            private List<Parcela> _parcelas;
            [DataMember]
            public List<Parcela> Parcelas
            {
                get { return _parcelas; }
                set { _parcelas = value; OnPropertyChanged("Parcelas"); }
            }

            /// <summary>
            /// Not read by ContemParcelasFaturadas, so a removed billed parcel does not count.
            /// </summary>
            private List<Parcela> _parcelasExcluidas;
            [DataMember]
            public List<Parcela> ParcelasExcluidas
            {
                get { return _parcelasExcluidas; }
                set { _parcelasExcluidas = value; OnPropertyChanged("ParcelasExcluidas"); }
            }

            /// <summary>
            /// The contract the item belongs to; not sent over the wire (VinculaItens restores it).
            /// </summary>
            [IgnoreDataMember]
            public ContratoDeServicos Contrato { get; set; }

            /// <summary>
            /// As with the contract's constructor, only objects created in code get these empty
            /// lists.
            /// </summary>
            public Item()
            {
                Parcelas = new List<Parcela>();
                ParcelasExcluidas = new List<Parcela>();
            }

            public bool ContemParcelasFaturadas()
            {
                // The null test covers an item received without a parcel list. The status must
                // equal "Faturado" exactly: the comparison is ordinal and case-sensitive, so
                // "faturado" does not count.
                return Parcelas != null && Parcelas.Any(p => p.Situacao == "Faturado");
            }
        }

        /// <summary>
        /// A parcel billed by an item, stored as a faturável of origin "Item de contrato de
        /// serviços".
        /// </summary>
        [DataContract]
        public class Parcela : BusinessObjectBase
        {
            private int _id;
            [DataMember]
            public int Id
            {
                get { return _id; }
                set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
            }

            private byte[] _timeStamp;
            [DataMember]
            public byte[] TimeStamp
            {
                get { return _timeStamp; }
                set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
            }

            /// <summary>
            /// Parcels hold their item only by IdItem, which VinculaItens sets from the item's Id;
            /// there is no object reference back to the item.
            /// </summary>
            private int _idItem;
            [DataMember]
            public int IdItem
            {
                get { return _idItem; }
                set { if (_idItem == value) return; _idItem = value; OnPropertyChanged("IdItem"); }
            }

            /// <summary>
            /// VencimentoFormatado is derived from this value.
            /// </summary>
            private DateTime _dataDeVencimento;
            [DataMember]
            public DateTime DataDeVencimento
            {
                get { return _dataDeVencimento; }
                set { if (_dataDeVencimento == value) return; _dataDeVencimento = value; OnPropertyChanged("DataDeVencimento"); }
            }

            /// <summary>
            /// The parcel value is independent of the item's ValorTotal here.
            /// </summary>
            private decimal _valor;
            [DataMember]
            public decimal Valor
            {
                get { return _valor; }
                set { if (_valor == value) return; _valor = value; OnPropertyChanged("Valor"); }
            }

            /// <summary>
            /// ContemParcelasFaturadas depends on this exact text; any other value, including null,
            /// counts as not billed.
            /// </summary>
            private string _situacao;
            [DataMember]
            public string Situacao
            {
                get { return _situacao; }
                set { if (_situacao == value) return; _situacao = value; OnPropertyChanged("Situacao"); }
            }

            private string _numeroDaNotaFiscal;
            [DataMember]
            public string NumeroDaNotaFiscal
            {
                get { return _numeroDaNotaFiscal; }
                set { if (_numeroDaNotaFiscal == value) return; _numeroDaNotaFiscal = value; OnPropertyChanged("NumeroDaNotaFiscal"); }
            }

            /// <summary>
            /// The parcel keeps its own payer id and name, separate from the item's, and nothing in
            /// this class copies one to the other.
            /// </summary>
            private int _idSacado;
            [DataMember]
            public int IdSacado
            {
                get { return _idSacado; }
                set { if (_idSacado == value) return; _idSacado = value; OnPropertyChanged("IdSacado"); }
            }

            private string _nomeDoSacado;
            [DataMember]
            public string NomeDoSacado
            {
                get { return _nomeDoSacado; }
                set { if (_nomeDoSacado == value) return; _nomeDoSacado = value; OnPropertyChanged("NomeDoSacado"); }
            }

            /// <summary>
            /// Computed from DataDeVencimento and not a DataMember, so it is not serialized.
            /// Changing the due date raises a notification only for DataDeVencimento, not for this
            /// property. In the custom format the slash is replaced by the current culture's date
            /// separator.
            /// </summary>
            public string VencimentoFormatado
            {
                get { return DataDeVencimento.ToString("dd/MM/yyyy"); }
            }
        }
    }
}
