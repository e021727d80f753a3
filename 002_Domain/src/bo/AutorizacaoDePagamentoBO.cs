/*
 * Models a payment authorization for one checking account: a reference date, the account and
 * company, and a list of Item entries, each being a bill with its total, paid and authorized
 * amounts. The parent's totals are sums over Itens and are computed on each read. The
 * parameterless Valida checks the date window and the account, then checks every item through
 * Item.Valida, and throws all messages as one Exception. The overload checks candidate bills from
 * ContasAPagarDTO against this authorization. Setters also notify derived values that depend on
 * the changed field.
 */
using System;
using System.Collections.Generic;
using RENRAVO.Infra.TypeExtension;
using System.Runtime.Serialization;
using System.Linq;

namespace Domain.bo
{
    [DataContract(Name = "DC079")]
    public class AutorizacaoDePagamentoBO : BusinessObjectBase
    {
        private int _id;
        private byte[] _timeStamp;
        private DateTime _dataDeReferencia;
        private int _idContaCorrente;
        private int _idEmpresa;
        private string _descricaoDaContaCorrente;
        private bool _pagamentoAutorizado;
        private List<Item> _itens;

        [DataMember(Name = "A")]
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        [DataMember(Name = "B")]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            // There is no equality check here, so every assignment raises the notification, even
            // one with the same array.
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        [DataMember(Name = "C")]
        public DateTime DataDeReferencia
        {
            get { return _dataDeReferencia; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so assigning the same instant
                // with a different kind returns here and keeps the kind already stored.
                if (Equals(_dataDeReferencia, value))
                    return;
                _dataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc); OnPropertyChanged("DataDeReferencia");
            }
        }

        [DataMember(Name = "D")]
        public int IdContaCorrente
        {
            get { return _idContaCorrente; }
            set
            {
                if (_idContaCorrente == value)
                    return;
                _idContaCorrente = value; OnPropertyChanged("IdContaCorrente");
            }
        }

