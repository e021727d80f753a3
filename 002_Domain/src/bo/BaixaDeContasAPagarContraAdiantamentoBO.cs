/*
 * Models the settlement of payable titles against an advance account. The object carries the
 * settlement date, the company and advance-account identifiers, one Baixa per title being settled,
 * the ContaAPagar titles themselves, and five ClassificacaoContabil entries for discount, fine,
 * interest, other additions and exchange variation. Baixa entries are linked to titles through
 * IdContaAPagar matching ContaAPagar.Id. The expected order is to fill Baixas, TitulosABaixar and
 * the classifications, call Valida with the chart of accounts, and only then call AtualizaTitulos,
 * which writes each line's amounts onto its title. Property setters skip equal values and
 * otherwise raise OnPropertyChanged.
 */
namespace Domain.bo
{
    using dto;
    using Domain.entity;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Linq;
    using global::System.Runtime.Serialization;
    using global::System.Text;
    using global::System.Threading.Tasks;

    /// <summary>
    /// The contract and member names are the serialized identity. Renaming a C# property keeps the
    /// wire format, but changing any Name value breaks compatibility with data already serialized
    /// under the old names.
    /// </summary>
    [DataContract(Name = "DC108")]
    public class BaixaDeContasAPagarContraAdiantamentoBO : BusinessObjectBase
    {

        #region Campos

        private DateTime dataDaBaixa;
        /// <summary>
        /// One entry per settlement line. Each entry must reference a title in
        /// titulosASeremBaixados by IdContaAPagar, and both Valida and AtualizaTitulos rely on that
        /// pairing.
        /// </summary>
        private BindingList<Baixa> baixas;
        /// <summary>
        /// These are the titles that AtualizaTitulos changes in place. Their Id values must be
        /// unique, because AtualizaTitulos builds a dictionary keyed on Id.
        /// </summary>
        private List<ContaAPagar> titulosASeremBaixados;
        private int idEmpresa;
        private int idContaDeAdiantamento;
        private int idTitularDaContaDeAdiantamento;
        private int idContaContabilVinculadaAosAdiantamentos;
        /// <summary>
        /// Each of the five classifications holds the accounting destination of one kind of
        /// adjustment. Valida checks a classification only when the matching total across all
        /// Baixas is nonzero.
        /// </summary>
        private ClassificacaoContabil classificacaoDesconto;
        private ClassificacaoContabil classificacaoMulta;
        private ClassificacaoContabil classificacaoJuros;
        private ClassificacaoContabil classificacaoOutrosAcrescimos;
        private ClassificacaoContabil classificacaoVariacaoCambial;

        #endregion

        #region Proeriedades

        [DataMember(Name = "A")]
        public BindingList<Baixa> Baixas
        {
            get
            {
                return baixas;
            }
            set
            {
                // This is a reference comparison. Assigning another list with the same content
                // still raises the notification, while adding to or removing from the current list
                // raises nothing here.
                if (baixas == value)
                {
                    return;
                }
                baixas = value;
                OnPropertyChanged("Baixas");
            }
        }

        [DataMember(Name = "B")]
        public List<ContaAPagar> TitulosABaixar
        {
            get
            {
                return titulosASeremBaixados;
            }
            set
            {
                if (titulosASeremBaixados == value)
                {
                    return;
                }
                titulosASeremBaixados = value;
                OnPropertyChanged("TitulosABaixar");
            }
        }

        [DataMember(Name = "C")]
        public DateTime DataDaBaixa
        {
            get
            {
                return dataDaBaixa;
            }
            set
            {
                // DateTime.Equals compares ticks only. A value with the same clock time but a
                // different Kind is treated as unchanged, so the stored Kind stays as it was.
                if (DateTime.Equals(dataDaBaixa, value))
                {
                    return;
                }
                // SpecifyKind relabels the value as UTC without shifting it: 10:00 local stays
                // 10:00 and is then flagged Utc. A date stored through this setter therefore
                // always carries Utc kind.
                dataDaBaixa = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDaBaixa");
            }
        }

