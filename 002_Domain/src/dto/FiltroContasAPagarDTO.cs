/*
 * Holds the criteria for an accounts-payable query and checks them before use. The setters call
 * the inherited OnPropertyChanged only when a value really changes. Each date range has an on/off
 * flag and a nullable date, and the read-only DataDe...1/2 properties merge the two into a bound
 * that can be passed to SQL. Tipos turns two flags into a list of type names. Copia and Clona copy
 * one filter into another, and Valida collects every rule that fails into one exception. Callers
 * should run Valida before reading the bound properties, since a flag that is on with a null date
 * makes those getters throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Domain.dto
{
    /// <summary>
    /// Change notification comes from DTOBase's OnPropertyChanged, which every guarded setter below
    /// calls with the affected property names.
    /// </summary>
    public class FiltroContasAPagarDTO : DTOBase
    {
        /// <summary>
        /// Backing fields for the six range ends; the public setters store them with Kind set to
        /// Utc.
        /// </summary>
        private DateTime? dataDeVencimentoInicial;
        private DateTime? dataDeVencimentoFinal;
        private DateTime? dataDePagamentoInicial;
        private DateTime? dataDePagamentoFinal;
        private DateTime? dataDeEmissaoInicial;
        private DateTime? dataDeEmissaoFinal;

        /// <summary>
        /// Public fields, not properties: assigning them raises no change notification, and Tipos
        /// reads the last two directly.
        /// </summary>
        public bool ConsiderarContasEmAberto;
        public bool ConsiderarContasPagas;
        public bool ConsiderarPrevisoes;
        public bool ConsiderarTitulos;

        private int idEmpresa;
        public int IdEmpresa
        {
            get
            {
                return this.idEmpresa;
            }

            set
            {
                // Returning early on an equal value keeps repeated assignments (for example from
                // Copia) from raising notifications.
                if (this.idEmpresa == value)
                {
                    return;
                }

                this.idEmpresa = value;
                this.OnPropertyChanged("IdEmpresa");
            }
        }

        /// <summary>
        /// Each Considerar...Inicial/Final flag turns one end of a range on or off; when off, the
        /// matching DataDe...1/2 getter gives the SQL min or max instead of the stored date.
        /// </summary>
        private bool considerarDataDeEmissaoInicial;
        public bool ConsiderarDataDeEmissaoInicial
        {
            get
            {
                return this.considerarDataDeEmissaoInicial;
            }

            set
            {
                if (considerarDataDeEmissaoInicial == value)
                {
                    return;
                }

                considerarDataDeEmissaoInicial = value;
                // DataDeEmissao1 is computed from this flag, so it is notified too, before the
                // flag's own name.
                this.OnPropertyChanged("DataDeEmissao1");
                this.OnPropertyChanged("ConsiderarDataDeEmissaoInicial");
            }
        }

        private bool considerarDataDeEmissaoFinal;
        public bool ConsiderarDataDeEmissaoFinal
        {
            get
            {
                return this.considerarDataDeEmissaoFinal;
            }

            set
            {
                if (considerarDataDeEmissaoFinal == value)
                {
                    return;
                }

                considerarDataDeEmissaoFinal = value;
                // Same pairing for the upper emissao bound: DataDeEmissao2 depends on this flag.
                this.OnPropertyChanged("DataDeEmissao2");
                this.OnPropertyChanged("ConsiderarDataDeEmissaoFinal");
            }
        }


        private bool considerarDataDeVencimentoInicial;
        public bool ConsiderarDataDeVencimentoInicial
        {
            get
            {
                return this.considerarDataDeVencimentoInicial;
            }

            set
            {
                if (considerarDataDeVencimentoInicial == value)
                {
                    return;
                }

                considerarDataDeVencimentoInicial = value;
                // DataDeVencimento1 reads this flag, so both names are notified.
                this.OnPropertyChanged("DataDeVencimento1");
                this.OnPropertyChanged("ConsiderarDataDeVencimentoInicial");
            }
        }

        private bool considerarDataDeVencimentoFinal;
        public bool ConsiderarDataDeVencimentoFinal
        {
            get
            {
                return this.considerarDataDeVencimentoFinal;
            }

            set
            {
                if (considerarDataDeVencimentoFinal == value)
                {
                    return;
                }

                considerarDataDeVencimentoFinal = value;
                // DataDeVencimento2 reads this flag, so both names are notified.
                this.OnPropertyChanged("DataDeVencimento2");
                this.OnPropertyChanged("ConsiderarDataDeVencimentoFinal");
            }
        }

        private bool considerarDataDePagamentoInicial;
        public bool ConsiderarDataDePagamentoInicial
        {
            get
            {
                return this.considerarDataDePagamentoInicial;
            }

            set
            {
                if (considerarDataDePagamentoInicial == value)
                {
                    return;
                }

                considerarDataDePagamentoInicial = value;
                // DataDePagamento1 reads this flag, so both names are notified.
                this.OnPropertyChanged("DataDePagamento1");
                this.OnPropertyChanged("ConsiderarDataDePagamentoInicial");
            }
        }

        private bool considerarDataDePagamentoFinal;
        public bool ConsiderarDataDePagamentoFinal
        {
            get
            {
                return this.considerarDataDePagamentoFinal;
            }

            set
            {
                if (considerarDataDePagamentoFinal == value)
                {
                    return;
                }

                considerarDataDePagamentoFinal = value;
                // DataDePagamento2 reads this flag, so both names are notified.
                this.OnPropertyChanged("DataDePagamento2");
                this.OnPropertyChanged("ConsiderarDataDePagamentoFinal");
            }
        }

        /// <summary>
        /// When true, Valida accepts an empty IdsUnidadesDeNegocio; when false, at least one id is
        /// required.
        /// </summary>
        bool considerarQualquerUnidadeDeNegocio;
        public bool ConsiderarQualquerUnidadeDeNegocio
        {
            get
            {
                return this.considerarQualquerUnidadeDeNegocio;
            }

            set
            {
                if (considerarQualquerUnidadeDeNegocio == value)
                {
                    return;
                }

                considerarQualquerUnidadeDeNegocio = value;
                this.OnPropertyChanged("ConsiderarQualquerUnidadeDeNegocio");
            }
        }

        private bool considerarSaldoAAutorizar;
        public bool ConsiderarSaldoAAutorizar
        {
            get
            {
                return this.considerarSaldoAAutorizar;
            }

            set
            {
                if (considerarSaldoAAutorizar == value)
                {
                    return;
                }

                considerarSaldoAAutorizar = value;
                this.OnPropertyChanged("ConsiderarSaldoAAutorizar");
            }
        }

        public DateTime? DataDeEmissaoInicial
        {
            get { return this.dataDeEmissaoInicial; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so a value equal in
                // ticks but of Local kind returns here and the stored Utc value is kept.
                if (this.dataDeEmissaoInicial == value) return;
                // SpecifyKind only relabels the value: 10:00 Local is stored as 10:00 Utc, not
                // converted. Null stays null.
                this.dataDeEmissaoInicial = (value.HasValue) ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
                // The computed bound is notified first, then the property itself.
                this.OnPropertyChanged("DataDeEmissao1");
                this.OnPropertyChanged("DataDeEmissaoInicial");
            }
        }

        public DateTime? DataDeEmissaoFinal
        {
            get { return this.dataDeEmissaoFinal; }
            set
            {
                if (this.dataDeEmissaoFinal == value) return;
                // Same relabel-to-Utc rule as the other date setters.
                this.dataDeEmissaoFinal = (value.HasValue) ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
                this.OnPropertyChanged("DataDeEmissao2");
                this.OnPropertyChanged("DataDeEmissaoFinal");
            }
        }

        public DateTime? DataDeVencimentoInicial
        {
            get { return this.dataDeVencimentoInicial; }
            set
            {
                if (this.dataDeVencimentoInicial == value) return;
                // Same relabel-to-Utc rule; a null value clears the date but leaves the flag as it
                // is.
                this.dataDeVencimentoInicial = (value.HasValue) ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
                this.OnPropertyChanged("DataDeVencimento1");
                this.OnPropertyChanged("DataDeVencimentoInicial");
            }
        }

        public DateTime? DataDeVencimentoFinal
        {
            get { return this.dataDeVencimentoFinal; }
            set
            {
                if (this.dataDeVencimentoFinal == value) return;
                // Same relabel-to-Utc rule as the other date setters.
                this.dataDeVencimentoFinal = (value.HasValue) ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
                this.OnPropertyChanged("DataDeVencimento2");
                this.OnPropertyChanged("DataDeVencimentoFinal");
            }
        }

        public DateTime? DataDePagamentoInicial
        {
            get { return this.dataDePagamentoInicial; }
            set
            {
                if (this.dataDePagamentoInicial == value) return;
                // Same relabel-to-Utc rule as the other date setters.
                this.dataDePagamentoInicial = (value.HasValue) ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
                this.OnPropertyChanged("DataDePagamento1");
                this.OnPropertyChanged("DataDePagamentoInicial");
            }
        }

        public DateTime? DataDePagamentoFinal
        {
            get { return this.dataDePagamentoFinal; }
            set
            {
                if (this.dataDePagamentoFinal == value) return;
                // Same relabel-to-Utc rule as the other date setters.
                this.dataDePagamentoFinal = (value.HasValue) ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
                this.OnPropertyChanged("DataDePagamento2");
                this.OnPropertyChanged("DataDePagamentoFinal");
            }
        }

        private decimal valorInicial;
        public decimal ValorInicial
        {
            get { return this.valorInicial; }

            set
            {
                // decimal.Equals compares numeric value, so 1.0m and 1.00m count as equal and
                // raise no notification.
                if (decimal.Equals(this.valorInicial, value))
                {
                    return;
                }

                this.valorInicial = value;
                this.OnPropertyChanged("ValorInicial");
            }
        }

        private decimal valorFinal;
        public decimal ValorFinal
        {
            get { return this.valorFinal; }

            set
            {
                // Valida requires ValorInicial <= ValorFinal; both start at 0, which passes.
                if (decimal.Equals(this.valorFinal, value))
                {
                    return;
                }

                this.valorFinal = value;
                this.OnPropertyChanged("ValorFinal");
            }
        }

        private List<int> idsFornecedores;
        public List<int> IdsFornecedores
        {
            get { return this.idsFornecedores; }
            set
            {
                // The check compares references, so replacing a list with a new list of the same
                // ids still notifies, while changing items in place does not.
                if (this.idsFornecedores == value)
                {
                    return;
                }

                this.idsFornecedores = value;
                this.OnPropertyChanged("IdsFornecedores");
            }
        }

        private List<int> idsUnidadesDeNegocio;
        /// <summary>
        /// Must not be null when Valida runs, because Valida calls Any() on it.
        /// </summary>
        public List<int> IdsUnidadesDeNegocio
        {
            get { return this.idsUnidadesDeNegocio; }
            set
            {
                if (this.idsUnidadesDeNegocio == value)
                {
                    return;
                }

                this.idsUnidadesDeNegocio = value;
                this.OnPropertyChanged("IdsUnidadesDeNegocio");
            }
        }

        private List<int> idsCategoriasDeFornecedores;
        public List<int> IdsCategoriasDeFornecedores
        {
            get { return this.idsCategoriasDeFornecedores; }
            set
            {
                if (this.idsCategoriasDeFornecedores == value)
                {
                    return;
                }

                this.idsCategoriasDeFornecedores = value;
                this.OnPropertyChanged("IdsCategoriasDeFornecedores");
            }
        }

        /// <summary>
        /// A new list is built on each read. For example, ConsiderarPrevisoes and ConsiderarTitulos
        /// both true give ["Previsao", "Titulo"]; both false give an empty list.
        /// </summary>
        public List<string> Tipos
        {
            get
            {
                List<string> tipos = new List<string>();

                if (ConsiderarPrevisoes)
                {
                    tipos.Add("Previsao");
                }

                if (ConsiderarTitulos)
                {
                    tipos.Add("Titulo");
                }

                return tipos;
            }
        }

        public DateTime DataDeEmissao1
        {
            // With the flag off this returns SqlDateTime.MinValue, the lowest value a SQL datetime
            // can hold, so the lower bound excludes nothing. With the flag on and
            // DataDeEmissaoInicial null, .Value throws InvalidOperationException.
            get { return (ConsiderarDataDeEmissaoInicial) ? this.DataDeEmissaoInicial.Value : (DateTime)System.Data.SqlTypes.SqlDateTime.MinValue; }
        }

        public DateTime DataDeEmissao2
        {
            // With the flag off this returns SqlDateTime.MaxValue, so the upper bound excludes
            // nothing. With the flag on, the date must be set.
            get { return (this.ConsiderarDataDeEmissaoFinal) ? this.DataDeEmissaoFinal.Value : (DateTime)System.Data.SqlTypes.SqlDateTime.MaxValue; }
        }

        public DateTime DataDeVencimento1
        {
            // Same min-or-date rule for the vencimento range.
            get { return (this.ConsiderarDataDeVencimentoInicial) ? this.DataDeVencimentoInicial.Value : (DateTime)System.Data.SqlTypes.SqlDateTime.MinValue; }
        }

        public DateTime DataDeVencimento2
        {
            // Same max-or-date rule for the vencimento range.
            get { return (this.ConsiderarDataDeVencimentoFinal) ? this.DataDeVencimentoFinal.Value : (DateTime)System.Data.SqlTypes.SqlDateTime.MaxValue; }
        }

        public DateTime DataDePagamento1
        {
            // Same min-or-date rule for the pagamento range.
            get { return (this.ConsiderarDataDePagamentoInicial) ? this.DataDePagamentoInicial.Value : (DateTime)System.Data.SqlTypes.SqlDateTime.MinValue; }
        }

        public DateTime DataDePagamento2
        {
            // Same max-or-date rule for the pagamento range.
            get { return (this.ConsiderarDataDePagamentoFinal) ? this.DataDePagamentoFinal.Value : (DateTime)System.Data.SqlTypes.SqlDateTime.MaxValue; }
        }

        private bool observacoesVisiveis;
        public bool ObservacoesVisiveis
        {
            get { return this.observacoesVisiveis; }
            set
            {
                if (this.observacoesVisiveis == value)
                {
                    return;
                }

                this.observacoesVisiveis = value;
                this.OnPropertyChanged("ObservacoesVisiveis");
            }
        }

        /// <summary>
        /// Copies through the public setters, so destino raises notifications for each value that
        /// changes. The three id lists must be non-null in origem, since ToList on a null source
        /// throws ArgumentNullException.
        /// </summary>
        public static void Copia(FiltroContasAPagarDTO origem, FiltroContasAPagarDTO destino)
        {
            // Plain fields are set directly and raise no notification.
            destino.ConsiderarContasEmAberto = origem.ConsiderarContasEmAberto;
            destino.ConsiderarContasPagas = origem.ConsiderarContasPagas;
            destino.ConsiderarPrevisoes = origem.ConsiderarPrevisoes;
            destino.ConsiderarTitulos = origem.ConsiderarTitulos;
            destino.ConsiderarQualquerUnidadeDeNegocio = origem.ConsiderarQualquerUnidadeDeNegocio;
            // Dates are copied before their flags, so when a flag is notified its DataDe...1/2
            // bound can already read the new date.
            destino.DataDeEmissaoFinal = origem.DataDeEmissaoFinal;
            destino.DataDeEmissaoInicial = origem.DataDeEmissaoInicial;
            destino.DataDeVencimentoFinal = origem.DataDeVencimentoFinal;
            destino.DataDeVencimentoInicial = origem.DataDeVencimentoInicial;
            destino.DataDePagamentoFinal = origem.DataDePagamentoFinal;
            destino.DataDePagamentoInicial = origem.DataDePagamentoInicial;
            destino.ConsiderarDataDeEmissaoFinal = origem.ConsiderarDataDeEmissaoFinal;
            destino.ConsiderarDataDeEmissaoInicial = origem.ConsiderarDataDeEmissaoInicial;
            destino.ConsiderarDataDeVencimentoFinal = origem.ConsiderarDataDeVencimentoFinal;
            destino.ConsiderarDataDeVencimentoInicial = origem.ConsiderarDataDeVencimentoInicial;
            destino.ConsiderarDataDePagamentoFinal = origem.ConsiderarDataDePagamentoFinal;
            destino.ConsiderarDataDePagamentoInicial = origem.ConsiderarDataDePagamentoInicial;
            destino.ConsiderarSaldoAAutorizar = origem.ConsiderarSaldoAAutorizar;
            destino.IdEmpresa = origem.IdEmpresa;
            // ToList gives destino its own lists, so later edits to one filter's lists do not
            // change the other's. A new list also never equals the old reference, so each of these
            // three always notifies.
            destino.IdsFornecedores = origem.IdsFornecedores.ToList();
            destino.IdsUnidadesDeNegocio = origem.IdsUnidadesDeNegocio.ToList();
            destino.IdsCategoriasDeFornecedores = origem.IdsCategoriasDeFornecedores.ToList();
            destino.ValorFinal = origem.ValorFinal;
            destino.ValorInicial = origem.ValorInicial;
        }

        /// <summary>
        /// Runs Copia into a new instance, so the same non-null list rule applies.
        /// </summary>
        public FiltroContasAPagarDTO Clona()
        {
            FiltroContasAPagarDTO copia = new FiltroContasAPagarDTO();
            FiltroContasAPagarDTO.Copia(this, copia);
            return copia;
        }

        /// <summary>
        /// Runs every check, even after one fails, and adds one line per failure. Only at the end,
        /// if anything was added, does it throw a single Exception whose message lists all the
        /// problems. It returns normally when every rule passes.
        /// </summary>
        public void Valida()
        {
            StringBuilder sbLog = new StringBuilder();

            // A range end that is switched on must have a date; an end that is switched off is
            // ignored even if a date is stored.
            if (this.ConsiderarDataDeEmissaoInicial &&
                (!this.DataDeEmissaoInicial.HasValue))
            {
                sbLog.AppendLine("Data de emissão inicial não informada!");
            }

            if (this.ConsiderarDataDeEmissaoFinal &&
                (!this.DataDeEmissaoFinal.HasValue))
            {
                sbLog.AppendLine("Data de emissão final não informada!");
            }

            // Order is checked only when both ends are on and both dates are set, so a missing
            // date gives only the "não informada" message above.
            if (ConsiderarDataDeEmissaoInicial &&
                this.ConsiderarDataDeEmissaoFinal &&
                this.DataDeEmissaoInicial.HasValue &&
                this.DataDeEmissaoFinal.HasValue &&
                (this.DataDeEmissaoInicial.Value > this.DataDeEmissaoFinal.Value))
            {
                sbLog.AppendLine("Data de emissão inicial superior à final!");
            }

            if (ConsiderarDataDeVencimentoInicial &&
               (!this.DataDeVencimentoInicial.HasValue))
            {
                sbLog.AppendLine("Data de vencimento inicial não informada!");
            }

            if (ConsiderarDataDeVencimentoFinal &&
               (!this.DataDeVencimentoFinal.HasValue))
            {
                sbLog.AppendLine("Data de vencimento final não informada!");
            }

            if (this.ConsiderarDataDeVencimentoInicial &&
                this.ConsiderarDataDeVencimentoFinal &&
                this.DataDeVencimentoInicial.HasValue &&
                this.DataDeVencimentoFinal.HasValue &&
                (this.DataDeVencimentoInicial.Value > this.DataDeVencimentoFinal.Value))
            {
                sbLog.AppendLine("Data de vencimento inicial superior à final!");
            }

            if (ConsiderarDataDePagamentoInicial &&
               (!this.DataDePagamentoInicial.HasValue))
            {
                sbLog.AppendLine("Data de pagamento inicial não informada!");
            }

            if (ConsiderarDataDePagamentoFinal &&
                (!this.DataDePagamentoFinal.HasValue))
            {
                sbLog.AppendLine("Data de pagamento final não informada!");
            }

            if (this.ConsiderarDataDePagamentoInicial &&
                this.ConsiderarDataDePagamentoFinal &&
                this.DataDePagamentoInicial.HasValue &&
                this.DataDePagamentoFinal.HasValue &&
                (this.DataDePagamentoInicial.Value > this.DataDePagamentoFinal.Value))
            {
                sbLog.AppendLine("Data de pagamento inicial superior à final!");
            }

            // Always checked, because the value bounds have no on/off flag. For example,
            // ValorInicial 100 and ValorFinal 50 add the message, while 0 and 0 pass.
            if (this.ValorInicial > this.ValorFinal)
            {
                sbLog.AppendLine("Valor inicial superior ao final!");
            }

            // Any() throws ArgumentNullException if the list is null, before any message is added.
            if (!this.ConsiderarQualquerUnidadeDeNegocio &&
                !this.IdsUnidadesDeNegocio.Any())
            {
                sbLog.AppendLine("Nenhuma unidade de negócio selecionada!");
            }

            // AppendLine ends each message with a newline, so any recorded failure makes the
            // length positive.
            if (sbLog.Length > 0)
            {
                throw new Exception(sbLog.ToString());
            }
        }
    }
}
