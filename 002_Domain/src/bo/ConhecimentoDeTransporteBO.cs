/*
 * Holds a freight transport document as a bindable object. Its setters ignore an assignment of the
 * value already held; otherwise they call OnPropertyChanged, and some also notify for the derived
 * NumeroESerieDoDocumento and ValorClassificado. Amounts come from a chain the caller runs in
 * order: CalculaPesoLiquido feeds CalculaValorTotalBruto, CalculaValorTotalLiquido reads the
 * stored results of CalculaValorTotalBruto and CalculaValorDesconto, and AtualizaValorContabil
 * then spreads ValorTotalLiquido over the accounting classification items, evenly or in proportion
 * to their current values. Valida gathers every failed rule into one message and throws it as a
 * single exception. Copia and Clona duplicate a document, replacing its classification with the
 * classification's own Clona result.
 */
using System;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Text;

namespace Domain.bo
{
    public class ConhecimentoDeTransporteBO : BusinessObjectBase
    {
        #region MVVM Properties

        private String nomeDoMotorista;
        private String placaDoVeiculo1;
        private String placaDoVeiculo2;
        private Int32 pesoBruto;
        private Int32 tara;
        /// <summary>
        /// Filled by CalculaPesoLiquido but also settable directly; nothing recomputes it when
        /// PesoBruto or Tara change.
        /// </summary>
        private Int32 pesoLiquido;
        private Int32? idTransportadora;
        private String nomeDaTransportadora;
        private Decimal valorPorTonelada;
        /// <summary>
        /// Like the other computed amounts below, this holds only what the last Calcula call or a
        /// direct assignment stored.
        /// </summary>
        private Decimal valorTotalBruto;
        private DateTime? dataFechamentoFrete;
        private int pesoBaseDesconto;
        private decimal precoDesconto;
        private decimal valorDesconto;
        private decimal valorTotalLiquido;
        private Int32? numeroDocumento;
        private String serieDocumento;
        private string observacoes;
        private int? idAutorizacaoDePagamento;
        /// <summary>
        /// Replacing this instance also raises ValorClassificado, but edits to the items inside the
        /// current classification raise neither notification.
        /// </summary>
        private ClassificacaoContabilBO classificacaoContabil;