        [DataMember(Name = "D")]
        public int IdEmpresa
        {
            get
            {
                return idEmpresa;
            }
            set
            {
                if (idEmpresa == value)
                {
                    return;
                }
                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        [DataMember(Name = "E")]
        public int IdContaDeAdiantamento
        {
            get
            {
                return idContaDeAdiantamento;
            }
            set
            {
                if (idContaDeAdiantamento == value)
                {
                    return;
                }
                idContaDeAdiantamento = value;
                OnPropertyChanged("IdContaDeAdiantamento");
            }
        }

        [DataMember(Name = "F")]
        public int IdTitularDaContaDeAdiantamento
        {
            get
            {
                return idTitularDaContaDeAdiantamento;
            }
            set
            {
                if (idTitularDaContaDeAdiantamento == value)
                {
                    return;
                }
                idTitularDaContaDeAdiantamento = value;
                OnPropertyChanged("IdTitularDaContaDeAdiantamento");
            }
        }

        [DataMember(Name = "G")]
        public int IdContaContabilVinculadaAosAdiantamentos
        {
            get
            {
                return idContaContabilVinculadaAosAdiantamentos;
            }
            set
            {
                if (idContaContabilVinculadaAosAdiantamentos == value)
                {
                    return;
                }
                idContaContabilVinculadaAosAdiantamentos = value;
                OnPropertyChanged("IdContaContabilVinculadaAosAdiantamentos");
            }
        }

        [DataMember(Name = "H", EmitDefaultValue = false)]
        public ClassificacaoContabil ClassificacaoDesconto
        {
            get
            {
                return classificacaoDesconto;
            }
            set
            {
                if (classificacaoDesconto == value)
                {
                    return;
                }
                classificacaoDesconto = value;
                // IdsCentrosDeCustos is computed from the five classifications, so replacing any
                // of them also notifies bindings of that derived list.
                OnPropertyChanged("IdsCentrosDeCustos");
                OnPropertyChanged("ClassificacaoDesconto");
            }
        }

        [DataMember(Name = "I", EmitDefaultValue = false)]
        public ClassificacaoContabil ClassificacaoMulta
        {
            get
            {
                return classificacaoMulta;
            }
            set
            {
                if (classificacaoMulta == value)
                {
                    return;
                }
                classificacaoMulta = value;
                OnPropertyChanged("IdsCentrosDeCustos");
                OnPropertyChanged("ClassificacaoMulta");
            }
        }

        [DataMember(Name = "J", EmitDefaultValue = false)]
        public ClassificacaoContabil ClassificacaoJuros
        {
            get
            {
                return classificacaoJuros;
            }
            set
            {
                if (classificacaoJuros == value)
                {
                    return;
                }
                classificacaoJuros = value;
                OnPropertyChanged("IdsCentrosDeCustos");
                OnPropertyChanged("ClassificacaoJuros");
            }
        }

        [DataMember(Name = "K", EmitDefaultValue = false)]
        public ClassificacaoContabil ClassificacaoOutrosAcrescimos
        {
            get
            {
                return classificacaoOutrosAcrescimos;
            }
            set
            {
                if (classificacaoOutrosAcrescimos == value)
                {
                    return;
                }
                classificacaoOutrosAcrescimos = value;
                OnPropertyChanged("IdsCentrosDeCustos");
                OnPropertyChanged("ClassificacaoOutrosAcrescimos");
            }
        }

        [DataMember(Name = "L", EmitDefaultValue = false)]
        public ClassificacaoContabil ClassificacaoVariacaoCambial
        {
            get
            {
                return classificacaoVariacaoCambial;
            }
            set
            {
                if (classificacaoVariacaoCambial == value)
                {
                    return;
                }
                classificacaoVariacaoCambial = value;
                OnPropertyChanged("IdsCentrosDeCustos");
                OnPropertyChanged("ClassificacaoVariacaoCambial");
            }
        }

        /// <summary>
        /// The list is rebuilt on every read and never stored. It collects the cost-centre id of
        /// each classification that has one and then removes duplicates. All five classifications
        /// must be set, because each one is dereferenced. Example: discount and interest both on
        /// centre 7 and fine on centre 9 give 7, 7, 9 before Distinct and 7, 9 after. With no
        /// centres the result is an empty list.
        /// </summary>
        public List<int> IdsCentrosDeCustos
        {
            get
            {
                var idsCentrosDeCustos = new List<int>();
                if (ClassificacaoDesconto.IdCentroDeCusto != null)
                {
                    idsCentrosDeCustos.Add(ClassificacaoDesconto.IdCentroDeCusto.Value);
                }
                if (ClassificacaoMulta.IdCentroDeCusto != null)
                {
                    idsCentrosDeCustos.Add(ClassificacaoMulta.IdCentroDeCusto.Value);
                }
                if (ClassificacaoJuros.IdCentroDeCusto != null)
                {
                    idsCentrosDeCustos.Add(ClassificacaoJuros.IdCentroDeCusto.Value);
                }
                if (ClassificacaoOutrosAcrescimos.IdCentroDeCusto != null)
                {
                    idsCentrosDeCustos.Add(ClassificacaoOutrosAcrescimos.IdCentroDeCusto.Value);
                }
                if (ClassificacaoVariacaoCambial.IdCentroDeCusto != null)
                {
                    idsCentrosDeCustos.Add(ClassificacaoVariacaoCambial.IdCentroDeCusto.Value);
                }
                if (idsCentrosDeCustos.Any())
                {
                    idsCentrosDeCustos = idsCentrosDeCustos.Select(c => c).Distinct().ToList();
                }
                return idsCentrosDeCustos;
            }
        }

        #endregion

        #region Operações

        /// <summary>
        /// Checks the whole settlement and reports every problem at once. Each rule appends a line
        /// to msgEx, and a single Exception carrying all the lines is thrown at the end; when every
        /// rule passes, nothing happens. contasContabeis is the chart of accounts handed to each
        /// classification's Valida. permitirPagamentoAnteriorAEmissao switches off the comparison
        /// with the titles' issue dates.
        /// </summary>
        public void Valida(IEnumerable<ContaContabilDTO> contasContabeis, bool permitirPagamentoAnteriorAEmissao)
        {
            var msgEx = new StringBuilder();
            // An unset date is still DateTime.MinValue, and that is how a missing date is
            // detected.
            if (DataDaBaixa == DateTime.MinValue)
            {
                msgEx.AppendLine("Data da baixa inválida!");
            }
            // The issue-date comparison runs only when a date was actually set, so a missing date
            // yields just the message above.
            if (!permitirPagamentoAnteriorAEmissao && DataDaBaixa > DateTime.MinValue)
            {
                // The date is compared with the latest issue date among all titles, so one date
                // must be on or after every title's issue date. Example: with titles issued on the
                // 3rd and the 10th, a settlement on the 5th is rejected.
                var dataMaximaEmissaoTitulos = TitulosABaixar.Max(t => t.DataEmissao);
                if (DataDaBaixa < dataMaximaEmissaoTitulos)
                {
                    msgEx.AppendLine("Data da baixa anterior à data de emissão!");
                }
            }
            // Only strictly negative net amounts are rejected. A line whose ValorParaPagamento is
            // exactly zero passes.
            var baixasZeradasNegativas = Baixas.Where(p => p.ValorParaPagamento < 0);
            if (baixasZeradasNegativas.Any())
            {
                msgEx.AppendLine("Baixa(s) com valor negativo!");
            }
            // Each line's principal must not exceed the title's open principal.
            foreach (var pagamento in Baixas)
            {
                // Single requires exactly one title with the line's id. Otherwise it throws
                // immediately, and that exception is not collected into msgEx.
                var titulo = TitulosABaixar.Where(t => t.Id == pagamento.IdContaAPagar).Single();

                // Example: a title principal of 1000 with 600 already paid leaves 400 open. A line
                // with principal 450 is rejected, and a line with 400 is accepted.
                if (pagamento.ValorPrincipal > titulo.ValorPrincipal - titulo.ValorPrincipalPago)
                {
                    msgEx.AppendLine("Valor principal superior ao saldo a baixar!");
                    // The loop stops at the first offending line, so only one such message is
                    // reported however many lines exceed their balance.
                    break;
                }
            }

            // The totals are signed sums. Lines whose amounts cancel out to zero skip the
            // classification check, so a classification is validated only when its kind of
            // adjustment adds up to something.
            var totalDosDescontos = Baixas.Sum(c => c.ValorDosDescontos);
            if (totalDosDescontos != 0)
            {
                // The classification throws on its first blocking problem or with its own
                // collected lines. Catching here folds that text into this method's message
                // instead of stopping the remaining checks.
                try
                {
                    ClassificacaoDesconto.Valida(contasContabeis);
                }
                catch (Exception ex)
                {
                    msgEx.AppendLine(ex.Message);
                }
            }

            var totalDaMulta = Baixas.Sum(c => c.ValorDaMulta);
            if (totalDaMulta != 0)
            {
                try
                {
                    ClassificacaoMulta.Valida(contasContabeis);
                }
                catch (Exception ex)
                {
                    msgEx.AppendLine(ex.Message);
                }
            }

            var totalDosJuros = Baixas.Sum(c => c.ValorDosJuros);
            if (totalDosJuros != 0)
            {
                try
                {
                    ClassificacaoJuros.Valida(contasContabeis);
                }
                catch (Exception ex)
                {
                    msgEx.AppendLine(ex.Message);
                }
            }

            var totalDeOutrosAcrescimos = Baixas.Sum(c => c.ValorDeOutrosAcrescimos);
            if (totalDeOutrosAcrescimos != 0)
            {
                try
                {
                    ClassificacaoOutrosAcrescimos.Valida(contasContabeis);
                }
                catch (Exception ex)
                {
                    msgEx.AppendLine(ex.Message);
                }
            }

            var totalDaVariacaoCambial = Baixas.Sum(c => c.ValorDaVariacaoCambial);
            if (totalDaVariacaoCambial != 0)
            {
                try
                {
                    ClassificacaoVariacaoCambial.Valida(contasContabeis);
                }
                catch (Exception ex)
                {
                    msgEx.AppendLine(ex.Message);
                }
            }

            // An empty builder means every rule passed.
            if (msgEx.Length > 0)
            {
                throw new Exception(msgEx.ToString());
            }
        }

        /// <summary>
        /// Applies each settlement line to its title in place and repeats none of Valida's checks
        /// except the title lookup, so run it after Valida has passed. Lines are processed in
        /// order, and several lines for the same title accumulate onto it.
        /// </summary>
        public void AtualizaTitulos()
        {
            // ToDictionary throws ArgumentException if two titles share an Id, and it does so
            // before any title is changed.
            Dictionary<int, ContaAPagar> dict = TitulosABaixar.ToDictionary(t => t.Id);
            foreach (var p in Baixas)
            {
                // A line whose title is absent stops the loop with this message. Titles handled by
                // earlier lines keep the changes already made to them.
                if (!dict.ContainsKey(p.IdContaAPagar))
                {
                    throw new Exception(string.Format("Título {0} não encontrado!", p.IdContaAPagar));
                }

                ContaAPagar t = dict[p.IdContaAPagar];

                // Atualiza os valores pagos e a data
                t.ValorDaMulta += p.ValorDaMulta;
                t.ValorDeOutrosAcrescimos += p.ValorDeOutrosAcrescimos;
                t.ValorDosDescontos += p.ValorDosDescontos;
                t.ValorDosJurosPagos += p.ValorDosJuros;
                // Paid interest grows by ValorDosJuros, while the provisioned interest drops by
                // ValorBaixaProvisaoJuros. These are two separate amounts of the line, and Valor
                // below includes both balances.
                t.ValorDosJurosProvisionados -= p.ValorBaixaProvisaoJuros;
                // Exchange variation is copied only while the title has none. A later line for a
                // title that already has a variation leaves that figure unchanged, although
                // ValorDaVariacaoCambialPaga below still adds every line's amount.
                if (t.ValorDaVariacaoCambial == 0 && p.ValorDaVariacaoCambial != 0)
                {
                    t.ValorDaVariacaoCambial = p.ValorDaVariacaoCambial;
                }

                // Recomputes the title total from its updated parts. Example: principal 1000,
                // accumulated discounts 50, provisioned interest 30 reduced by 10 to 20, paid
                // interest 10, fine 20, other additions 5 and no variation give 1000 - 50 + 20 +
                // 10 + 20 + 5 = 1005.
                t.Valor = t.ValorPrincipal - t.ValorDosDescontos + t.ValorDosJurosProvisionados + t.ValorDosJurosPagos + t.ValorDaMulta + t.ValorDeOutrosAcrescimos + t.ValorDaVariacaoCambial;

                // ValorPago grows by the line's net amount (principal minus discounts plus
                // additions). The principal and each adjustment are also tracked separately in the
                // fields that follow.
                t.ValorPago += p.ValorParaPagamento;
                t.ValorPrincipalPago += p.ValorPrincipal;
                t.ValorDaMultaPaga += p.ValorDaMulta;
                t.ValorDeOutrosAcrescimosPagos += p.ValorDeOutrosAcrescimos;
                t.ValorDaVariacaoCambialPaga += p.ValorDaVariacaoCambial;
                t.ValorDosDescontosAplicados += p.ValorDosDescontos;
                // Every settled title receives the same date, the settlement date held by this
                // object.
                t.DataDoUltimoPagamento = DataDaBaixa;
            }
        }

        #endregion

        #region Classes Embutidas

        /// <summary>
        /// One settlement line: the amounts to apply to a single title, plus descriptive fields for
        /// the supplier, document, installment and the IdAnoAgricola value.
        /// </summary>
        [DataContract(Name = "DC109")]
        public class Baixa : BusinessObjectBase
        {

            #region Campos

            private int idContaAPagar;
            private DateTime dataVencimento;
            private string numeroDocumento;
            private string numeroParcela;
            private decimal valorPrincipal;
            private decimal valorDosJuros;
            private decimal valorDaMulta;
            private decimal valorDeOutrosAcrescimos;
            private decimal valorDaVariacaoCambial;
            private decimal valorDosDescontos;
            private decimal valorBaixaProvisaoJuros;
            private int idFornecedor;
            private string nomeDoFornecedor;
            private int idAnoAgricola;

            #endregion

            #region Propriedades

            [DataMember(Name = "A")]
            public int IdContaAPagar
            {
                get { return idContaAPagar; }
                set
                {
                    if (idContaAPagar == value)
                    {
                        return;
                    }
                    idContaAPagar = value;
                    OnPropertyChanged("IdContaAPagar");
                }
            }

            [DataMember(Name = "B")]
            public DateTime DataVencimento
            {
                get { return dataVencimento; }
                set
                {
                    // Unlike DataDaBaixa, the due date is stored with whatever Kind it was given.
                    if (DateTime.Equals(dataVencimento, value))
                    {
                        return;
                    }
                    dataVencimento = value;
                    OnPropertyChanged("DataVencimento");
                }
            }

            [DataMember(Name = "C")]
            public string NumeroDocumento
            {
                get { return numeroDocumento; }
                set
                {
                    if (string.Equals(numeroDocumento, value))
                    {
                        return;
                    }
                    numeroDocumento = value;
                    OnPropertyChanged("NumeroDocumento");
                }
            }

            [DataMember(Name = "D")]
            public string NumeroParcela
            {
                get { return numeroParcela; }
                set
                {
                    if (string.Equals(numeroParcela, value))
                    {
                        return;
                    }
                    numeroParcela = value;
                    OnPropertyChanged("NumeroParcela");
                }
            }

            [DataMember(Name = "E")]
            public decimal ValorPrincipal
            {
                get { return valorPrincipal; }
                set
                {
                    if (Decimal.Equals(valorPrincipal, value))
                    {
                        return;
                    }
                    valorPrincipal = value;
                    // Every amount that feeds ValorParaPagamento also notifies that derived total,
                    // so bound views refresh the net amount.
                    OnPropertyChanged("ValorParaPagamento");
                    OnPropertyChanged("ValorPrincipal");
                }
            }

            [DataMember(Name = "F")]
            public decimal ValorDosJuros
            {
                get { return valorDosJuros; }
                set
                {
                    if (Decimal.Equals(valorDosJuros, value))
                    {
                        return;
                    }
                    valorDosJuros = value;
                    OnPropertyChanged("ValorParaPagamento");
                    OnPropertyChanged("ValorDosJuros");
                }
            }

            [DataMember(Name = "G")]
            public decimal ValorDaMulta
            {
                get { return valorDaMulta; }
                set
                {
                    if (Decimal.Equals(valorDaMulta, value))
                    {
                        return;
                    }
                    valorDaMulta = value;
                    OnPropertyChanged("ValorParaPagamento");
                    OnPropertyChanged("ValorDaMulta");
                }
            }

            [DataMember(Name = "H")]
            public decimal ValorDeOutrosAcrescimos
            {
                get { return valorDeOutrosAcrescimos; }
                set
                {
                    if (Decimal.Equals(valorDeOutrosAcrescimos, value))
                    {
                        return;
                    }
                    valorDeOutrosAcrescimos = value;
                    OnPropertyChanged("ValorParaPagamento");
                    OnPropertyChanged("ValorDeOutrosAcrescimos");
                }
            }

            [DataMember(Name = "I")]
            public decimal ValorDaVariacaoCambial
            {
                get { return valorDaVariacaoCambial; }
                set
                {
                    if (Decimal.Equals(valorDaVariacaoCambial, value))
                    {
                        return;
                    }
                    valorDaVariacaoCambial = value;
                    OnPropertyChanged("ValorParaPagamento");
                    OnPropertyChanged("ValorDaVariacaoCambial");
                }
            }

            [DataMember(Name = "J")]
            public decimal ValorDosDescontos
            {
                get { return valorDosDescontos; }
                set
                {
                    if (Decimal.Equals(valorDosDescontos, value))
                    {
                        return;
                    }
                    valorDosDescontos = value;
                    OnPropertyChanged("ValorParaPagamento");
                    OnPropertyChanged("ValorDosDescontos");
                }
            }

            /// <summary>
            /// This amount is not part of ValorParaPagamento, so its setter notifies only itself.
            /// AtualizaTitulos uses it to reduce the title's provisioned interest.
            /// </summary>
            [DataMember(Name = "K")]
            public decimal ValorBaixaProvisaoJuros
            {
                get { return valorBaixaProvisaoJuros; }
                set
                {
                    if (Decimal.Equals(valorBaixaProvisaoJuros, value))
                    {
                        return;
                    }
                    valorBaixaProvisaoJuros = value;
                    OnPropertyChanged("ValorBaixaProvisaoJuros");
                }
            }

            [DataMember(Name = "L")]
            public int IdFornecedor
            {
                get { return idFornecedor; }
                set
                {
                    if (idFornecedor == value)
                    {
                        return;
                    }
                    idFornecedor = value;
                    OnPropertyChanged("IdFornecedor");
                }
            }

            [DataMember(Name = "M")]
            public string NomeDoFornecedor
            {
                get { return nomeDoFornecedor; }
                set
                {
                    if (string.Equals(nomeDoFornecedor, value))
                    {
                        return;
                    }
                    nomeDoFornecedor = value;
                    OnPropertyChanged("NomeDoFornecedor");
                }
            }

            [DataMember(Name = "N")]
            public int IdAnoAgricola
            {
                get { return idAnoAgricola; }
                set
                {
                    if (idAnoAgricola == value)
                    {
                        return;
                    }
                    idAnoAgricola = value;
                    OnPropertyChanged("IdAnoAgricola");
                }
            }

            /// <summary>
            /// Net amount of the line, computed on each read. Example: principal 1000, discounts
            /// 50, fine 20, interest 10, variation 0 and other additions 5 give 985. Valida rejects
            /// a value below zero, and AtualizaTitulos adds it to the title's ValorPago.
            /// </summary>
            public decimal ValorParaPagamento
            {
                get
                {
                    return ValorPrincipal
                        - ValorDosDescontos
                        + ValorDaMulta
                        + ValorDosJuros
                        + ValorDaVariacaoCambial
                        + ValorDeOutrosAcrescimos;
                }
            }

            #endregion
        }

        /// <summary>
        /// Accounting destination for one kind of adjustment: the account, plus an optional
        /// business unit and cost centre. Referencia names the adjustment in error messages. The
        /// Exige flags are carried here, but Valida decides from the flags of the looked-up
        /// ContaContabilDTO.
        /// </summary>
        [DataContract(Name = "DC110")]
        public class ClassificacaoContabil : BusinessObjectBase
        {

            #region Campos

            private string referencia;
            private int idConta;
            private int codigoReduzidoDaConta;
            private string nomeDaConta;
            private bool exigeUnidadeDeNegocio;
            private bool exigeCentroDeCustos;
            private int? idUnidadeDeNegocio;
            private string nomeDaUnidadeDeNegocio;
            private int? idCentroDeCusto;
            private string nomeDoCentroDeCusto;

            #endregion

            #region Propriedades

            [DataMember(Name = "A")]
            public string Referencia
            {
                get { return referencia; }
                set
                {
                    if (string.Equals(referencia, value))
                    {
                        return;
                    }
                    referencia = value;
                    OnPropertyChanged("Referencia");
                }
            }

            [DataMember(Name = "B")]
            public int IdConta
            {
                get { return idConta; }
                set
                {
                    if (idConta == value)
                    {
                        return;
                    }
                    idConta = value;
                    OnPropertyChanged("IdConta");
                }
            }

            [DataMember(Name = "C")]
            public int CodigoReduzidoDaConta
            {
                get
                {
                    return codigoReduzidoDaConta;
                }
                set
                {
                    if (codigoReduzidoDaConta == value)
                    {
                        return;
                    }
                    codigoReduzidoDaConta = value;
                    OnPropertyChanged("CodigoReduzidoDaConta");
                }
            }

            [DataMember(Name = "D")]
            public string NomeDaConta
            {
                get
                {
                    return nomeDaConta;
                }
                set
                {
                    if (string.Equals(nomeDaConta, value))
                    {
                        return;
                    }
                    nomeDaConta = value;
                    OnPropertyChanged("NomeDaConta");
                }
            }

            [DataMember(Name = "E")]
            public bool ExigeUnidadeDeNegocio
            {
                get
                {
                    return exigeUnidadeDeNegocio;
                }
                set
                {
                    if (exigeUnidadeDeNegocio == value)
                    {
                        return;
                    }
                    exigeUnidadeDeNegocio = value;
                    OnPropertyChanged("ExigeUnidadeDeNegocio");
                }
            }

            [DataMember(Name = "F")]
            public bool ExigeCentroDeCustos
            {
                get
                {
                    return exigeCentroDeCustos;
                }
                set
                {
                    if (exigeCentroDeCustos == value)
                    {
                        return;
                    }
                    exigeCentroDeCustos = value;
                    OnPropertyChanged("ExigeCentroDeCustos");
                }
            }

            /// <summary>
            /// With EmitDefaultValue false, a null id is left out of the serialized form and reads
            /// back as null.
            /// </summary>
            [DataMember(Name = "G", EmitDefaultValue = false)]
            public int? IdUnidadeDeNegocio
            {
                get
                {
                    return idUnidadeDeNegocio;
                }
                set
                {
                    if (idUnidadeDeNegocio == value)
                    {
                        return;
                    }
                    idUnidadeDeNegocio = value;
                    OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }

            [DataMember(Name = "H", EmitDefaultValue = false)]
            public string NomeDaUnidadeDeNegocio
            {
                get
                {
                    return nomeDaUnidadeDeNegocio;
                }
                set
                {
                    if (string.Equals(nomeDaUnidadeDeNegocio, value))
                    {
                        return;
                    }
                    nomeDaUnidadeDeNegocio = value;
                    OnPropertyChanged("NomeDaUnidadeDeNegocio");
                }
            }

            [DataMember(Name = "I", EmitDefaultValue = false)]
            public int? IdCentroDeCusto
            {
                get
                {
                    return idCentroDeCusto;
                }
                set
                {
                    if (idCentroDeCusto == value)
                    {
                        return;
                    }
                    idCentroDeCusto = value;
                    OnPropertyChanged("IdCentroDeCusto");
                }
            }

            [DataMember(Name = "J", EmitDefaultValue = false)]
            public string NomeDoCentroDeCusto
            {
                get
                {
                    return nomeDoCentroDeCusto;
                }
                set
                {
                    if (string.Equals(nomeDoCentroDeCusto, value))
                    {
                        return;
                    }
                    nomeDoCentroDeCusto = value;
                    OnPropertyChanged("NomeDoCentroDeCusto");
                }
            }

            #endregion

            /// <summary>
            /// Validates this classification against the chart of accounts. The first three checks
            /// throw at once, because the later ones need a known analytic account. The
            /// business-unit and cost-centre checks are collected and thrown together. msgEx is
            /// created before the early checks but is used only by the later ones.
            /// </summary>
            public void Valida(IEnumerable<ContaContabilDTO> contasContabeis)
            {
                var msgEx = new StringBuilder();
                // Zero is the unset value of IdConta.
                if (IdConta == 0)
                {
                    throw new Exception(string.Format("Conta para {0} não informada!", Referencia));
                }

                // The account is looked up by id in the supplied list only. An id absent from that
                // list is reported as not registered, even if it exists elsewhere.
                var contaDto = contasContabeis
                    .Where(c => c.Id == IdConta)
                    .FirstOrDefault();

                if (contaDto == null)
                {
                    throw new Exception(string.Format("A conta informada para {0} não consta no cadastro!", Referencia));
                }

                // An account counts as analytic only when its Grau equals the highest Grau in the
                // supplied list. Example: with levels 1 to 5 present, a level 4 account is
                // rejected and a level 5 account passes.
                var grauMaximo = contasContabeis.Select(c => c.Grau).Max();
                if (contaDto.Grau < grauMaximo)
                {
                    throw new Exception(string.Format("A conta informada para {0} não é analítica!", Referencia));
                }

                // A business unit is required only when the account asks for one and not for a
                // cost centre. When both are required, only the cost centre is checked for
                // presence. Null and 0 both count as not given.
                if (contaDto.ExigeUnidadeDeNegocios && !contaDto.ExigeCentroDeCustos)
                {
                    if (IdUnidadeDeNegocio == null || IdUnidadeDeNegocio == 0)
                    {
                        msgEx.AppendLine(string.Format("Unidade de negócio para {0} não informada!", Referencia));
                    }
                }

                // When the account takes no business unit, any positive id is reported as
                // unnecessary. Null, 0 or a negative id pass.
                if (!contaDto.ExigeUnidadeDeNegocios)
                {
                    if (IdUnidadeDeNegocio != null)
                    {
                        if (IdUnidadeDeNegocio > 0)
                        {
                            msgEx.AppendLine(string.Format("Unidade de negócio desnecessária para {0}!", Referencia));
                        }
                    }
                }

                // The cost centre follows the same pair of rules: it is reported when required and
                // missing, or when given but not accepted by the account.
                if (contaDto.ExigeCentroDeCustos)
                {
                    if (IdCentroDeCusto == null || IdCentroDeCusto == 0)
                    {
                        msgEx.AppendLine(string.Format("Centro de custos para {0} não informado!", Referencia));
                    }
                }

                if (!contaDto.ExigeCentroDeCustos)
                {
                    if (IdCentroDeCusto != null)
                    {
                        if (IdCentroDeCusto > 0)
                        {
                            msgEx.AppendLine(string.Format("Centro de custos desnecessário para {0}!", Referencia));
                        }
                    }
                }

                if (msgEx.Length > 0)
                {
                    throw new Exception(msgEx.ToString());
                }
            }
        }

        #endregion

        #region ConstrutoresEFabricasEstaticas

        /// <summary>
        /// Fields start at their defaults, so Baixas, TitulosABaixar and all five classifications
        /// are null until assigned. The lists must be set before Valida or AtualizaTitulos runs,
        /// and the classifications before IdsCentrosDeCustos is read.
        /// </summary>
        public BaixaDeContasAPagarContraAdiantamentoBO() :
            base()
        {

        }

        #endregion
    }
}
