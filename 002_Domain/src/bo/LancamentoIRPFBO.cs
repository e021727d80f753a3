/*
 * An accounting entry made of header fields (date, company, history, document number, value,
 * origin) and a list of Partida lines, each carrying an IRPF account id and either a debit or a
 * credit amount. Each setter raises a property-change notification only when the stored value
 * really changes. Lines are added with Debite and Credite and read back through the Debitos and
 * Creditos filters. The Ajusta methods push any difference onto the last line of a side so that
 * side totals a reference amount. Salva hands the whole object to the repository's LancamentosIRPF
 * store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.interfaces;

namespace Domain.bo
{
    public class LancamentoIRPFBO : BasicBO
    {
        /// <summary>
        /// The override only forwards the get to the base Id, and propagaId copies that value into
        /// each line.
        /// </summary>
        public override int Id
        {
            get { return base.Id; }
        }

        private DateTime _dataReferencia;
        public DateTime DataReferencia
        {
            get { return _dataReferencia; }
            set
            {
                // DateTime.Equals compares ticks only, so the same instant with a different Kind
                // counts as no change and raises nothing.
                if (DateTime.Equals(_dataReferencia, value))
                {
                    return;
                }

                _dataReferencia = value;
                OnPropertyChanged("DataReferencia");
            }
        }

        private int _idEmpresa;
        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set
            {
                if (_idEmpresa == value)
                {
                    return;
                }

                _idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        private string _historico;
        public string Historico
        {
            get { return _historico; }
            set
            {
                // Ordinal comparison is case-sensitive: changing only the letter case notifies,
                // while null to null does not.
                if (string.Equals(_historico, value, StringComparison.Ordinal))
                {
                    return;
                }

                _historico = value;
                OnPropertyChanged("Historico");
            }
        }

        private string _numeroDocumento;
        public string NumeroDocumento
        {
            get { return _numeroDocumento; }
            set
            {
                if (string.Equals(_numeroDocumento, value, StringComparison.Ordinal))
                {
                    return;
                }

                _numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        private decimal _valor;
        public decimal Valor
        {
            get { return _valor; }
            set
            {
                // Decimal equality ignores scale, so setting 10.0 over 10.00 is treated as no
                // change and raises nothing.
                if (Decimal.Equals(_valor, value))
                {
                    return;
                }

                _valor = value;
                OnPropertyChanged("Valor");
            }
        }

        private int _idOrigem;
        public int IdOrigem
        {
            get { return _idOrigem; }
            set
            {
                if (_idOrigem == value)
                {
                    return;
                }

                _idOrigem = value;
                OnPropertyChanged("IdOrigem");
            }
        }

        /// <summary>
        /// Holds debit and credit lines together in insertion order. The constructor leaves it
        /// null, so it must be assigned before Debite, Credite, Debitos, Creditos or the list forms
        /// of the Ajusta methods are used.
        /// </summary>
        private List<Partida> _partidas;
        public List<Partida> Partidas
        {
            get { return _partidas; }
            set {
                // Only a different list instance counts as a change, so adding to the same list
                // raises nothing. Debitos and Creditos are notified too, because both are computed
                // from this list.
                if (ReferenceEquals(_partidas, value))
                {
                    return;
                }

                _partidas = value;
                OnPropertyChanged("Debitos");
                OnPropertyChanged("Creditos");
                OnPropertyChanged("Partidas");
            }
        }

        public List<Partida> Debitos
        {
            // Builds a new list on each read, in Partidas order. The items are the same Partida
            // objects, so changes made through this list show in Partidas. A line with both
            // amounts set appears here and in Creditos.
            get { return Partidas.Where(p => p.ValorDebito.HasValue).ToList(); }
        }

        public List<Partida> Creditos
        {
            get { return Partidas.Where(p => p.ValorCredito.HasValue).ToList(); }
        }

        /// <summary>
        /// The repository is kept in the inherited repositorio field, where Salva reads it.
        /// </summary>
        public LancamentoIRPFBO(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        public void Salva()
        {
            repositorio.LancamentosIRPF.Salva(this);
        }

        /// <summary>
        /// Appends a line with only a debit amount, so it appears in Debitos and not in Creditos.
        /// The line is returned so the caller can set Historico or the other ids, and IdLancamento
        /// stays at its default until propagaId runs.
        /// </summary>
        public Partida Debite(int idContaIRPF, decimal valor)
        {
            var p = new Partida();
            p.IdContaIRPF = idContaIRPF;
            p.ValorDebito = valor;
            Partidas.Add(p);

            return p;
        }

        public Partida Credite(int idContaIRPF, decimal valor)
        {
            var p = new Partida();
            p.IdContaIRPF = idContaIRPF;
            p.ValorCredito = valor;
            Partidas.Add(p);

            return p;
        }

        /// <summary>
        /// Forces the credit total to equal the reference by putting the whole difference on the
        /// last line. Example: credits 33.33 + 33.33 + 33.33 = 99.99 and a reference of 100.00 add
        /// 0.01 to the last credit line. An empty list makes Last throw.
        /// </summary>
        public void AjustaCreditos(decimal valorDeReferencia)
        {
            // Creditos is rebuilt once for the Sum and again for Last, and both follow Partidas
            // order, so the adjusted line is the last credit added. When the reference is already
            // met the method returns before Last, so an empty list with a reference of 0 does not
            // throw.
            var valorTotal = Creditos.Sum(c => c.ValorCredito.Value);
            var diferenca = valorDeReferencia - valorTotal;

            if (diferenca == 0)
                return;

            var conta = Creditos.Last();
            // The list holds the stored Partida objects, so this changes the line inside Partidas.
            // A negative difference lowers it: credits of 100.01 against a reference of 100.00
            // subtract 0.01.
            conta.ValorCredito += diferenca;
        }

        /// <summary>
        /// Mirror of AjustaCreditos for debits. The difference goes onto the last debit line.
        /// </summary>
        public void AjustaDebitos(decimal valorDeReferencia)
        {
            var valorTotal = Debitos.Sum(c => c.ValorDebito.Value);
            var diferenca = valorDeReferencia - valorTotal;

            if (diferenca == 0)
                return;

            var conta = Debitos.Last();
            conta.ValorDebito += diferenca;
        }

        /// <summary>
        /// Sums only the given subset and adjusts the last line of that subset.
        /// Every item must have ValorCredito set, or .Value throws.
        /// </summary>
        public void AjustaCreditos(IEnumerable<Partida> creditos, decimal valorDeReferencia)
        {
            // The sequence is enumerated twice, once for Sum and once for Last. A lazy query is
            // therefore evaluated twice and must yield the same last item both times.
            var valorTotal = creditos.Sum(c => c.ValorCredito.Value);
            var diferenca = valorDeReferencia - valorTotal;

            if (diferenca == 0)
                return;

            // An empty sequence sums to 0, so with a nonzero reference Last throws
            // InvalidOperationException.
            var conta = creditos.Last();
            conta.ValorCredito += diferenca;
        }

        /// <summary>
        /// Subset form for debits. Every item must have ValorDebito set, and the adjustment
        /// lands on the last line of the subset.
        /// </summary>
        public void AjustaDebitos(IEnumerable<Partida> debitos, decimal valorDeReferencia)
        {
            // An empty sequence with a reference of 0 returns early, and with any other reference
            // it reaches Last and throws.
            var valorTotal = debitos.Sum(c => c.ValorDebito.Value);
            var diferenca = valorDeReferencia - valorTotal;

            if (diferenca == 0)
                return;

            var conta = debitos.Last();
            conta.ValorDebito += diferenca;
        }

        private void propagaId()
        {
            // Copies the entry's Id into every line's IdLancamento. A null Partidas is skipped
            // instead of throwing.
            if (Partidas != null)
                foreach (var p in Partidas)
                    p.IdLancamento = Id;
        }

        /// <summary>
        /// One line of the entry: an IRPF account id with a nullable debit or credit amount, the
        /// parent IdLancamento, and the IdLancamentoProvisao and IdPartidaProvisao ids. Debitos and
        /// Creditos filter on which amount has a value.
        /// </summary>
        public class Partida : BasicBO
        {
            private int _idLancamento;
            public int IdLancamento
            {
                get { return _idLancamento; }
                set
                {
                    if (_idLancamento == value)
                    {
                        return;
                    }

                    _idLancamento = value;
                    OnPropertyChanged("IdLancamento");
                }
            }

            private int _idLancamentoProvisao;
            public int IdLancamentoProvisao
            {
                get { return _idLancamentoProvisao; }
                set
                {
                    if (_idLancamentoProvisao == value)
                    {
                        return;
                    }

                    _idLancamentoProvisao = value;
                    OnPropertyChanged("IdLancamentoProvisao");
                }
            }

            private int _idPartidaProvisao;

            public int IdPartidaProvisao
            {
                get { return _idPartidaProvisao; }
                set
                {
                    if (_idPartidaProvisao == value)
                    {
                        return;
                    }

                    _idPartidaProvisao = value;
                    OnPropertyChanged("IdPartidaProvisao");
                }
            }

            private int _idContaIRPF;
            public int IdContaIRPF
            {
                get { return _idContaIRPF; }
                set
                {
                    if (_idContaIRPF == value)
                    {
                        return;
                    }

                    _idContaIRPF = value;
                    OnPropertyChanged("IdContaIRPF");
                }
            }

            private decimal? _valorDebito;
            public decimal? ValorDebito
            {
                get { return _valorDebito; }
                set
                {
                    // Nullable.Equals treats two nulls as equal and null as different from 0, so
                    // setting 0 on an empty side notifies and moves the line into Debitos.
                    if (Nullable.Equals(_valorDebito, value))
                    {
                        return;
                    }

                    _valorDebito = value;
                    OnPropertyChanged("ValorDebito");
                }
            }

            private decimal? _valorCredito;
            public decimal? ValorCredito
            {
                get { return _valorCredito; }
                set
                {
                    if (Nullable.Equals(_valorCredito, value))
                    {
                        return;
                    }

                    _valorCredito = value;
                    OnPropertyChanged("ValorCredito");
                }
            }

            private string _historico;
            public string Historico
            {
                get { return _historico; }
                set
                {
                    if (string.Equals(_historico, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    _historico = value;
                    OnPropertyChanged("Historico");
                }
            }
        }
    }
}