        [DataMember(Name = "E")]
        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set
            {
                if (_idEmpresa == value)
                    return;
                _idEmpresa = value; OnPropertyChanged("IdEmpresa");
            }
        }

        [DataMember(Name = "F")]
        public string DescricaoDaContaCorrente
        {
            get { return _descricaoDaContaCorrente; }
            set
            {
                // The comparison is ordinal, so "abc" and "ABC" count as different values and
                // raise a notification.
                if (string.Equals(_descricaoDaContaCorrente, value, System.StringComparison.Ordinal))
                    return;
                _descricaoDaContaCorrente = value; OnPropertyChanged("DescricaoDaContaCorrente");
            }
        }

        [DataMember(Name = "G")]
        public bool PagamentoAutorizado
        {
            get { return _pagamentoAutorizado; }
            set
            {
                if (_pagamentoAutorizado == value)
                    return;
                _pagamentoAutorizado = value; OnPropertyChanged("PagamentoAutorizado");
            }
        }

        [DataMember(Name = "H")]
        public List<Item> Itens
        {
            get { return _itens; }
            set
            {
                // Lists are compared by reference, so assigning a new list with the same items
                // still notifies. Adding to or removing from the current list never reaches this
                // setter.
                if (_itens == value)
                    return;
                _itens = value;
                // ValorTotal, SaldoAPagar and ValorAutorizado are computed from Itens, so
                // replacing the list raises them too; changes to an item's own values are not
                // relayed here.
                OnPropertyChanged("ValorTotal");
                OnPropertyChanged("SaldoAPagar");
                OnPropertyChanged("ValorAutorizado");
                OnPropertyChanged("Itens");
            }
        }

        /// <summary>
        /// The sums are computed on every read, and an empty list gives 0; for example, items with
        /// ValorTotal 300 and 200 give 500.
        /// </summary>
        public decimal ValorTotal { get { return Itens.Sum(i => i.ValorTotal); } }
        public decimal SaldoAPagar { get { return Itens.Sum(i => i.SaldoAPagar); } }
        public decimal ValorAutorizado { get { return Itens.Sum(i => i.ValorAutorizado); } }

        public void Valida()
        {
            var buffer = new System.Text.StringBuilder();

            // DateTime.Today is midnight, so the window runs from midnight one month back to
            // midnight one month ahead. AddMonths clamps to the month's last day, so on 31 March
            // the lower bound is the last day of February.
            if (DataDeReferencia < DateTime.Today.AddMonths(-1))
                buffer.AppendLine("Data de pagamento anterior ao limite mínimo (1 mês)!");

            if (DataDeReferencia > DateTime.Today.AddMonths(1))
                buffer.AppendLine("Data de pagamento posterior ao limite máximo (1 mês)!");

            if (IdContaCorrente == 0) buffer.AppendLine("Conta corrente não informada!");

            // Each item's exception is caught and its message appended, so one failing item does
            // not stop the rest from being checked. Item messages already end in a line break from
            // AppendLine.
            foreach (var item in Itens)
            {
                try
                {
                    item.Valida();
                }
                catch(Exception ex)
                {
                    buffer.Append(ex.Message);
                }
            }

            if (buffer.Length > 0)
                throw new Exception(buffer.ToString());
        }

        /// <summary>
        /// Checks candidate bills against this authorization and throws if any check fails; it
        /// changes no state. When utilizaContasCorporativas is true, bills from a company other
        /// than IdEmpresa are allowed.
        /// </summary>
        public void Valida(IEnumerable<dto.ContasAPagarDTO.Item> contasAPagar, bool utilizaContasCorporativas)
        {
            var buffer = new System.Text.StringBuilder();

            if (!utilizaContasCorporativas && contasAPagar.Any(c => c.IdEmpresa != IdEmpresa))
                buffer.AppendLine("Há contas(s) com sacado diferente do titular da conta corrente!");

            // Zero counts as having no balance, so a bill with SaldoAPagar 0 is rejected just like
            // a negative one.
            if (contasAPagar.Any(c => c.SaldoAPagar <= 0))
                buffer.AppendLine("Há conta(s) sem saldo a pagar!");

            // Tipo must equal "Titulo" exactly: string == is an ordinal, case-sensitive
            // comparison.
            if (contasAPagar.Any(c => c.Tipo != "Titulo"))
                buffer.AppendLine("Há contas que são apenas previsão!");

            // A bill counts as already authorized once its authorized amount reaches its
            // value.
            if (contasAPagar.Any(c => c.ValorAutorizado >= c.Valor))
                buffer.AppendLine("Há contas com pagamento já autorizado!");

            // Bills already in the authorization are matched by each item's IdContaAPagar against
            // the candidate's Id.
            var idsContasJaIncluidas = Itens.Select(i => i.IdContaAPagar).ToList();
            if (contasAPagar.Any(c => idsContasJaIncluidas.Contains(c.Id)))
                buffer.AppendLine("Há contas que já constam na autorização!");

            if (buffer.Length > 0)
                throw new Exception(buffer.ToString());
        }

        [DataContract(Name = "DC080")]
        public class Item : BusinessObjectBase
        {
            private int _id;
            private int _idContaAPagar;
            private int _idFornecedor;
            private DateTime _dataDeVencimento;
            private decimal _valorTotal;
            private decimal _valorPago;
            private decimal _valorAutorizado;
            private string _formaDeCobranca;
            private string _codigoDeBarras;
            private string _nomeDoFornecedor;

            [DataMember(Name = "A")]
            public int Id { get { return _id; } set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); } }

            [DataMember(Name = "B")] 
            public int IdContaAPagar { get { return _idContaAPagar; } set { if (_idContaAPagar == value) return; _idContaAPagar = value; OnPropertyChanged("IdContaAPagar"); } }
            
            [DataMember(Name = "C")]
            public int IdFornecedor { get { return _idFornecedor; } set { if (_idFornecedor == value) return; _idFornecedor = value; OnPropertyChanged("IdFornecedor"); } }

            [DataMember(Name = "D")]
            public DateTime DataDeVencimento
            {
                get { return _dataDeVencimento; }
                set
                {
                    if (Equals(_dataDeVencimento, value))
                        return;
                    _dataDeVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc); OnPropertyChanged("DataDeVencimento");
                }
            }

            [DataMember(Name = "E")]
            public decimal ValorTotal
            {
                get { return _valorTotal; }
                set
                {
                    if (Equals(_valorTotal, value))
                        return;
                    // SaldoAPagar is ValorTotal minus ValorPago, so a change to the total also
                    // raises SaldoAPagar.
                    _valorTotal = value; OnPropertyChanged("SaldoAPagar"); OnPropertyChanged("ValorTotal");
                }
            }

            [DataMember(Name = "F")]
            public decimal ValorPago
            {
                get { return _valorPago; }
                set
                {
                    if (Equals(_valorPago, value))
                        return;
                    // For example, a ValorTotal of 1000 with ValorPago set to 400 makes
                    // SaldoAPagar 600, so the derived value is notified along with this one.
                    _valorPago = value;
                    OnPropertyChanged("SaldoAPagar");
                    OnPropertyChanged("ValorPago");
                }
            }

            [DataMember(Name = "G")]
            public decimal ValorAutorizado
            {
                get { return _valorAutorizado; }
                set
                {
                    if (Equals(_valorAutorizado, value))
                        return;
                    // ValorAutorizado is not part of SaldoAPagar, so only its own notification is
                    // raised.
                    _valorAutorizado = value; 
                    OnPropertyChanged("ValorAutorizado");
                }
            }

            [DataMember(Name = "H")]
            public string FormaDeCobranca
            {
                get { return _formaDeCobranca; }
                set
                {
                    if (string.Equals(_formaDeCobranca, value, System.StringComparison.Ordinal))
                        return;
                    _formaDeCobranca = value; OnPropertyChanged("FormaDeCobranca");
                }
            }

            [DataMember(Name = "I", EmitDefaultValue = false)] 
            public string CodigoDeBarras
            {
                get { return _codigoDeBarras; }
                set
                {
                    if (string.Equals(_codigoDeBarras, value, System.StringComparison.Ordinal))
                        return;
                    // CodigoDoBancoRecebedor is read from the barcode, so it is notified whenever
                    // the barcode changes.
                    _codigoDeBarras = value; OnPropertyChanged("CodigoDoBancoRecebedor"); OnPropertyChanged("CodigoDeBarras"); 
                }
            }

            /// <summary>
            /// This value is not serialized, so a deserialized Item has it null until it is set
            /// locally.
            /// </summary>
            [IgnoreDataMember]
            public string NomeDoFornecedor
            {
                get { return _nomeDoFornecedor; }
                set
                {
                    if (string.Equals(_nomeDoFornecedor, value, System.StringComparison.Ordinal))
                        return;
                    _nomeDoFornecedor = value; OnPropertyChanged("NomeDoFornecedor");
                }
            }

            public decimal SaldoAPagar { get { return ValorTotal - ValorPago; } }

            public string CodigoDoBancoRecebedor
            {
                get
                {
                    // A null or empty barcode gives null; otherwise the result is Left(3) applied
                    // to the barcode.
                    if (!String.IsNullOrEmpty(CodigoDeBarras))
                        return CodigoDeBarras.Left(3);
                    return null;
                }
            }

            public void Valida()
            {
                var buffer = new System.Text.StringBuilder();

                // Zero is rejected as well as negative values. The message carries IdContaAPagar,
                // so the parent's combined message shows which bill failed.
                if (ValorAutorizado <= 0) buffer.AppendLine(String.Format("Título {0}: Valor autorizado menor ou igual a zero!", IdContaAPagar));

                if (buffer.Length > 0)
                    throw new Exception(buffer.ToString());
            }
        }
    }
}
