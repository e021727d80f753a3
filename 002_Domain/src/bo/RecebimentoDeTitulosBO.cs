/*
 * Holds one receipt of receivables: the per-item receipts, the receivables they settle, the date
 * and account credited, bank references, header totals and one accounting classification each for
 * discount, fine, interest, other additions and exchange variation. Every setter returns early on
 * an unchanged value and otherwise stores it and raises a change notification through the base
 * class. CalculaTotais turns the items into header totals, and Valida reads those totals, so
 * Valida only reflects the items after CalculaTotais has run. Valida gathers every problem into
 * one message and throws a single Exception; each nested ClassificacaoContabil checks itself
 * against a supplied chart-of-accounts list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Domain.dto;
using Domain.entity;
using Domain.type;
 
namespace Domain.bo {
    /// <summary>
    /// Serialized under the contract name DC120 with one-letter member names, so changing any Name
    /// changes the serialized form and stops it matching data written under the old names.
    /// </summary>
    [DataContract(Name = "DC120")]
    public class RecebimentoDeTitulosBO : BusinessObjectBase {
        private bool isConsolidado;
        /// <summary>
        /// Per-item receipts; CalculaTotais and Valida both enumerate them, and LINQ's Sum and
        /// Where throw ArgumentNullException if this is null.
        /// </summary>
        private ExtendedBindingList<RecebimentoDeTitulo> recebimentos;
        /// <summary>
        /// Receivables being settled; Valida needs at least one, since Max over an empty sequence
        /// throws InvalidOperationException, and exactly one whose Id matches each item's
        /// IdContaAReceber.
        /// </summary>
        private List<ContaAReceber> titulosRecebidos;
        private DateTime dataDeRecebimento;
        private int idContaFavorecida;
        private decimal valorDaMovimentacaoFinanceira;
        private string numeroDoDocumentoBancario;
        private string numeroDoCheque;
        private decimal valorPrincipal;
        private decimal valorDosDescontos;
        private decimal valorDaMulta;
        private decimal valorDosJuros;
        private decimal valorDeOutrosAcrescimos;
        private decimal valorDaVariacaoCambial;
        /// <summary>
        /// Net amount derived by CalculaTotais from the other totals, not from the items directly.
        /// </summary>
        private decimal valorParaRecebimento;
        private string numeroDaLiquidacao;
        private string numeroDaDotacao;
        private ClassificacaoContabil classificacaoDesconto;
        private ClassificacaoContabil classificacaoMulta;
        private ClassificacaoContabil classificacaoJuros;
        private ClassificacaoContabil classificacaoOutrosAcrescimos;
        private ClassificacaoContabil classificacaoVariacaoCambial;

        [DataMember(Name = "A")]
        public bool IsConsolidado {
            get { return isConsolidado; }
            set {
                if (isConsolidado == value) {
                    return;
                }
                isConsolidado = value;
                OnPropertyChanged("IsConsolidado");
            }
        }

        /// <summary>
        /// With EmitDefaultValue false a null list is left out of the serialized output and comes
        /// back as null on deserialization.
        /// </summary>
        [DataMember(Name = "B", EmitDefaultValue = false)]
        public ExtendedBindingList<RecebimentoDeTitulo> Recebimentos {
            get { return recebimentos; }
            set {
                // Compares references, so assigning the same list instance raises no notification
                // even if its contents changed, while a different list with equal contents does.
                if ((object)recebimentos == (object)value) {
                    return;
                }
                recebimentos = value;
                OnPropertyChanged("Recebimentos");
            }
        }

        [DataMember(Name = "C", EmitDefaultValue = false)]
        public List<ContaAReceber> TitulosRecebidos {
            get { return titulosRecebidos; }
            set {
                if ((object)titulosRecebidos == (object)value) {
                    return;
                }
                titulosRecebidos = value;
                OnPropertyChanged("TitulosRecebidos");
            }
        }

        [DataMember(Name = "D")]
        public DateTime DataDeRecebimento {
            get { return dataDeRecebimento; }
            set {
                // DateTime equality compares ticks and ignores Kind, so a value with the same
                // ticks but a different Kind is ignored here.
                if (dataDeRecebimento == value) {
                    return;
                }
                // SpecifyKind only relabels the value as UTC without converting it, so 10:00 given
                // as local time is stored as 10:00 UTC.
                dataDeRecebimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeRecebimento");
            }
        }

        [DataMember(Name = "E")]
        public int IdContaFavorecida {
            get { return idContaFavorecida; }
            set {
                if (idContaFavorecida == value) {
                    return;
                }
                idContaFavorecida = value;
                OnPropertyChanged("IdContaFavorecida");
            }
        }

        /// <summary>
        /// Valida compares this with ValorParaRecebimento only when it is greater than zero, so
        /// zero means there is no linked amount to match.
        /// </summary>
        [DataMember(Name = "F")]
        public decimal ValorDaMovimentacaoFinanceira {
            get { return valorDaMovimentacaoFinanceira; }
            set {
                if (valorDaMovimentacaoFinanceira == value) {
                    return;
                }
                valorDaMovimentacaoFinanceira = value;
                OnPropertyChanged("ValorDaMovimentacaoFinanceira");
            }
        }

        [DataMember(Name = "G", EmitDefaultValue = false)]
        public string NumeroDoDocumentoBancario {
            get { return numeroDoDocumentoBancario; }
            set {
                if (numeroDoDocumentoBancario == value) {
                    return;
                }
                numeroDoDocumentoBancario = value;
                OnPropertyChanged("NumeroDoDocumentoBancario");
            }
        }

        [DataMember(Name = "H", EmitDefaultValue = false)]
        public string NumeroDoCheque {
            get { return numeroDoCheque; }
            set {
                if (numeroDoCheque == value) {
                    return;
                }
                numeroDoCheque = value;
                OnPropertyChanged("NumeroDoCheque");
            }
        }

        [DataMember(Name = "I")]
        public decimal ValorPrincipal {
            get { return valorPrincipal; }
            set {
                if (valorPrincipal == value) {
                    return;
                }
                valorPrincipal = value;
                OnPropertyChanged("ValorPrincipal");
            }
        }

        [DataMember(Name = "J")]
        public decimal ValorDosDescontos {
            get { return valorDosDescontos; }
            set {
                if (valorDosDescontos == value) {
                    return;
                }
                valorDosDescontos = value;
                OnPropertyChanged("ValorDosDescontos");
            }
        }

        [DataMember(Name = "K")]
        public decimal ValorDaMulta {
            get { return valorDaMulta; }
            set {
                if (valorDaMulta == value) {
                    return;
                }
                valorDaMulta = value;
                OnPropertyChanged("ValorDaMulta");
            }
        }

        [DataMember(Name = "L")]
        public decimal ValorDosJuros {
            get { return valorDosJuros; }
            set {
                if (valorDosJuros == value) {
                    return;
                }
                valorDosJuros = value;
                OnPropertyChanged("ValorDosJuros");
            }
        }

        [DataMember(Name = "M")]
        public decimal ValorDeOutrosAcrescimos {
            get { return valorDeOutrosAcrescimos; }
            set {
                if (valorDeOutrosAcrescimos == value) {
                    return;
                }
                valorDeOutrosAcrescimos = value;
                OnPropertyChanged("ValorDeOutrosAcrescimos");
            }
        }

        [DataMember(Name = "N")]
        public decimal ValorDaVariacaoCambial {
            get { return valorDaVariacaoCambial; }
            set {
                if (valorDaVariacaoCambial == value) {
                    return;
                }
                valorDaVariacaoCambial = value;
                OnPropertyChanged("ValorDaVariacaoCambial");
            }
        }

        [DataMember(Name = "O")]
        public decimal ValorParaRecebimento {
            get { return valorParaRecebimento; }
            set {
                if (valorParaRecebimento == value) {
                    return;
                }
                valorParaRecebimento = value;
                OnPropertyChanged("ValorParaRecebimento");
            }
        }

        [DataMember(Name = "P", EmitDefaultValue = false)]
        public string NumeroDaLiquidacao {
            get { return numeroDaLiquidacao; }
            set {
                if (numeroDaLiquidacao == value) {
                    return;
                }
                numeroDaLiquidacao = value;
                OnPropertyChanged("NumeroDaLiquidacao");
            }
        }

        [DataMember(Name = "Q", EmitDefaultValue = false)]
        public string NumeroDaDotacao {
            get { return numeroDaDotacao; }
            set {
                if (numeroDaDotacao == value) {
                    return;
                }
                numeroDaDotacao = value;
                OnPropertyChanged("NumeroDaDotacao");
            }
        }

        /// <summary>
        /// Valida checks this classification only when ValorDosDescontos is nonzero; the other four
        /// classifications follow the same rule with their own totals.
        /// </summary>
        [DataMember(Name = "R", EmitDefaultValue = false)]
        public ClassificacaoContabil ClassificacaoDesconto {
            get { return classificacaoDesconto; }
            set {
                if ((object)classificacaoDesconto == (object)value) {
                    return;
                }
                classificacaoDesconto = value;
                OnPropertyChanged("ClassificacaoDesconto");
            }
        }

        [DataMember(Name = "S", EmitDefaultValue = false)]
        public ClassificacaoContabil ClassificacaoMulta {
            get { return classificacaoMulta; }
            set {
                if ((object)classificacaoMulta == (object)value) {
                    return;
                }
                classificacaoMulta = value;
                OnPropertyChanged("ClassificacaoMulta");
            }
        }

        [DataMember(Name = "T", EmitDefaultValue = false)]
        public ClassificacaoContabil ClassificacaoJuros {
            get { return classificacaoJuros; }
            set {
                if ((object)classificacaoJuros == (object)value) {
                    return;
                }
                classificacaoJuros = value;
                OnPropertyChanged("ClassificacaoJuros");
            }
        }

        [DataMember(Name = "U", EmitDefaultValue = false)]
        public ClassificacaoContabil ClassificacaoOutrosAcrescimos {
            get { return classificacaoOutrosAcrescimos; }
            set {
                if ((object)classificacaoOutrosAcrescimos == (object)value) {
                    return;
                }
                classificacaoOutrosAcrescimos = value;
                OnPropertyChanged("ClassificacaoOutrosAcrescimos");
            }
        }

        [DataMember(Name = "V", EmitDefaultValue = false)]
        public ClassificacaoContabil ClassificacaoVariacaoCambial {
            get { return classificacaoVariacaoCambial; }
            set {
                if ((object)classificacaoVariacaoCambial == (object)value) {
                    return;
                }
                classificacaoVariacaoCambial = value;
                OnPropertyChanged("ClassificacaoVariacaoCambial");
            }
        }

        /// <summary>
        /// Sums each component over all items, then nets them. Example: principal 1000, discounts
        /// 50, fine 20, interest 10, other additions 0 and exchange variation -5 give 1000 - 50 +
        /// 20 + 10 + 0 - 5 = 975. ValorParaRecebimento must be set last because it reads the totals
        /// assigned just before it.
        /// </summary>
        public void CalculaTotais() {
            ValorPrincipal = Recebimentos.Sum(c => c.ValorPrincipal);
            ValorDosDescontos = Recebimentos.Sum(c => c.ValorDosDescontos);
            ValorDaMulta = Recebimentos.Sum(c => c.ValorDaMulta);
            ValorDosJuros = Recebimentos.Sum(c => c.ValorDosJuros);
            ValorDeOutrosAcrescimos = Recebimentos.Sum(c => c.ValorDeOutrosAcrescimos);
            ValorDaVariacaoCambial = Recebimentos.Sum(c => c.ValorDaVariacaoCambial);
            ValorParaRecebimento = ValorPrincipal - ValorDosDescontos + ValorDaMulta + ValorDosJuros +
                ValorDeOutrosAcrescimos + ValorDaVariacaoCambial;
        }

        /// <summary>
        /// Runs every check and appends a line per failure instead of stopping at the first, then
        /// throws once with all the text; it returns normally when nothing was appended.
        /// </summary>
        public void Valida(IEnumerable<ContaContabilDTO> contasContabeis) {
            StringBuilder mensagemDeValidacao = new StringBuilder();
            // A receipt date earlier than the newest emission date among the receivables is
            // rejected, so one recent receivable is enough to fail the whole receipt.
            var ultimaDataDeEmissao = TitulosRecebidos.Max(t => t.DataEmissao);
            if (DataDeRecebimento < ultimaDataDeEmissao) {
                mensagemDeValidacao.AppendLine("Data de recebimento inferior à data de emissão!");
            }
            // Tests each item's own net amount, not the header total, so one negative item fails
            // even if the sum is positive.
            var recebimentosNegativos = Recebimentos.Where(recebimento => recebimento.ValorParaRecebimento < 0);
            if (recebimentosNegativos.Any()) {
                mensagemDeValidacao.AppendLine("Recebimento(s) com valor negativo!");
            }
            // Single throws if no receivable or more than one matches an item's Id, and that
            // exception leaves Valida directly instead of becoming a collected message.
            foreach (var recebimento in Recebimentos) {
                var contaAReceber = TitulosRecebidos.Where(t => t.Id == recebimento.IdContaAReceber).Single();
                if (recebimento.ValorPrincipal > contaAReceber.ValorPrincipalAReceber) {
                    mensagemDeValidacao.AppendLine("Valor principal superior ao saldo a receber!");
                    // Stops at the first offending item so the message is added only once, however
                    // many items exceed their balance.
                    break;
                }
            }
            // Zero is taken as no account chosen.
            if (IdContaFavorecida == 0) {
                mensagemDeValidacao.AppendLine("Conta favorecida não informada!");
            }
            // Example: a financial entry of 975 against a ValorParaRecebimento of 975 passes,
            // while 970 adds the mismatch message.
            if (ValorDaMovimentacaoFinanceira > 0 && ValorParaRecebimento != ValorDaMovimentacaoFinanceira) {
                mensagemDeValidacao.AppendLine("Valor da baixa não corresponde ao valor do lançamento financeiro!");
            }
            // Nonzero covers negative totals too. The nested Valida throws on failure, so catching
            // here records its message and lets the remaining classifications still be checked.
            if (ValorDosDescontos != 0) {
                try {
                    ClassificacaoDesconto.Valida(contasContabeis);
                } catch (Exception otherException) {
                    mensagemDeValidacao.Append(otherException.Message);
                }
            }
            if (ValorDaMulta != 0) {
                try {
                    ClassificacaoMulta.Valida(contasContabeis);
                } catch (Exception otherException) {
                    mensagemDeValidacao.Append(otherException.Message);
                }
            }
            if (ValorDosJuros != 0) {
                try {
                    ClassificacaoJuros.Valida(contasContabeis);
                } catch (Exception otherException) {
                    mensagemDeValidacao.Append(otherException.Message);
                }
            }
            if (ValorDeOutrosAcrescimos != 0) {
                try {
                    ClassificacaoOutrosAcrescimos.Valida(contasContabeis);
                } catch (Exception otherException) {
                    mensagemDeValidacao.Append(otherException.Message);
                }
            }
            if (ValorDaVariacaoCambial != 0) {
                try {
                    ClassificacaoVariacaoCambial.Valida(contasContabeis);
                } catch (Exception otherException) {
                    mensagemDeValidacao.AppendLine(otherException.Message);
                }
            }
            // An empty builder means every check passed.
            if (mensagemDeValidacao.Length > 0) {
                throw new Exception(mensagemDeValidacao.ToString());
            }
        }

        /// <summary>
        /// Accounting account plus optional business unit and cost center for one component of the
        /// receipt; Referencia names that component inside the error messages Valida builds.
        /// </summary>
        [DataContract(Name = "DC121")]
        public class ClassificacaoContabil : BusinessObjectBase {
            private string referencia;
            private int idConta;
            private int codigoReduzidoDaConta;
            private string nomeDaConta;
            /// <summary>
            /// Valida takes these requirements from the matching ContaContabilDTO rather than from
            /// this property or ExigeCentroDeCustos.
            /// </summary>
            private bool exigeUnidadeDeNegocio;
            private bool exigeCentroDeCustos;
            /// <summary>
            /// Valida treats both null and 0 as not informed, for this and for IdCentroDeCusto.
            /// </summary>
            private int? idUnidadeDeNegocio;
            private string nomeDaUnidadeDeNegocio;
            private int? idCentroDeCusto;
            private string nomeDoCentroDeCusto;

            [DataMember(Name = "A", EmitDefaultValue = false)]
            public string Referencia {
                get { return referencia; }
                set {
                    if (referencia == value) {
                        return;
                    }
                    referencia = value;
                    OnPropertyChanged("Referencia");
                }
            }

            [DataMember(Name = "B")]
            public int IdConta {
                get { return idConta; }
                set {
                    if (idConta == value) {
                        return;
                    }
                    idConta = value;
                    OnPropertyChanged("IdConta");
                }
            }

            [DataMember(Name = "C")]
            public int CodigoReduzidoDaConta {
                get { return codigoReduzidoDaConta; }
                set {
                    if (codigoReduzidoDaConta == value) {
                        return;
                    }
                    codigoReduzidoDaConta = value;
                    OnPropertyChanged("CodigoReduzidoDaConta");
                }
            }

            [DataMember(Name = "D", EmitDefaultValue = false)]
            public string NomeDaConta {
                get { return nomeDaConta; }
                set {
                    if (nomeDaConta == value) {
                        return;
                    }
                    nomeDaConta = value;
                    OnPropertyChanged("NomeDaConta");
                }
            }

            [DataMember(Name = "E")]
            public bool ExigeUnidadeDeNegocio {
                get { return exigeUnidadeDeNegocio; }
                set {
                    if (exigeUnidadeDeNegocio == value) {
                        return;
                    }
                    exigeUnidadeDeNegocio = value;
                    OnPropertyChanged("ExigeUnidadeDeNegocio");
                }
            }

            [DataMember(Name = "F")]
            public bool ExigeCentroDeCustos {
                get { return exigeCentroDeCustos; }
                set {
                    if (exigeCentroDeCustos == value) {
                        return;
                    }
                    exigeCentroDeCustos = value;
                    OnPropertyChanged("ExigeCentroDeCustos");
                }
            }

            [DataMember(Name = "G", EmitDefaultValue = false)]
            public int? IdUnidadeDeNegocio {
                get { return idUnidadeDeNegocio; }
                set {
                    if (idUnidadeDeNegocio == value) {
                        return;
                    }
                    idUnidadeDeNegocio = value;
                    OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }

            [DataMember(Name = "H", EmitDefaultValue = false)]
            public string NomeDaUnidadeDeNegocio {
                get { return nomeDaUnidadeDeNegocio; }
                set {
                    if (nomeDaUnidadeDeNegocio == value) {
                        return;
                    }
                    nomeDaUnidadeDeNegocio = value;
                    OnPropertyChanged("NomeDaUnidadeDeNegocio");
                }
            }

            [DataMember(Name = "I", EmitDefaultValue = false)]
            public int? IdCentroDeCusto {
                get { return idCentroDeCusto; }
                set {
                    if (idCentroDeCusto == value) {
                        return;
                    }
                    idCentroDeCusto = value;
                    OnPropertyChanged("IdCentroDeCusto");
                }
            }

            [DataMember(Name = "J", EmitDefaultValue = false)]
            public string NomeDoCentroDeCusto {
                get { return nomeDoCentroDeCusto; }
                set {
                    if (nomeDoCentroDeCusto == value) {
                        return;
                    }
                    nomeDoCentroDeCusto = value;
                    OnPropertyChanged("NomeDoCentroDeCusto");
                }
            }

            /// <summary>
            /// The first three checks throw at once (no account, account not in the list, account
            /// not analytic) because the later checks need a valid account; the business-unit and
            /// cost-center checks are collected and thrown together.
            /// </summary>
            public void Valida(IEnumerable<ContaContabilDTO> contasContabeis) {
                StringBuilder mensagemDeValidacao = new StringBuilder();
                if (IdConta == 0) {
                    throw new Exception(string.Format("Conta para {0} não informada!", Referencia));
                }
                // FirstOrDefault takes the first entry with this Id, so duplicates later in the
                // list are ignored; an empty list yields null and fails the next check, so the
                // following Max never sees an empty sequence.
                var contaContabil = contasContabeis
                    .Where(c => c.Id == IdConta)
                    .FirstOrDefault();
                if (contaContabil == null) {
                    throw new Exception(string.Format("A conta informada para {0} não consta no cadastro!", Referencia));
                }
                // Analytic means the account's Grau equals the highest Grau in the whole supplied
                // list. Example: with grades 1 to 5 present, an account of grade 4 is rejected and
                // one of grade 5 passes, so the list passed in decides the threshold.
                var grauMaximoContaContabil = contasContabeis
                    .Select(c => c.Grau)
                    .Max();
                if (contaContabil.Grau < grauMaximoContaContabil) {
                    throw new Exception(string.Format("A conta informada para {0} não é analítica!", Referencia));
                }
                // The rule works both ways: a unit is required when the account demands one and
                // refused when it does not. Example: requirement set with IdUnidadeDeNegocio null
                // or 0 gives the missing message; no requirement with id 7 gives the unnecessary
                // message; a negative id triggers neither.
                if (contaContabil.ExigeUnidadeDeNegocios && (IdUnidadeDeNegocio == null || IdUnidadeDeNegocio == 0)) {
                    mensagemDeValidacao.AppendLine(string.Format("Unidade de negócio para {0} não informada!", Referencia));
                }
                if (!contaContabil.ExigeUnidadeDeNegocios && IdUnidadeDeNegocio != null && IdUnidadeDeNegocio > 0) {
                    mensagemDeValidacao.AppendLine(string.Format("Unidade de negócio desnecessária para {0}!", Referencia));
                }
                // Same two-way rule for the cost center, driven by the account's
                // ExigeCentroDeCustos flag.
                if (contaContabil.ExigeCentroDeCustos && (IdCentroDeCusto == null || IdCentroDeCusto == 0)) {
                    mensagemDeValidacao.AppendLine(string.Format("Centro de custos para {0} não informado!", Referencia));
                }
                if (!contaContabil.ExigeCentroDeCustos && IdCentroDeCusto != null && IdCentroDeCusto > 0) {
                    mensagemDeValidacao.AppendLine(string.Format("Centro de custos desnecessário para {0}!", Referencia));
                }
                if (mensagemDeValidacao.Length > 0) {
                    throw new Exception(mensagemDeValidacao.ToString());
                }
            }
        }
    }
}