        public String NomeDoMotorista
        {
            get
            {
                return this.nomeDoMotorista;
            }
            set
            {
                if (String.Equals(this.nomeDoMotorista, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.nomeDoMotorista = value;
                OnPropertyChanged("NomeDoMotorista");
            }
        }

        public String PlacaDoVeiculo1
        {
            get
            {
                return this.placaDoVeiculo1;
            }
            set
            {
                if (String.Equals(this.placaDoVeiculo1, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.placaDoVeiculo1 = value;
                OnPropertyChanged("PlacaDoVeiculo1");
            }
        }

        public String PlacaDoVeiculo2
        {
            get
            {
                return this.placaDoVeiculo2;
            }
            set
            {
                if (String.Equals(this.placaDoVeiculo2, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.placaDoVeiculo2 = value;
                OnPropertyChanged("PlacaDoVeiculo2");
            }
        }

        public Int32 PesoBruto
        {
            get
            {
                return this.pesoBruto;
            }
            set
            {
                if (this.pesoBruto == value)
                {
                    return;
                }
                this.pesoBruto = value;
                OnPropertyChanged("PesoBruto");
            }
        }

        public Int32 Tara
        {
            get
            {
                return this.tara;
            }
            set
            {
                if (this.tara == value)
                {
                    return;
                }
                this.tara = value;
                OnPropertyChanged("Tara");
            }
        }

        public Int32 PesoLiquido
        {
            get
            {
                return this.pesoLiquido;
            }
            set
            {
                if (this.pesoLiquido == value)
                {
                    return;
                }
                this.pesoLiquido = value;
                OnPropertyChanged("PesoLiquido");
            }
        }

        public Int32? IdTransportadora
        {
            get
            {
                return this.idTransportadora;
            }
            set
            {
                if (Nullable.Equals(this.idTransportadora, value))
                {
                    return;
                }
                this.idTransportadora = value;
                OnPropertyChanged("IdTransportadora");
            }
        }

        public String NomeDaTransportadora
        {
            get
            {
                return this.nomeDaTransportadora;
            }
            set
            {
                if (String.Equals(this.nomeDaTransportadora, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.nomeDaTransportadora = value;
                OnPropertyChanged("NomeDaTransportadora");
            }
        }

        public Decimal ValorPorTonelada
        {
            get
            {
                return this.valorPorTonelada;
            }
            set
            {
                if (Decimal.Equals(this.valorPorTonelada, value))
                {
                    return;
                }
                this.valorPorTonelada = value;
                OnPropertyChanged("ValorPorTonelada");
            }
        }

        public Decimal ValorTotalBruto
        {
            get
            {
                return this.valorTotalBruto;
            }
            set
            {
                if (Decimal.Equals(this.valorTotalBruto, value))
                {
                    return;
                }
                this.valorTotalBruto = value;
                OnPropertyChanged("ValorTotalBruto");
            }
        }

        public int PesoBaseDesconto
        {
            get { return pesoBaseDesconto; }
            set
            {
                if (pesoBaseDesconto == value)
                {
                    return;
                }
                pesoBaseDesconto = value;
                OnPropertyChanged("PesoBaseDesconto");
            }
        }

        public decimal PrecoDesconto
        {
            get { return precoDesconto; }
            set
            {
                if (Decimal.Equals(precoDesconto, value))
                {
                    return;
                }
                precoDesconto = value;
                OnPropertyChanged("PrecoDesconto");
            }
        }

        public decimal ValorDesconto
        {
            get { return valorDesconto; }
            set
            {
                if (Decimal.Equals(valorDesconto, value))
                {
                    return;
                }
                valorDesconto = value;
                OnPropertyChanged("ValorDesconto");
            }
        }

        public decimal ValorTotalLiquido
        {
            get { return valorTotalLiquido; }
            set
            {
                if (Decimal.Equals(valorTotalLiquido, value))
                {
                    return;
                }
                valorTotalLiquido = value;
                OnPropertyChanged("ValorTotalLiquido");
            }
        }

        public DateTime? DataFechamentoFrete
        {
            get
            {
                return this.dataFechamentoFrete;
            }
            set
            {
                if (Nullable.Equals(this.dataFechamentoFrete, value))
                {
                    return;
                }
                // A null date stays null; a value is relabeled Utc without converting its clock
                // time.
                this.dataFechamentoFrete = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
                OnPropertyChanged("DataFechamentoFrete");
            }
        }

        public Int32? NumeroDocumento
        {
            get
            {
                return this.numeroDocumento;
            }
            set
            {
                if (Nullable.Equals(this.numeroDocumento, value))
                {
                    return;
                }
                this.numeroDocumento = value;
                // Raised for the derived text as well, because that text is built from
                // NumeroDocumento and SerieDocumento and has no backing field of its own.
                OnPropertyChanged("NumeroESerieDoDocumento");
                OnPropertyChanged("NumeroDocumento");
            }
        }

        public String SerieDocumento
        {
            get
            {
                return this.serieDocumento;
            }
            set
            {
                if (String.Equals(this.serieDocumento, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.serieDocumento = value;
                // Same paired notification as NumeroDocumento, since the series also feeds the
                // combined text.
                OnPropertyChanged("NumeroESerieDoDocumento");
                OnPropertyChanged("SerieDocumento");
            }
        }

        public string Observacoes
        {
            get { return observacoes; }
            set
            {
                if (String.Equals(observacoes, value, StringComparison.Ordinal))
                {
                    return;
                }
                observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

        public Int32? IdAutorizacaoDePagamento
        {
            get
            {
                return this.idAutorizacaoDePagamento;
            }
            set
            {
                if (Nullable.Equals(this.idAutorizacaoDePagamento, value))
                {
                    return;
                }
                this.idAutorizacaoDePagamento = value;
                OnPropertyChanged("IdAutorizacaoDePagamento");
            }
        }

        public ClassificacaoContabilBO ClassificacaoContabil
        {
            get { return classificacaoContabil; }
            set
            {
                if (classificacaoContabil == value)
                {
                    return;
                }
                classificacaoContabil = value;
                // ValorClassificado is computed from this object's items, so bindings to it need a
                // notification whenever the classification instance is swapped.
                OnPropertyChanged("ValorClassificado");
                OnPropertyChanged("ClassificacaoContabil");
            }
        }

        #endregion //MVVM Properties

        public String NumeroESerieDoDocumento
        {
            get
            {
                String resultado = String.Empty;
                resultado += this.NumeroDocumento.HasValue ? this.NumeroDocumento.Value.ToString() : String.Empty;

                // The separator appears only when both a number and a non-blank series exist: 123
                // with " A " gives "123 / A", no number with "A" gives "A", 123 with "  " gives
                // "123", and neither gives an empty string.
                if (
                    !String.IsNullOrEmpty(resultado)
                    && !String.IsNullOrEmpty(this.SerieDocumento)
                    && this.SerieDocumento.Trim().Length > 0
                )
                {
                    resultado += @" / ";
                }

                // A whitespace-only series trims to empty, so nothing visible is appended.
                resultado += String.IsNullOrEmpty(this.SerieDocumento) ? String.Empty : this.SerieDocumento.Trim();

                return resultado;
            }
        }

        public decimal ValorClassificado
        {
            get
            {
                if (
                    this.ClassificacaoContabil != null
                    && this.ClassificacaoContabil.Itens != null
                )
                {
                    // Only items with an account count: items of 600.00 with an account and 400.00
                    // without sum to 600.00.
                    return
                        this.ClassificacaoContabil.Itens
                        .Where(i => i.IdContaContabil.HasValue)
                        .Sum(i => i.Valor);
                }
                // Zero when there is no classification or no item list, which Valida then reports
                // as an unaccounted freight.
                return 0;
            }
        }

        public static void Copia(ConhecimentoDeTransporteBO origem, ConhecimentoDeTransporteBO destino)
        {
            // A null classification stays null; otherwise the destination receives the
            // classification's own Clona result instead of sharing the source's instance.
            destino.ClassificacaoContabil = origem.ClassificacaoContabil == null ? null : origem.ClassificacaoContabil.Clona();
            destino.DataFechamentoFrete = origem.DataFechamentoFrete;
            destino.IdAutorizacaoDePagamento = origem.IdAutorizacaoDePagamento;
            destino.IdTransportadora = origem.IdTransportadora;
            destino.NomeDaTransportadora = origem.NomeDaTransportadora;
            destino.NomeDoMotorista = origem.NomeDoMotorista;
            destino.NumeroDocumento = origem.NumeroDocumento;
            destino.Observacoes = origem.Observacoes;
            // Weights and amounts are copied as stored and not recomputed, so the destination
            // matches the source even where the stored amounts no longer agree with the weights.
            destino.PesoBruto = origem.PesoBruto;
            destino.PesoLiquido = origem.PesoLiquido;
            destino.PlacaDoVeiculo1 = origem.PlacaDoVeiculo1;
            destino.PlacaDoVeiculo2 = origem.PlacaDoVeiculo2;
            destino.SerieDocumento = origem.SerieDocumento;
            destino.Tara = origem.Tara;
            destino.ValorPorTonelada = origem.ValorPorTonelada;
            destino.ValorTotalBruto = origem.ValorTotalBruto;
            destino.PesoBaseDesconto = origem.PesoBaseDesconto;
            destino.PrecoDesconto = origem.PrecoDesconto;
            destino.ValorDesconto = origem.ValorDesconto;
            destino.ValorTotalLiquido = origem.ValorTotalLiquido;
        }

        public ConhecimentoDeTransporteBO Clona()
        {
            ConhecimentoDeTransporteBO Clone = new ConhecimentoDeTransporteBO();
            Copia(this, Clone);
            return Clone;
        }

        public void CalculaPesoLiquido()
        {
            // Integer subtraction: 45000 − 15000 gives 30000, and a Tara above PesoBruto gives a
            // negative weight, which Valida rejects.
            this.PesoLiquido = this.PesoBruto - this.Tara;
        }

        public void CalculaValorTotalBruto()
        {
            // The int weight is promoted to decimal, multiplied, divided by 1000 and rounded to
            // cents: 30000 × 52.35 = 1570500, then /1000 = 1570.50. Decimal.Round without a mode
            // rounds halves to even, so 2.345 becomes 2.34 and 2.355 becomes 2.36.
            this.ValorTotalBruto = Decimal.Round((this.PesoLiquido * this.ValorPorTonelada) / 1000, 2);
        }

        public void CalculaValorDesconto()
        {
            // Unlike the gross value, the product is not divided by 1000: 30000 × 0.015 gives
            // 450.00, rounded halves-to-even to cents.
            this.ValorDesconto = Decimal.Round(this.PesoBaseDesconto * this.PrecoDesconto, 2);
        }

        public void CalculaValorTotalLiquido()
        {
            // No rounding here because both operands were already rounded to cents: 1570.50 −
            // 450.00 = 1120.50; the result goes negative when the discount exceeds the gross
            // value.
            this.ValorTotalLiquido = this.ValorTotalBruto - this.ValorDesconto;
        }

        public void AtualizaValorContabil()
        {
            // With no classification or no items there is nothing to distribute, so item values
            // stay as they are.
            if (
                this.ClassificacaoContabil == null
                || !this.ClassificacaoContabil.Itens.Any()
            )
            {
                return;
            }

            // A zero ValorTotal cannot serve as the divisor for proportional scaling, where it
            // would throw a DivideByZeroException, so the even split is used instead.
            if (this.ClassificacaoContabil.ValorTotal == 0)
            {
                distribuiValorContabil();
                return;
            }

            distribuiValorContabilProporcionalmente();
        }

        public void Valida(bool validarContabilizacao)
        {
            // Messages accumulate so the caller learns of every failed rule at once rather than
            // only the first.
            StringBuilder erros = new StringBuilder();

            // A carrier id of zero is rejected the same as a missing one.
            if (!this.IdTransportadora.HasValue || this.IdTransportadora == 0)
            {
                erros.AppendLine("Transportadora não informada!");
            }

            // Plates that are null, empty or only spaces and dashes are accepted; any other plate
            // must be exactly 8 characters after trimming, so "ABC-1234" passes and "ABC1234"
            // fails with 7. Replacing dashes with spaces keeps the length and only lets Trim drop
            // leading or trailing dashes.
            if (
                this.PlacaDoVeiculo1 != null
                && this.PlacaDoVeiculo1.Replace('-', ' ').Trim().Length > 0
                && this.PlacaDoVeiculo1.Replace('-', ' ').Trim().Length != 8
            )
            {
                erros.AppendLine("Primeira placa inválida!");
            }

            // Same length rule, applied to the second plate.
            if (
                this.PlacaDoVeiculo2 != null
                && this.PlacaDoVeiculo2.Replace('-', ' ').Trim().Length > 0
                && this.PlacaDoVeiculo2.Replace('-', ' ').Trim().Length != 8
            )
            {
                erros.AppendLine("Segunda placa inválida!");
            }

            if (this.PesoLiquido < 0)
            {
                erros.AppendLine("Peso líquido negativo!");
            }

            // Accounting is checked only when requested and there is a positive net value.
            // A missing classification counts as an unaccounted freight.
            if (
                validarContabilizacao
                && this.ValorTotalLiquido > 0
            )
            {
                // A null item list skips this check, but ValorClassificado is then 0, so the next
                // check reports the freight as unaccounted.
                if (
                    this.ClassificacaoContabil != null
                    && this.ClassificacaoContabil.Itens != null
                    && this.ClassificacaoContabil.Itens
                    .Any(i => !i.IdContaContabil.HasValue)
                )
                {
                    erros.AppendLine("Conta contábil não informada!");
                }

                // ValorClassificado leaves out items without an account: with ValorTotalLiquido
                // 1000.00 and items of 700.00 with an account and 300.00 without, both the
                // missing-account and the mismatch messages are added.
                if (this.ValorClassificado == 0)
                {
                    erros.AppendLine("Frete não contabilizado!");
                }
                else if (this.ValorClassificado != this.ValorTotalLiquido)
                {
                    // Exact decimal comparison, so a difference of one cent fails.
                    erros.AppendLine("Valor contabilizado difere do valor do frete!");
                }
            }

            if (erros.Length > 0)
            {
                // The message holds one line per failure, each ending in a newline.
                throw new Exception(erros.ToString());
            }
        }

        private void distribuiValorContabil()
        {
            // Only reached after AtualizaValorContabil found at least one item, so the division
            // below never has a zero count.
            int qtdeItens = this.ClassificacaoContabil.Itens.Count;

            foreach (ClassificacaoContabilBO.Item item in this.ClassificacaoContabil.Itens)
            {
                // Each item gets the rounded even share: 100.00 over 3 items gives 33.33 each,
                // 99.99 in total, 0.01 short of ValorTotalLiquido.
                item.Valor = Decimal.Round(this.ValorTotalLiquido / qtdeItens, 2);
            }

            // Called with ValorTotalLiquido as the total that the separately rounded shares are
            // measured against.
            this.ClassificacaoContabil.CorrigeDiferencaDeArredondamento(this.ValorTotalLiquido);
        }

        private void distribuiValorContabilProporcionalmente()
        {
            // Read once before the loop, so every item is scaled by the same divisor while item
            // values are being overwritten.
            decimal valorTotalAnterior = this.ClassificacaoContabil.ValorTotal;

            foreach (ClassificacaoContabilBO.Item item in this.ClassificacaoContabil.Itens)
            {
                // Each item keeps its share of the old total: with ValorTotal 100.00 and items of
                // 30.00 and 70.00, a ValorTotalLiquido of 250.00 gives 75.00 and 175.00.
                item.Valor =
                    Decimal.Round(
                        this.ValorTotalLiquido * (item.Valor / valorTotalAnterior),
                        2
                    );
            }

            // Runs after every item has been rounded on its own, with the same target total as the
            // even split.
            this.ClassificacaoContabil.CorrigeDiferencaDeArredondamento(this.ValorTotalLiquido);
        }
	}
}
