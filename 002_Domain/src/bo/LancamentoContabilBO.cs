/*
 * Models an accounting entry whose debit and credit lines live in a BindingList of the nested
 * Partida type, serialized through data contracts with short member names. Every setter raises
 * PropertyChanged, and the entry listens to its own list. Adding, removing or editing a line
 * recomputes TotalDebitos and TotalCreditos, derives Valor for some origins and spreads
 * QuantidadeTotal over the lines; edits reach the list through each Partida's PropertyChanged.
 * Valida checks the header, the balance rules that depend on Origem and then each line, and
 * gathers every message into one exception. Helpers create, swap, clone and round-correct lines.
 */
using Domain.constants;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Domain.bo
{
    /// <summary>
    /// The contract name and the single-letter member names set the serialized shape.
    /// EmitDefaultValue = false leaves out any member holding its default, such as a zero Id, a
    /// false flag or a null string.
    /// </summary>
    [DataContract(Name = "DC103")]
    public class LancamentoContabilBO : INotifyPropertyChanged
    {
        #region Campos
        /// <summary>
        /// The entry owns this list of lines. The Partidas setter hooks partidas_ListChanged on it,
        /// and that handler keeps the totals, Valor and quantities below in step with it.
        /// </summary>
        private BindingList<Partida> partidas;
        private DateTime? dataReferencia;
        private int id;
        private byte[] timeStamp;
        private int idAnoAgricola;
        private string nomeDoAnoAgricola;
        private int idEmpresa;
        private string nomeDaEmpresa;
        private string historico;
        private string numeroDocumento;
        /// <summary>
        /// Original amount of the entry. For Origem "Manual" or "ImplantacaoDeSaldo" it is
        /// overwritten from the line totals. For other origins it is set from outside, and Valida
        /// compares both totals with it.
        /// </summary>
        private decimal? valor;
        /// <summary>
        /// Sums of the lines' debits and credits, with null counted as zero.
        /// calculaTotaisDasPartidas writes them whenever the list changes.
        /// </summary>
        private decimal totalDebitos;
        private decimal totalCreditos;
        /// <summary>
        /// Total quantity that distribuiQuantidade spreads over the debit lines that have a cost
        /// center, in proportion to each line's share of Valor.
        /// </summary>
        private decimal quantidadeTotal;
        /// <summary>
        /// Valida and calculaTotaisDasPartidas compare this with the literal strings "Manual" and
        /// "ImplantacaoDeSaldo", which change both the derived Valor and the balance rules.
        /// </summary>
        private string origem;
        private int idOrigem;
        private bool isPrevisao;
        private bool isTransferenciaDeSaldo;
        private bool isTotal;
        private object entity;
        #endregion
        #region Propriedades
        [DataMember(Name = "A", EmitDefaultValue = false)]
        public int Id
        {
            get
            {
                return this.id;
            }
            set
            {
                // Returning early on an unchanged value keeps PropertyChanged, and anything bound
                // to it, from firing on no-op assignments. The other setters with a check follow
                // the same pattern.
                if (this.id == value)
                    return;

                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }
        [DataMember(Name = "B", EmitDefaultValue = false)]
        public byte[] TimeStamp
        {
            get
            {
                return this.timeStamp;
            }
            set
            {
                // There is no equality check here. Byte arrays compare by reference, so every
                // assignment raises PropertyChanged, even with an identical array.
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }
        [DataMember(Name = "C", EmitDefaultValue = false)]
        public DateTime? DataReferencia
        {
            get
            {
                return this.dataReferencia;
            }
            set
            {
                if (this.dataReferencia == value)
                    return;

                // SpecifyKind only relabels the value as UTC and does not shift its clock time, so
                // 10:00 local is stored as 10:00 UTC. The early return above compares the incoming
                // value before relabelling, and DateTime equality ignores Kind.
                this.dataReferencia = value != null ? DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc) : (DateTime?)null;
                this.OnPropertyChanged("DataReferencia");
            }
        }
        [DataMember(Name = "D", EmitDefaultValue = false)]
        public int IdAnoAgricola
        {
            get
            {
                return this.idAnoAgricola;
            }
            set
            {
                if (this.idAnoAgricola == value)
                    return;

                this.idAnoAgricola = value;
                this.OnPropertyChanged("IdAnoAgricola");
            }
        }
        [DataMember(Name = "E", EmitDefaultValue = false)]
        public string NomeDoAnoAgricola
        {
            get
            {
                return this.nomeDoAnoAgricola;
            }
            set
            {
                if (this.nomeDoAnoAgricola == value)
                    return;

                this.nomeDoAnoAgricola = value;
                this.OnPropertyChanged("NomeDoAnoAgricola");
            }
        }
        [DataMember(Name = "F", EmitDefaultValue = false)]
        public int IdEmpresa
        {
            get
            {
                return this.idEmpresa;
            }
            set
            {
                if (this.idEmpresa == value)
                    return;

                this.idEmpresa = value;
                this.OnPropertyChanged("IdEmpresa");
            }
        }
        [DataMember(Name = "G", EmitDefaultValue = false)]
        public string NomeDaEmpresa
        {
            get
            {
                return this.nomeDaEmpresa;
            }
            set
            {
                if (this.nomeDaEmpresa == value)
                    return;

                this.nomeDaEmpresa = value;
                this.OnPropertyChanged("NomeDaEmpresa");
            }
        }
        [DataMember(Name = "H", EmitDefaultValue = false)]
        public string Historico
        {
            get
            {
                return this.historico;
            }
            set
            {
                if (this.historico == value)
                    return;

                this.historico = value;
                this.OnPropertyChanged("Historico");
            }
        }
        [DataMember(Name = "I", EmitDefaultValue = false)]
        public string NumeroDocumento
        {
            get
            {
                return this.numeroDocumento;
            }
            set
            {
                if (this.numeroDocumento == value)
                    return;

                this.numeroDocumento = value;
                this.OnPropertyChanged("NumeroDocumento");
            }
        }
        [DataMember(Name = "J", EmitDefaultValue = false)]
        public decimal? Valor
        {
            get
            {
                return this.valor;
            }
            set
            {
                if (this.valor == value)
                    return;

                this.valor = value;
                this.OnPropertyChanged("Valor");
            }
        }
        [DataMember(Name = "K", EmitDefaultValue = false)]
        public decimal TotalDebitos
        {
            get
            {
                return this.totalDebitos;
            }
            set
            {
                if (this.totalDebitos == value)
                    return;

                this.totalDebitos = value;
                this.OnPropertyChanged("TotalDebitos");
            }
        }
        [DataMember(Name = "L", EmitDefaultValue = false)]
        public decimal TotalCreditos
        {
            get
            {
                return this.totalCreditos;
            }
            set
            {
                if (this.totalCreditos == value)
                    return;

                this.totalCreditos = value;
                this.OnPropertyChanged("TotalCreditos");
            }
        }
        [DataMember(Name = "M", EmitDefaultValue = false)]
        public decimal QuantidadeTotal
        {
            get
            {
                return this.quantidadeTotal;
            }
            set
            {
                if (this.quantidadeTotal == value)
                    return;

                this.quantidadeTotal = value;
                this.OnPropertyChanged("QuantidadeTotal");
            }
        }
        [DataMember(Name = "N", EmitDefaultValue = false)]
        public string Origem
        {
            get
            {
                return this.origem;
            }
            set
            {
                if (this.origem == value)
                    return;

                this.origem = value;

                // DescricaoOrigem is computed from Origem and IdOrigem, so a change to either one
                // announces it as well.
                this.OnPropertyChanged("DescricaoOrigem");
                this.OnPropertyChanged("Origem");
            }
        }
        [DataMember(Name = "O", EmitDefaultValue = false)]
        public int IdOrigem
        {
            get
            {
                return this.idOrigem;
            }
            set
            {
                if (this.idOrigem == value)
                    return;

                this.idOrigem = value;

                // This announces DescricaoOrigem for the same reason as the Origem setter, since
                // the description includes IdOrigem.
                this.OnPropertyChanged("DescricaoOrigem");
                this.OnPropertyChanged("IdOrigem");
            }
        }
        [DataMember(Name = "P", EmitDefaultValue = false)]
        public bool IsPrevisao
        {
            get
            {
                return this.isPrevisao;
            }
            set
            {
                if (this.isPrevisao == value)
                    return;

                this.isPrevisao = value;
                this.OnPropertyChanged("IsPrevisao");
            }
        }
        [DataMember(Name = "Q", EmitDefaultValue = false)]
        public bool IsTransferenciaDeSaldo
        {
            get
            {
                return this.isTransferenciaDeSaldo;
            }
            set
            {
                if (this.isTransferenciaDeSaldo == value)
                    return;

                this.isTransferenciaDeSaldo = value;
                this.OnPropertyChanged("IsTransferenciaDeSaldo");
            }
        }
        [DataMember(Name = "R", EmitDefaultValue = false)]
        public bool IsTotal
        {
            get
            {
                return this.isTotal;
            }
            set
            {
                if (this.isTotal == value)
                    return;

                this.isTotal = value;
                this.OnPropertyChanged("IsTotal");
            }
        }
        [DataMember(Name = "S", EmitDefaultValue = false)]
        public BindingList<Partida> Partidas
        {
            get
            {
                return this.partidas;
            }
            set
            {
                if (this.partidas == value)
                    return;

                this.partidas = value;

                // Debitos and Creditos are filtered views of this list, so replacing the list
                // announces them too.
                this.OnPropertyChanged("Debitos");
                this.OnPropertyChanged("Creditos");
                this.OnPropertyChanged("Partidas");
                // Subscribing on every assignment keeps the totals tracking whichever list is
                // current. The constructor goes through this setter, so a new entry starts already
                // hooked up.
                this.partidas.ListChanged += new ListChangedEventHandler(partidas_ListChanged);
            }
        }
        /// <summary>
        /// This is not serialized. It carries an arbitrary object alongside the entry, and Clone
        /// does not copy it.
        /// </summary>
        [IgnoreDataMember]
        public object Entity
        {
            get
            {
                return this.entity;
            }
            set
            {
                // object.Equals handles null on either side and otherwise defers to the stored
                // object's Equals.
                if (object.Equals(this.entity, value))
                    return;

                this.entity = value;
                this.OnPropertyChanged("Entity");
            }
        }
        #endregion
        #region Propriedades de apontamento
        public List<Partida> Debitos
        {
            get
            {
                // Each read builds a new list of the lines whose ValorDebito is non-null,
                // including a zero debit. Changing the returned list does not change Partidas. A
                // line that holds both values appears in both Debitos and Creditos.
                return (from p in Partidas where p.ValorDebito != null select p).ToList();
            }
        }
        public List<Partida> Creditos
        {
            get
            {
                // Mirror of Debitos, keyed on a non-null ValorCredito.
                return (from p in Partidas where p.ValorCredito != null select p).ToList();
            }
        }
        public string DescricaoOrigem
        {
            get
            {
                // The format "#,###" prints IdOrigem with the current culture's group separators,
                // for example 12345 as 12,345 under an English culture. For 0 it prints nothing,
                // leaving the description followed by a trailing space.
                return string.Format("{0} {1}", OrigensDeLancamentosContabeis.Descricao(Origem),IdOrigem.ToString("#,###"));
            }
        }
        #endregion

        #region Construtor
        /// <summary>
        /// Assigning through the property rather than the field subscribes the list handler from
        /// the start.
        /// </summary>
        public LancamentoContabilBO()
        {
            this.Partidas = new BindingList<Partida>();
        }
        #endregion

        #region Validação
        /// <summary>
        /// This gathers every failing rule into one message instead of stopping at the first, then
        /// throws a plain Exception with one line per problem. The checks read the stored totals,
        /// which the list handler keeps current.
        /// </summary>
        public void Valida()
        {
            var sb = new StringBuilder();

            // Trim().Length == 0 also rejects whitespace-only text such as "   ", which
            // IsNullOrEmpty alone would let through.
            if (string.IsNullOrEmpty(this.Historico) || this.Historico.Trim().Length == 0)
            {
                sb.AppendLine("Histórico não informado!");
            }

            if (this.partidas.Count == 0)
            {
                sb.AppendLine("Débitos e créditos não informados!");
            }

            // Balance implantation entries must be one-sided. Lines totalling 500 in debits and 0
            // in credits pass, while 500 and 200 fail.
            if (this.Origem == "ImplantacaoDeSaldo" && this.TotalCreditos != 0 && this.TotalDebitos != 0)
            {
                sb.AppendLine("Ao implantar saldos, informe apenas débitos ou apenas créditos em cada lançamento!");
            }

            // Every other origin must balance, for example debits 300 and credits 300.
            if (this.Origem != "ImplantacaoDeSaldo" && this.TotalCreditos != this.TotalDebitos)
            {
                sb.AppendLine("Total dos créditos difere do total dos débitos!");
            }

            // For origins other than the two special ones, Valor comes from outside and each total
            // must match it. A null Valor never equals a decimal, so it triggers both this message
            // and the next one.
            if (this.Origem != "Manual" && this.Origem != "ImplantacaoDeSaldo" && this.TotalDebitos != this.Valor)
            {
                sb.AppendLine("Total dos débitos não corresponde ao valor original do lançamento!");
            }

            if (this.Origem != "Manual" && this.Origem != "ImplantacaoDeSaldo" && this.TotalCreditos != this.Valor)
            {
                sb.AppendLine("Total dos créditos não corresponde ao valor original do lançamento!");
            }

            if (this.Origem == "ImplantacaoDeSaldo")
            {
                foreach (var partida in this.partidas)
                {
                    int n;

                    // The count includes the line itself, so n is at least 1. Any value above 1
                    // means another line shares the same account, cost center, business unit and
                    // client/supplier, with null matching null. The break reports this once,
                    // however many pairs exist.
                    n = (from p in this.partidas where p.IdContaContabil == partida.IdContaContabil && p.IdCentroDeCustos == partida.IdCentroDeCustos
                             && p.IdUnidadeDeNegocios == partida.IdUnidadeDeNegocios && p.IdClienteFornecedor == partida.IdClienteFornecedor 
                         select p).Count();

                    if (n != 1)
                    {
                        sb.AppendLine("Há débitos ou créditos com classificação idêntica!");
                        break;
                    }
                }
            }

            // ValidaPartidas throws its own combined message. Catching it here folds the per-line
            // errors into the same exception as the header errors.
            try
            {
                ValidaPartidas();
            }
            catch (Exception ex)
            {
                sb.AppendLine(ex.Message);
            }

            // An empty builder means every rule passed. Otherwise the message keeps one line per
            // failure, in the order the checks ran.
            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }

        /// <summary>
        /// Validates each line in list order and labels failures with a 1-based number, so the
        /// third line's errors follow "Partida 3 inválida:". It is public and can also be called on
        /// its own.
        /// </summary>
        public void ValidaPartidas()
        {
            var sb = new StringBuilder();

            for (int i = 0; i < this.Partidas.Count; i++)
            {
                var p = this.Partidas[i];

                try
                {
                    p.Valida();
                }
                catch (Exception ex)
                {
                    var numeroDaPartida = string.Format("Partida {0} inválida:", i + 1);
                    sb.AppendLine(numeroDaPartida);
                    sb.AppendLine(ex.Message);
                }
            }

            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }
        #endregion
        #region Clone
        /// <summary>
        /// Copies the header through the setters and deep-copies each line. TimeStamp is a
        /// reference copy, so both entries share the same byte array.
        /// </summary>
        public LancamentoContabilBO Clone()
        {
            var clone = new LancamentoContabilBO();
            clone.NomeDoAnoAgricola = NomeDoAnoAgricola;
            clone.DataReferencia = DataReferencia;
            clone.Historico = Historico;
            clone.Id = this.Id;
            clone.IdAnoAgricola = this.IdAnoAgricola;
            clone.IdEmpresa = this.IdEmpresa;
            clone.IdOrigem = this.IdOrigem;
            clone.IsPrevisao = this.IsPrevisao;
            clone.IsTotal = this.IsTotal;
            clone.IsTransferenciaDeSaldo = this.IsTransferenciaDeSaldo;
            clone.NomeDaEmpresa = this.NomeDaEmpresa;
            clone.NumeroDocumento = this.NumeroDocumento;
            clone.Origem = this.Origem;
            clone.QuantidadeTotal = this.QuantidadeTotal;
            clone.TimeStamp = this.TimeStamp;
            clone.TotalCreditos = this.TotalCreditos;
            clone.TotalDebitos = this.TotalDebitos;
            clone.Valor = this.Valor;

            // Each Add on the clone's list fires its ListChanged handler. After the loop, the
            // clone's totals, its Valor for the special origins and its cost-center quantities are
            // recomputed from the copied lines rather than kept from the assignments above;
            // quantities are recomputed only when QuantidadeTotal and Valor are non-zero. Setting
            // Origem, Valor and QuantidadeTotal before this loop lets that recomputation see them.
            foreach (var partida in this.partidas)
            {
                clone.partidas.Add(partida.Clone());
            }

            return clone;
        }
        #endregion
        #region Operações com partidas
        /// <summary>
        /// A line counts when its ValorDebito has any value, even zero, on the given account.
        /// Credit-only lines are ignored.
        /// </summary>
        public bool ContemDebito(int idContaContabil)
        {
            return (from p in this.partidas where p.ValorDebito.HasValue && p.IdContaContabil == idContaContabil select p).Any();
        }

        /// <summary>
        /// Each Add fires the list handler, so totals and quantities are recomputed once per line
        /// added.
        /// </summary>
        public void AdicionaPartidas(IEnumerable<Partida> partidasaAdicionar)
        {
            foreach (var partida in partidasaAdicionar)
            {
                this.partidas.Add(partida);
            }
        }

        /// <summary>
        /// Swaps each line's debit and credit, nulls included. Each assignment raises the line's
        /// PropertyChanged, which BindingList turns into ItemChanged, so totals are recomputed up
        /// to twice per line and end up exchanged. For example, debits 300 and credits 0 become 0
        /// and 300.
        /// </summary>
        public void InverteNaturezas()
        {
            foreach (var partida in this.partidas)
            {
                var debito = partida.ValorDebito;
                var credito = partida.ValorCredito;
                partida.ValorDebito = credito;
                partida.ValorCredito = debito;
            }
        }

        /// <summary>
        /// The value is set before the line is added, so the ItemAdded recalculation already
        /// includes it. The line is returned so the caller can fill in a cost center or other
        /// classification; those later edits trigger a recalculation through ItemChanged.
        /// </summary>
        public Partida Debite(int idContaContabil, decimal valor)
        {
            var p = new Partida();
            p.IdContaContabil = idContaContabil;
            p.ValorDebito = valor;
            this.Partidas.Add(p);
            return p;
        }

        /// <summary>
        /// Credit-side mirror of Debite, with the same order of setting the value before adding the
        /// line.
        /// </summary>
        public Partida Credite(int idContaContabil, decimal valor)
        {
            var p = new Partida();
            p.IdContaContabil = idContaContabil;
            p.ValorCredito = valor;
            this.Partidas.Add(p);
            return p;
        }

        /// <summary>
        /// Forces the credits to sum exactly to valorDeReferencia. For example, a reference of
        /// 100.00 split as 33.33, 33.33 and 33.33 sums to 99.99, so the 0.01 difference makes the
        /// last credit 33.34. The cast is safe because Creditos holds only non-null credits. With
        /// no credit lines and a non-zero reference, Last() throws InvalidOperationException.
        /// </summary>
        public void AjustaCreditos(decimal valorDeReferencia)
        {
            var somaDosCreditos = Creditos.Sum(c => (decimal)c.ValorCredito);
            var diferenca = valorDeReferencia - somaDosCreditos;

            if (diferenca == 0)
                return;

            // The last credit line takes the difference.
            var corrigivel = this.Creditos.Last();

            // The += raises ItemChanged through the list, so the totals are recomputed after the
            // correction.
            corrigivel.ValorCredito += diferenca;
        }
        /// <summary>
        /// Same correction on the debit side. A negative difference, such as debits summing to
        /// 100.01 against 100.00, lowers the last debit by 0.01.
        /// </summary>
        public void AjustaDebitos(decimal valorDeReferencia)
        {
            var somaDosDebitos = Debitos.Sum(c => (decimal)c.ValorDebito);
            var diferenca = valorDeReferencia - somaDosDebitos;

            if (diferenca == 0)
                return;

            var corrigivel = this.Debitos.Last();

            corrigivel.ValorDebito += diferenca;
        }

        /// <summary>
        /// Sums the given sequence rather than this entry's credits, then applies the difference to
        /// the last line of this entry's whole list, whatever side it holds. The (decimal) cast
        /// throws InvalidOperationException for an element whose ValorCredito is null. If the
        /// target line's ValorCredito is null, the lifted += leaves it null.
        /// </summary>
        public void AjustaCreditos(IEnumerable<Partida> creditos, decimal valorDeReferencia)
        {
            var somaDosCreditos = creditos.Sum(c => (decimal)c.ValorCredito);
            var diferenca = valorDeReferencia - somaDosCreditos;

            if (diferenca == 0)
                return;

            var corrigivel = this.partidas.Last();

            corrigivel.ValorCredito += diferenca;
        }

        /// <summary>
        /// Debit counterpart of the overload above, with the same summing of the passed sequence
        /// and the same choice of the list's last line.
        /// </summary>
        public void AjustaDebitos(IEnumerable<Partida> debitos, decimal valorDeReferencia)
        {
            var somaDosDebitos = debitos.Sum(c => (decimal)c.ValorDebito);
            var diferenca = valorDeReferencia - somaDosDebitos;

            if (diferenca == 0)
                return;

            var corrigivel = this.partidas.Last();

            corrigivel.ValorDebito += diferenca;
        }

        /// <summary>
        /// The list handler calls this on every add, delete or item change. Setting the totals
        /// raises the entry's PropertyChanged, not the list's, so it does not re-enter the handler.
        /// </summary>
        void calculaTotaisDasPartidas()
        {
            // The ?? 0 makes a line that holds only the other side contribute nothing to this sum.
            this.TotalDebitos = this.partidas.Sum(p => p.ValorDebito ?? 0);
            this.TotalCreditos = this.partidas.Sum(p => p.ValorCredito ?? 0);

            if (this.Origem == "Manual" || this.Origem == "ImplantacaoDeSaldo")
            {
                // Valor takes the debit total when it is non-zero and the credit total otherwise.
                // A credit-only implantation of 500 therefore gets a Valor of 500, while other
                // origins keep the Valor set from outside.
                this.Valor = this.TotalDebitos == 0 ? this.TotalCreditos : this.TotalDebitos;
            }
        }

        /// <summary>
        /// Spreads QuantidadeTotal over debit lines that have a cost center, using debit / Valor *
        /// QuantidadeTotal rounded to two places. For example, with Valor 300 and QuantidadeTotal
        /// 10, three 100 debits with cost centers get 3.33 each. Their sum of 9.99 leaves 0.01,
        /// which goes to the last cost-center line, making it 3.34.
        /// </summary>
        void distribuiQuantidade()
        {
            // The early return avoids dividing by a null or zero Valor. It also leaves existing
            // quantities untouched when there is nothing to spread.
            if (this.QuantidadeTotal == 0 || this.Valor == null || this.Valor == 0)
                return;

            foreach (var p in this.partidas)
            {
                // Math.Round with no mode rounds midpoints to even, so 2.345 becomes 2.34.
                if (p.IdCentroDeCustos != null && p.ValorDebito != null)
                    p.Quantidade = Math.Round((decimal)(p.ValorDebito / this.Valor * this.QuantidadeTotal), 2);
            }

            // The remainder subtracts the quantities of every line, including those not
            // recalculated above, which keep their earlier values.
            var quantidadeRestante = this.QuantidadeTotal - partidas.Sum(p => p.Quantidade);

            if (quantidadeRestante == 0)
                return;

            // This picks the last line with a cost center, whether or not it holds a debit. If no
            // line has a cost center, the remainder is left unassigned.
            var ultimoDebito = partidas.Where(p => p.IdCentroDeCustos != null).LastOrDefault();

            if (ultimoDebito == null)
                return;

            ultimoDebito.Quantidade += quantidadeRestante;
        }
        #endregion
        #region Handlers
        /// <summary>
        /// Reacts to lines being added, removed or edited; BindingList reports an edit when a
        /// Partida raises PropertyChanged. Other change types, including the Reset that Clear
        /// raises, are ignored and leave the totals as they were.
        /// </summary>
        void partidas_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemDeleted:
                case ListChangedType.ItemAdded:
                case ListChangedType.ItemChanged:

                    this.calculaTotaisDasPartidas();

                    // distribuiQuantidade sets Partida.Quantidade, which would raise ItemChanged
                    // and re-enter this handler. Suspending list events around the call stops that
                    // recursion.
                    partidas.RaiseListChangedEvents = false;
                    this.distribuiQuantidade();
                    partidas.RaiseListChangedEvents = true;

                    break;
            }
        }
        #endregion
        #region Classe interna Partida
        /// <summary>
        /// One debit or credit line of an entry, classified by account, cost center, business unit
        /// and client/supplier. Its PropertyChanged is what lets the owning BindingList report
        /// edits. The same contract rules apply as for the outer class.
        /// </summary>
        [DataContract(Name = "DC104")]
        public class Partida : INotifyPropertyChanged
        {
            #region Campos
            private int id;
            private byte[] timeStamp;
            private int idLancamento;
            private int idContaContabil;
            private int? idClienteFornecedor;
            private int? codigoReduzidoDaContaContabil;
            private string nomeDaContaContabil;
            private bool exigeCentroDeCustos;
            private bool exigeUnidadeDeNegocios;
            private string nomeDoClienteFornecedor;
            private int? idCentroDeCustos;
            private int? idUnidadeDeNegocios;
            private string nomeDaUnidadeOuCentro;
            /// <summary>
            /// Debit and credit are separate nullable fields, and a line may hold either or both.
            /// The entry's Debitos and Creditos filter on which one is non-null.
            /// </summary>
            private decimal? valorDebito;
            private decimal? valorCredito;
            private string tipoDeVinculo;
            private int? idVinculo;
            private string numeroDoContratoDeServicos;
            private bool isPrevisao;
            /// <summary>
            /// The owning entry's distribuiQuantidade writes this for debit lines that have a cost
            /// center.
            /// </summary>
            private decimal quantidade;
            private string historico;
            #endregion
            #region Propriedades
            [DataMember(Name = "A", EmitDefaultValue = false)]
            public int Id
            {
                get
                {
                    return this.id;
                }
                set
                {
                    if (this.id == value)
                        return;

                    this.id = value;
                    this.OnPropertyChanged("Id");
                }
            }
            [DataMember(Name = "B", EmitDefaultValue = false)]
            public byte[] TimeStamp
            {
                get
                {
                    return this.timeStamp;
                }
                set
                {
                    this.timeStamp = value;
                    this.OnPropertyChanged("TimeStamp");
                }
            }
            [DataMember(Name = "C", EmitDefaultValue = false)]
            public int IdLancamento
            {
                get
                {
                    return this.idLancamento;
                }
                set
                {
                    if (this.idLancamento == value)
                        return;

                    this.idLancamento = value;
                    this.OnPropertyChanged("IdLancamento");
                }
            }
            [DataMember(Name = "D", EmitDefaultValue = false)]
            public int IdContaContabil
            {
                get
                {
                    return this.idContaContabil;
                }
                set
                {
                    if (this.idContaContabil == value)
                        return;

                    this.idContaContabil = value;
                    this.OnPropertyChanged("IdContaContabil");
                }
            }
            [DataMember(Name = "E", EmitDefaultValue = false)]
            public int? IdClienteFornecedor
            {
                get
                {
                    return this.idClienteFornecedor;
                }
                set
                {
                    if (this.idClienteFornecedor == value)
                        return;

                    this.idClienteFornecedor = value;
                    this.OnPropertyChanged("IdClienteFornecedor");
                }
            }
            [DataMember(Name = "F", EmitDefaultValue = false)]
            public int? CodigoReduzidoDaContaContabil
            {
                get
                {
                    return this.codigoReduzidoDaContaContabil;
                }
                set
                {
                    if (this.codigoReduzidoDaContaContabil == value)
                        return;

                    this.codigoReduzidoDaContaContabil = value;
                    this.OnPropertyChanged("CodigoReduzidoDaContaContabil");
                }
            }
            [DataMember(Name = "G", EmitDefaultValue = false)]
            public string NomeDaContaContabil
            {
                get
                {
                    return this.nomeDaContaContabil;
                }
                set
                {
                    if (this.nomeDaContaContabil == value)
                        return;

                    this.nomeDaContaContabil = value;
                    this.OnPropertyChanged("NomeDaContaContabil");
                }
            }
            [DataMember(Name = "H", EmitDefaultValue = false)]
            public bool ExigeCentroDeCustos
            {
                get
                {
                    return this.exigeCentroDeCustos;
                }
                set
                {
                    if (this.exigeCentroDeCustos == value)
                        return;

                    this.exigeCentroDeCustos = value;
                    this.OnPropertyChanged("ExigeCentroDeCustos");
                }
            }
            [DataMember(Name = "I", EmitDefaultValue = false)]
            public bool ExigeUnidadeDeNegocios
            {
                get
                {
                    return this.exigeUnidadeDeNegocios;
                }
                set
                {
                    if (this.exigeUnidadeDeNegocios == value)
                        return;

                    this.exigeUnidadeDeNegocios = value;
                    this.OnPropertyChanged("ExigeUnidadeDeNegocios");
                }
            }
            [DataMember(Name = "J", EmitDefaultValue = false)]
            public string NomeDoClienteFornecedor
            {
                get
                {
                    return this.nomeDoClienteFornecedor;
                }
                set
                {
                    if (this.nomeDoClienteFornecedor == value)
                        return;

                    this.nomeDoClienteFornecedor = value;
                    this.OnPropertyChanged("NomeDoClienteFornecedor");
                }
            }
            [DataMember(Name = "K", EmitDefaultValue = false)]
            public int? IdCentroDeCustos
            {
                get
                {
                    return this.idCentroDeCustos;
                }
                set
                {
                    if (this.idCentroDeCustos == value)
                        return;

                    this.idCentroDeCustos = value;
                    this.OnPropertyChanged("IdCentroDeCustos");
                }
            }
            [DataMember(Name = "L", EmitDefaultValue = false)]
            public int? IdUnidadeDeNegocios
            {
                get
                {
                    return this.idUnidadeDeNegocios;
                }
                set
                {
                    if (this.idUnidadeDeNegocios == value)
                        return;

                    this.idUnidadeDeNegocios = value;
                    this.OnPropertyChanged("IdUnidadeDeNegocios");
                }
            }
            [DataMember(Name = "M", EmitDefaultValue = false)]
            public string NomeDaUnidadeOuCentro
            {
                get
                {
                    return this.nomeDaUnidadeOuCentro;
                }
                set
                {
                    if (this.nomeDaUnidadeOuCentro == value)
                        return;

                    this.nomeDaUnidadeOuCentro = value;
                    this.OnPropertyChanged("NomeDaUnidadeOuCentro");
                }
            }
            [DataMember(Name = "N", EmitDefaultValue = false)]
            public decimal? ValorDebito
            {
                get
                {
                    return this.valorDebito;
                }
                set
                {
                    if (this.valorDebito == value)
                        return;

                    this.valorDebito = value;
                    this.OnPropertyChanged("ValorDebito");
                }
            }
            [DataMember(Name = "O", EmitDefaultValue = false)]
            public decimal? ValorCredito
            {
                get
                {
                    return this.valorCredito;
                }
                set
                {
                    if (this.valorCredito == value)
                        return;

                    this.valorCredito = value;
                    this.OnPropertyChanged("ValorCredito");
                }
            }
            [DataMember(Name = "P", EmitDefaultValue = false)]
            public string TipoDeVinculo
            {
                get
                {
                    return this.tipoDeVinculo;
                }
                set
                {
                    if (this.tipoDeVinculo == value)
                        return;

                    this.tipoDeVinculo = value;
                    this.OnPropertyChanged("TipoDeVinculo");
                }
            }
            [DataMember(Name = "Q", EmitDefaultValue = false)]
            public int? IdVinculo
            {
                get
                {
                    return this.idVinculo;
                }
                set
                {
                    if (this.idVinculo == value)
                        return;

                    this.idVinculo = value;
                    this.OnPropertyChanged("IdVinculo");
                }
            }
            [DataMember(Name = "R", EmitDefaultValue = false)]
            public string NumeroDoContratoDeServicos
            {
                get
                {
                    return this.numeroDoContratoDeServicos;
                }
                set
                {
                    if (this.numeroDoContratoDeServicos == value)
                        return;

                    this.numeroDoContratoDeServicos = value;
                    this.OnPropertyChanged("NumeroDoContratoDeServicos");
                }
            }

            [DataMember(Name = "S", EmitDefaultValue = false)]
            public bool IsPrevisao
            {
                get
                {
                    return this.isPrevisao;
                }
                set
                {
                    if (this.isPrevisao == value)
                        return;

                    this.isPrevisao = value;
                    this.OnPropertyChanged("IsPrevisao");
                }
            }
            [DataMember(Name = "T", EmitDefaultValue = false)]
            public decimal Quantidade
            {
                get
                {
                    return this.quantidade;
                }
                set
                {
                    if (this.quantidade == value)
                        return;

                    this.quantidade = value;
                    this.OnPropertyChanged("Quantidade");
                }
            }
            [DataMember(Name = "U", EmitDefaultValue = false)]
            public string Historico
            {
                get
                {
                    return this.historico;
                }
                set
                {
                    if (this.historico == value)
                        return;

                    this.historico = value;
                    this.OnPropertyChanged("Historico");
                }
            }
            #endregion
            #region Validação
            /// <summary>
            /// Requires a non-zero account id and a non-zero amount on at least one side. When both
            /// checks fail, a single Exception lists both problems.
            /// </summary>
            public void Valida()
            {
                var sb = new StringBuilder();

                if (IdContaContabil == 0)
                {
                    sb.AppendLine("Conta contábil não informada!");
                }
                // Null and zero are treated alike, so a line with debit 0 and credit null fails,
                // while debit 0 with credit 50 passes.
                if ((this.ValorDebito == null || this.ValorDebito == 0) && (this.ValorCredito == null || this.ValorCredito == 0))
                {
                    sb.AppendLine("Valor não informado!");
                }

                if (sb.Length > 0)
                    throw new Exception(sb.ToString());
            }
            #endregion
            #region Clone
            /// <summary>
            /// Copies every data member into a fresh line that has no subscribers yet, so the
            /// initializer's setters reach no list. TimeStamp is shared by reference with the
            /// source line.
            /// </summary>
            public Partida Clone()
            {
                return new Partida
                {
                    CodigoReduzidoDaContaContabil = this.CodigoReduzidoDaContaContabil,
                    ExigeCentroDeCustos = this.ExigeCentroDeCustos,
                    ExigeUnidadeDeNegocios = this.ExigeUnidadeDeNegocios,
                    Id = this.Id,
                    IdCentroDeCustos = this.IdCentroDeCustos,
                    IdClienteFornecedor = this.IdClienteFornecedor,
                    IdContaContabil = this.IdContaContabil,
                    IdLancamento = this.IdLancamento,
                    IdUnidadeDeNegocios = this.IdUnidadeDeNegocios,
                    IdVinculo = this.IdVinculo,
                    IsPrevisao = this.IsPrevisao,
                    NomeDaContaContabil = this.NomeDaContaContabil,
                    NomeDaUnidadeOuCentro = this.NomeDaUnidadeOuCentro,
                    NomeDoClienteFornecedor = this.NomeDoClienteFornecedor,
                    Quantidade = this.Quantidade,
                    TimeStamp = this.TimeStamp,
                    TipoDeVinculo = this.TipoDeVinculo,
                    ValorCredito = this.ValorCredito,
                    ValorDebito = this.ValorDebito,
                    NumeroDoContratoDeServicos = this.NumeroDoContratoDeServicos,
                    Historico = this.Historico
                };
            }
            #endregion
            #region INotifyPropertyChanged
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// This reads the event field twice, once for the null check and once for the call.
            /// </summary>
            public virtual void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion
        }
        #endregion
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the event to a local first means a handler removed between the null check and
        /// the call cannot cause a NullReferenceException.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
