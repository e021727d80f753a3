/*
 * Supplies the payment-method labels as string constants and, through Formas, an ordered list of
 * them. The value stored and shown is the label text itself, with its accents and spaces.
 */
using System.Collections.Generic;

namespace Domain.constants
{

    public class FormaDePagamento
    {
        public const string Internet = "Internet";
        public const string Dinheiro = "Dinheiro";
        public const string Cheque = "Cheque";
        public const string DepositoEmContaCorrente = "Depósito em conta corrente";
        public const string TedDoc = "TED/DOC";
        public const string BoletoBancario = "Boleto bancário";
        public const string GerenciadorFinanceiro = "Gerenciador financeiro";
        public const string Cnab = "CNAB";
        public const string Outra = "Outra";
        public const string Adiantamento = "Adiantamento";
        public const string DebitoEmConta = "Débito em conta";
        public const string CartaoDeCredito = "Cartão de crédito";
        public const string CartaoDeDebito = "Cartão de débito";
        public const string Cartorio = "Cartório";
        public const string DepositoEmJuizo = "Depósito em juízo";

        /// <summary>
        /// Builds a new 14-item list on every read, so a caller may add to, remove from or sort its
        /// copy without affecting any other caller. The order is not declaration order: Cnab comes
        /// after CartaoDeDebito, Outra is kept last, and Adiantamento is not in the list.
        /// </summary>
        public static List<string> Formas
        {
            get
            {
                return new List<string>
                           {
                               Internet,
                               Dinheiro,
                               Cheque,
                               DepositoEmContaCorrente,
                               TedDoc,
                               BoletoBancario,
                               GerenciadorFinanceiro,
                               DebitoEmConta,
                               CartaoDeCredito,
                               CartaoDeDebito,
                               Cnab,
                               Cartorio,
                               DepositoEmJuizo,
                               Outra
                           };
            }
        }
    }

}
