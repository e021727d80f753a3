/*
 * Splits an amount (ValorARatear) across a list of contracts, either by each contract's
 * Percentagem or by its share of the billing of checked contracts, and keeps each contract's Valor
 * current as the inputs change. Setting ValorARatear or Metodo, calling AtualizaFaturamento or
 * MarcaContratos, and the contracts' PercentagemChanged and IsCheckedChanged events all lead to
 * calculaRateio followed by arredondaRateio, which moves any rounding remainder onto one contract.
 * The totals are recomputed in calculaTotais, reached from the list's ListChanged handler and from
 * MarcaContratos. Valida gathers every error, including each contract's, into one exception.
 */
using Domain.dto;
using Domain.type;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Domain.bo
{
    public class RateioPorContrato : INotifyPropertyChanged
    {
        System.DateTime dataDeReferencia;
        int idEmpresa;
        int idCentroDeCustos;
        int? idUnidadeDeNegocio;
        int idAnoAgricola;
        ExtendedBindingList<Contrato> contratos;

        decimal valorARatear;
        /// <summary>
        /// Compared against the exact strings "Percentagem" and "Faturamento"; any other value
        /// leaves every contract's Valor unchanged when the split is recalculated.
        /// </summary>
        String metodo;
        System.DateTime dataInicialFaturamento;
        System.DateTime dataFinalFaturamento;

        ContaContabilDTO contaDeOrigem;

        public ContaContabilDTO ContaDeOrigem
        {
            get { return contaDeOrigem; }
            set
            {
                if (contaDeOrigem == value) return;
                contaDeOrigem = value;
                OnPropertyChanged("ContaDeOrigem");
            }
        }

        public DateTime DataDeReferencia
        {
            get { return dataDeReferencia; }
            set
            {
                if (System.DateTime.Equals(dataDeReferencia, value)) return;
                // SpecifyKind only relabels the value as UTC without shifting its clock time; the
                // equality check above compares ticks only, so setting the same time with a
                // different Kind is skipped.
                dataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeReferencia");
            }
        }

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

        public int IdCentroDeCustos
        {
            get { return idCentroDeCustos; }
            set
            {
                if (idCentroDeCustos == value) return;
                idCentroDeCustos = value;
                OnPropertyChanged("IdCentroDeCustos");
            }
        }

        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (idUnidadeDeNegocio == value) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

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

        public decimal ValorARatear
        {
            get { return valorARatear; }
            set {
                if (value == valorARatear) return;
                valorARatear = value;
                OnPropertyChanged("ValorARatear");
                // Recalculating and then rounding here makes the per-contract values follow every
                // change of the amount without a separate call.
                calculaRateio();
                arredondaRateio();
            }
        }

        public String Metodo
        {
            get { return metodo; }
            set
            {
                if (value == metodo) return;
                metodo = value;
                OnPropertyChanged("Metodo");
                calculaRateio();
                arredondaRateio();
            }
        }

        public DateTime DataInicialFaturamento
        {
            get { return dataInicialFaturamento; }
            set
            {
                if (System.DateTime.Equals(dataInicialFaturamento, value)) return;
                dataInicialFaturamento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataInicialFaturamento");
            }
        }

        public DateTime DataFinalFaturamento
        {
            get { return dataFinalFaturamento; }
            set
            {
                if (System.DateTime.Equals(dataFinalFaturamento, value)) return;
                dataFinalFaturamento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataFinalFaturamento");
            }
        }

        /// <summary>
        /// ValorFaturamentoTotal, PercentagemTotal and ValorTotal are written by calculaTotais;
        /// ValorFaturamentoTotal is the divisor in the billing split, and ValorTotal is what
        /// arredondaRateio compares with ValorARatear.
        /// </summary>
        decimal valorFaturamentoTotal;
        public decimal ValorFaturamentoTotal
        {
            get { return valorFaturamentoTotal; }
            set
            {
                if (decimal.Equals(valorFaturamentoTotal, value)) return;
                valorFaturamentoTotal = value;
                OnPropertyChanged("ValorFaturamentoTotal");
            }
        }

        decimal percentagemTotal;
        public decimal PercentagemTotal
        {
            get { return percentagemTotal; }
            set
            {
                if (decimal.Equals(percentagemTotal, value)) return;
                percentagemTotal = value;
                OnPropertyChanged("PercentagemTotal");
            }
        }

        decimal valorTotal;
        public decimal ValorTotal
        {
            get { return valorTotal; }
            set
            {
                if (decimal.Equals(valorTotal, value)) return;
                valorTotal = value;
                OnPropertyChanged("ValorTotal");
            }
        }

        public ExtendedBindingList<Contrato> Contratos
        {
            get { return contratos; }
            set
            {
                if (contratos == value) return;
                contratos = value;
                OnPropertyChanged("Contratos");

                // The handler is attached to each list assigned here, so items later added to that
                // list get their events hooked by contratos_ListChanged.
                contratos.ListChanged += new System.ComponentModel.ListChangedEventHandler(contratos_ListChanged);
            }
        }

        public RateioPorContrato()
        {
            // Assigning through the property rather than the field is what attaches
            // contratos_ListChanged to the initial list.
            Contratos = new ExtendedBindingList<Contrato>();
        }

        public void AtualizaFaturamento(List<FaturamentoPorContratoDTO> faturamento)
        {
            // ToDictionary throws if two billing entries share an IdContrato.
            Dictionary<int, FaturamentoPorContratoDTO> itensFaturados = faturamento.ToDictionary(f => f.IdContrato);

            foreach (var contrato in contratos)
            {
                // A contract with no billing entry gets 0, so under Faturamento its Valor becomes
                // 0.
                contrato.ValorFaturamento = itensFaturados.ContainsKey(contrato.IdContrato) ? itensFaturados[contrato.IdContrato].ValorFaturado : 0;
            }

            calculaRateio();
            arredondaRateio();
        }

        public void MarcaContratos(bool marcar)
        {
            // With list notifications off, setting each IsChecked does not trigger calculaTotais
            // once per contract; a subscribed contract's IsCheckedChanged still runs a full
            // recalculation for each change.
            contratos.RaiseListChangedEvents = false;
            foreach (var contrato in contratos)
            {
                contrato.IsChecked = marcar;
            }
            contratos.RaiseListChangedEvents = true;

            // The totals are brought up to date once, after every flag is set and before the split
            // uses them.
            calculaTotais();
            calculaRateio();
            arredondaRateio();

            // ResetBindings tells bound views to reload, because the item changes above were not
            // announced.
            contratos.ResetBindings();
        }

        public void Valida()
        {
            var errMessageBuilder = new StringBuilder();

            // An unset DataDeReferencia holds DateTime.MinValue and therefore fails this check.
            if (DataDeReferencia <= DateTime.MinValue || DataDeReferencia >= DateTime.MaxValue)
                errMessageBuilder.AppendLine("Data inválida!");

            if (ValorARatear == 0)
                errMessageBuilder.AppendLine("Valor a ratear inválido!");

            // Under Faturamento, a zero total means no checked contract has billing, which would
            // leave every share at 0.
            if (metodo == "Faturamento" && ValorFaturamentoTotal == 0)
                errMessageBuilder.AppendLine("Nenhum contrato com faturamento foi selecionado!");

            if (metodo == "Percentagem" && PercentagemTotal != 100)
                errMessageBuilder.AppendLine("Percentagem total diferente de 100!");

            for (int i = 0; i < contratos.Count; i++)
            {
                Contrato subContrato = contratos[i];

                // Each contract's error message is appended rather than rethrown, so one failing
                // contract does not hide the errors of the others.
                try
                {
                    subContrato.Valida(metodo);
                }
                catch (Exception e)
                {
                    errMessageBuilder.Append(e.Message);
                }
            }

            if (errMessageBuilder.Length > 0) throw new Exception(errMessageBuilder.ToString());
        }

        void calculaRateio()
        {
            foreach (var contrato in contratos)
            {
                calculaRateio(contrato);
            }
        }

        /// <summary>
        /// Percentagem: Valor is ValorARatear × Percentagem / 100, rounded to 2 places; for
        /// example, 1000 at 33.333 gives 333.33. Faturamento: only checked contracts get a share;
        /// for example, 1000 with 300 billed out of a checked total of 900 gives 333.33. A zero
        /// total gives 0 instead of dividing by zero. Math.Round on decimal rounds midpoints to
        /// even.
        /// </summary>
        void calculaRateio(Contrato contrato)
        {
            if (Metodo == "Percentagem")
            {
                contrato.Valor = Math.Round(ValorARatear * contrato.Percentagem / 100, 2);
            }
            else if (Metodo == "Faturamento")
            {
                contrato.Valor = ValorFaturamentoTotal == 0 || !contrato.IsChecked ? 0 :
                    Math.Round(ValorARatear * (contrato.ValorFaturamento / ValorFaturamentoTotal), 2);
            }
            // The loop overload calls this once per contract, so bound views are reset after each
            // contract.
            contratos.ResetBindings();
        }

        void arredondaRateio()
        {
            // ValorTotal is only as current as the last calculaTotais call, which runs through
            // contratos_ListChanged or MarcaContratos.
            if (ValorTotal == ValorARatear) return;
            // When the percentages do not sum to 100, the shortfall is left as it is rather than
            // forced onto one contract.
            if (metodo == "Percentagem" && PercentagemTotal != 100) return;

            // Example: three checked contracts with equal billing and 1000 to split each get
            // 333.33. Once ValorTotal is 999.99, the 0.01 difference goes to the first contract
            // with a non-zero Valor, which becomes 333.34.
            var diferenca = ValorARatear - ValorTotal;

            var contrato = contratos.Where(c => c.Valor != 0).FirstOrDefault();

            // When every Valor is 0, the difference is dropped.
            if (contrato == null) return;

            contrato.Valor += diferenca;
        }

        void calculaTotais()
        {
            // The billing total counts only checked contracts, while the percentage and value
            // totals include every contract.
            ValorFaturamentoTotal = contratos.Where(c => c.IsChecked).Select(c => c.ValorFaturamento).Sum();
            PercentagemTotal = contratos.Select(c => c.Percentagem).Sum();
            ValorTotal = contratos.Select(c => c.Valor).Sum();
        }

        void contrato_PercentagemChanged(Contrato contrato, EventArgs e)
        {
            // Only the changed contract is recalculated, since a percentage share does not depend
            // on the other contracts; rounding still looks at the whole list.
            calculaRateio(contrato);
            arredondaRateio();
        }

        void contrato_IsCheckedChanged(Contrato contrato, EventArgs e)
        {
            // The checked flag decides which contracts share in the billing split, so every
            // contract is recalculated.
            calculaRateio();
            arredondaRateio();
        }

        void contratos_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            // New items get their PercentagemChanged and IsCheckedChanged hooked here, so edits to
            // a contract drive the split.
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                contratos[e.NewIndex].PercentagemChanged += new PercentagemChanged(contrato_PercentagemChanged);
                contratos[e.NewIndex].IsCheckedChanged += new IsCheckedChanged(contrato_IsCheckedChanged);
            }

            // Additions, item edits and removals all refresh the totals; other change types, such
            // as a reset, do not.
            if (e.ListChangedType == ListChangedType.ItemAdded ||
                e.ListChangedType == ListChangedType.ItemChanged ||
                e.ListChangedType == ListChangedType.ItemDeleted)
            {
                calculaTotais();
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// One row of the split: identity and display fields, the inputs IsChecked,
        /// ValorFaturamento and Percentagem, and the computed Valor. Percentagem and IsChecked
        /// raise their own events after PropertyChanged, and the owning RateioPorContrato uses them
        /// to recalculate.
        /// </summary>
        public class Contrato : INotifyPropertyChanged
        {
            int idContrato;
            string numeroDoContrato;
            string nomeDoCliente;
            int idUnidadeDeNegocio;
            string nomeDaUnidadeDeNegocio;
            bool isChecked;
		    decimal valorFaturamento;
            decimal percentagem;
		    decimal valor;

            public event PercentagemChanged PercentagemChanged;
            public event IsCheckedChanged IsCheckedChanged;

            public bool IsChecked
            {
                get { return isChecked; }
                set
                {
                    if (value == isChecked) return;
                    isChecked = value;
                    OnPropertyChanged("IsChecked");

                    // Raised after the field is stored and PropertyChanged has fired, so listeners
                    // read the new value.
                    if (IsCheckedChanged != null)
                        IsCheckedChanged(this, new EventArgs());
                }
            }

            public int IdContrato
            {
                get { return idContrato; }
                set
                {
                    if (idContrato == value) return;
                    idContrato = value;
                    OnPropertyChanged("IdContrato");
                }
            }


            public int IdUnidadeDeNegocio
            {
                get { return idUnidadeDeNegocio; }
                set
                {
                    if (idUnidadeDeNegocio == value) return;
                    idUnidadeDeNegocio = value;
                    OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }

            public string NumeroDoContrato
            {
                get { return numeroDoContrato; }
                set
                {
                    if (string.Equals(numeroDoContrato, value, StringComparison.Ordinal)) return;
                    numeroDoContrato = value;
                    OnPropertyChanged("NumeroDoContrato");
                }
            }

            public string NomeDoCliente
            {
                get { return nomeDoCliente; }
                set
                {
                    if (string.Equals(nomeDoCliente, value, StringComparison.Ordinal)) return;
                    nomeDoCliente = value;
                    OnPropertyChanged("NomeDoCliente");
                }
            }

            public string NomeDaUnidadeDeNegocio
            {
                get { return nomeDaUnidadeDeNegocio; }
                set
                {
                    if (string.Equals(nomeDaUnidadeDeNegocio, value, StringComparison.Ordinal)) return;
                    nomeDaUnidadeDeNegocio = value;
                    OnPropertyChanged("NomeDaUnidadeDeNegocio");
                }
            }
		
            public decimal ValorFaturamento
            {
		        get { return valorFaturamento; }
		        set {
                    if (decimal.Equals(valorFaturamento, value)) return;
                    valorFaturamento = value;
                    OnPropertyChanged("ValorFaturamento");
                }
	        }

            public decimal Percentagem
            {
		        get { return percentagem; }
		        set
                {
                    // An unchanged value raises neither PropertyChanged nor PercentagemChanged, so
                    // no needless recalculation runs.
                    if (value == percentagem) return;

                    percentagem = value;
                    OnPropertyChanged("Percentagem");

                    if (PercentagemChanged != null)
                        PercentagemChanged(this, new EventArgs());
                }
	        }

            public decimal Valor
            {
                get { return valor; }
                set
                {
                    // Valor is written by the owning split; this check keeps a recalculation that
                    // yields the same amount from notifying.
                    if (decimal.Equals(valor, value)) return;
                    valor = value;
                    OnPropertyChanged("Valor");
                }
            }

            public void Valida(string metodo)
            {
                var errMessageBuilder = new StringBuilder();

                // Only Percentagem mode is checked: a value below 0 or above 100 fails with a
                // message naming the contract number, and any other method never throws.
                if (metodo == "Percentagem")
                {
                    if (Percentagem < 0 || Percentagem > 100)
                        errMessageBuilder.AppendLine(string.Format("Contrato {0}: Percentagem inválida!", NumeroDoContrato));
                }
                if (errMessageBuilder.Length > 0) throw new Exception(errMessageBuilder.ToString());
            }

            #region INotifyPropertyChanged Members

            public event PropertyChangedEventHandler PropertyChanged;

            public virtual void OnPropertyChanged(string propertyName)
            {
                // As in the owning class, the event is read once into a local before the null
                // check and the call.
                PropertyChangedEventHandler handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            #endregion
        }
    }
}
