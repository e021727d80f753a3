/*
 * Turns a payment-remittance object into one fixed-width text file. It writes a file header line,
 * then, for each batch, a batch header, one line per detail and a batch trailer, and finally a
 * file trailer. Each line is built by appending zero-padded numbers, right-padded text and literal
 * filler blocks in a fixed order, so a field's position depends only on the order of the appends
 * and on every earlier value having its expected width. Money passes through decimalParaCentavos
 * and dates are written as ddMMyyyy. Lines are separated by AppendLine, and the file trailer gets
 * no line break after it.
 */
using System;
using System.Linq;
using System.Text;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace Domain.service
{
    public class RemessaDePagamentosSerializer
    {
        /// <summary>
        /// Counts and codes such as CodigoDoLote, NumeroDoRegistro and QuantidadeDeRegistros are
        /// copied from the object as given, so the caller must fill them in consistently
        /// beforehand. Numeric ToString masks pad with zeros but never cut, so a number with more
        /// digits than its mask widens the line. PadRight also only pads, so text longer than its
        /// width shifts every later field on that line.
        /// </summary>
        public string SerializaCnab240(RemessaDePagamentosBO remessa)
        {
            // http://www.bb.com.br/site/empresas/solucao/pagamentos-e-recebimentos/pagamentos-a-fornecedores-de-bens-e-servicos/arquivo-remessa-pagamentos-a-fornecedores/

            var sb = new StringBuilder();
            
            
            /*************************************** HEADER DO ARQUIVO ***************************************/
            
            string linha = string.Empty;
            // The fixed parts of this header add up to 239 characters, so the line is 240 wide
            // when DigitoVerificadorDaConta is exactly one character.
            linha += remessa.Cabecalho.CodigoDoBanco.ToString("000");
            linha += remessa.Cabecalho.CodigoDoLote.ToString("0000");
            linha += remessa.Cabecalho.TipoDeRegistro.ToString("0");
            linha += new String(' ', 6);
            linha += remessa.Cabecalho.VersaoDoLayout.ToString("000");
            linha += remessa.Cabecalho.TipoDeInscricaoDaEmpresa.ToString("0");
            linha += remessa.Cabecalho.InscricaoDaEmpresa.ToString("00000000000000");
            linha += new String(' ', 20);
            linha += remessa.Cabecalho.CodigoDaAgencia.ToString("00000");
            linha += new String(' ', 1);
            linha += remessa.Cabecalho.NumeroDaContaCorrente.ToString("000000000000");
            linha += new String(' ', 1);
            linha += remessa.Cabecalho.DigitoVerificadorDaConta;
            linha += remessa.Cabecalho.NomeDaEmpresa.PadRight(30);
            linha += remessa.Cabecalho.NomeDoBanco.PadRight(30);
            linha += new String(' ', 10);
            linha += remessa.Cabecalho.CodigoRemessaRetorno.ToString("0");
            // Date and time come from the same DateTime, so both describe one instant:
            // day-month-year without separators, then the 24-hour time.
            linha += remessa.Cabecalho.DataEHoraDaGeracao.ToString("ddMMyyyy");
            linha += remessa.Cabecalho.DataEHoraDaGeracao.ToString("HHmmss");
            linha += new String('0', 9);
            linha += remessa.Cabecalho.DensidadeDeGravacao.ToString("00000");
            linha += new String(' ', 69);
            
            sb.AppendLine(linha);
            
            
            /********************************** HEADER E DETALHES DE CADA LOTE **********************************/
            
            foreach(RemessaDePagamentosBO.LoteDeTitulosType loteAtual in remessa.LotesDeTitulos)
            {
                // Counting TipoDeOperacao as one character, the fixed parts add up to 237
                // characters, so the batch header is 240 wide with a one-character
                // DigitoVerificadorDaConta and a two-character SiglaDoEstado.
                linha = string.Empty;
                linha += loteAtual.Cabecalho.CodigoDoBanco.ToString("000");
                linha += loteAtual.Cabecalho.CodigoDoLote.ToString("0000");
                linha += loteAtual.Cabecalho.TipoDeRegistro.ToString("0");
                linha += loteAtual.Cabecalho.TipoDeOperacao.Truncate(1);
                linha += loteAtual.Cabecalho.TipoDePagamento.ToString("00");
                linha += loteAtual.Cabecalho.FormaDePagamento.ToString("00");
                linha += loteAtual.Cabecalho.VersaoDoLayout.ToString("000");
                linha += new String(' ', 1);
                linha += loteAtual.Cabecalho.TipoDeInscricaoDaEmpresa.ToString("0");
                linha += loteAtual.Cabecalho.InscricaoDaEmpresa.ToString("00000000000000");
                linha += new String(' ', 20);
                linha += loteAtual.Cabecalho.CodigoDaAgencia.ToString("00000");
                linha += new String(' ', 1);
                linha += loteAtual.Cabecalho.NumeroDaContaCorrente.ToString("000000000000");
                linha += new String(' ', 1);
                linha += loteAtual.Cabecalho.DigitoVerificadorDaConta;
                linha += loteAtual.Cabecalho.NomeDaEmpresa.PadRight(30);
                linha += loteAtual.Cabecalho.FinalidadeDoLote.PadRight(30);
                linha += loteAtual.Cabecalho.Historico.PadRight(10);
                linha += loteAtual.Cabecalho.EnderecoDaEmpresa.PadRight(30);
                linha += loteAtual.Cabecalho.NumeroDoLocal.ToString("00000");
                linha += loteAtual.Cabecalho.ComplementoDoEndereco.PadRight(15);
                linha += loteAtual.Cabecalho.NomeDaCidade.PadRight(20);
                linha += loteAtual.Cabecalho.Cep.ToString("00000000");
                linha += loteAtual.Cabecalho.SiglaDoEstado;
                linha += new String(' ', 8);
                linha += new String(' ', 10);
                
                sb.AppendLine(linha);
                
                // Detail lines come out in the order of loteAtual.Detalhes, and each carries the
                // NumeroDoRegistro stored on it; nothing is renumbered here.
                foreach(RemessaDePagamentosBO.LoteDeTitulosType.DetalheType detalheAtual in loteAtual.Detalhes)
                {
                    linha = string.Empty;
                    // The fixed parts of a detail line add up to 195 characters, so the line
                    // reaches 240 when Segmento is one character and CodigoDeBarras is 44.
                    linha += detalheAtual.CodigoDoBanco.ToString("000");
                    linha += detalheAtual.CodigoDoLote.ToString("0000");
                    linha += detalheAtual.TipoDeRegistro.ToString("0");
                    linha += detalheAtual.NumeroDoRegistro.ToString("00000");
                    linha += detalheAtual.Segmento;
                    linha += detalheAtual.TipoDeMovimento.ToString("000");
                    linha += detalheAtual.CodigoDeBarras; // Funciona para título tipo 'C' (Convêncio de pagamento) ou para o tipo 'O' (Outros)
                    linha += detalheAtual.NomeDoFavorecido.Truncate(30).PadRight(30);
                    linha += detalheAtual.DataDeVencimento.ToString("ddMMyyyy");
                    // Each amount becomes whole cents in 15 digits. For example, 1234.56 becomes
                    // 123456 and prints as 000000000123456.
                    linha += decimalParaCentavos(detalheAtual.ValorNominalDoTitulo).ToString("000000000000000");
                    linha += decimalParaCentavos(detalheAtual.ValorDosDescontos).ToString("000000000000000");
                    linha += decimalParaCentavos(detalheAtual.ValorDosAcrescimos).ToString("000000000000000");
                    linha += detalheAtual.DataDePagamento.ToString("ddMMyyyy");
                    linha += decimalParaCentavos(detalheAtual.ValorDoPagamento).ToString("000000000000000");
                    linha += new String('0', 15);
                    linha += detalheAtual.SeuNumero.PadRight(20);
                    linha += new String(' ', 13);
                    linha += new String(' ', 15);
                    linha += new String(' ', 10);
                    
                    sb.AppendLine(linha);
                }
                
                // The batch trailer adds up to exactly 240 characters: 3+4+1+9+6+18+18+171+10.
                linha = string.Empty;
                linha += loteAtual.Rodape.CodigoDoBanco.ToString("000");
                linha += loteAtual.Rodape.CodigoDoLote.ToString("0000");
                linha += loteAtual.Rodape.TipoDeRegistro.ToString("0");
                linha += new string(' ', 9);
                linha += loteAtual.Rodape.QuantidadeDeRegistros.ToString("000000");
                // The batch total is written to 18 digits, in cents kept as a decimal.
                linha += decimalParaCentavos(loteAtual.Rodape.ValorDosPagamentos).ToString("000000000000000000");
                linha += new String('0', 18);
                linha += new String(' ', 171);
                linha += new String(' ', 10);
                
                sb.AppendLine(linha);
            }
            
            
            /*************************************** TRAILLER DO ARQUIVO ***************************************/
            
            linha = string.Empty;
            // The file trailer adds up to exactly 240 characters: 3+4+1+9+6+6+211.
            linha += remessa.Rodape.CodigoDoBanco.ToString("000");
            linha += remessa.Rodape.CodigoDoLote.ToString("0000");
            linha += remessa.Rodape.TipoDeRegistro.ToString("0");
            linha += new string(' ', 9);
            linha += remessa.Rodape.QuantidadeDeLotes.ToString("000000");
            linha += remessa.Rodape.QuantidadeDeRegistros.ToString("000000");
            linha += new String(' ', 211);

            // Append rather than AppendLine is used here, so the returned text ends right after
            // the trailer, with no line break.
            sb.Append(linha);

            return sb.ToString();
        }

        /// <summary>
        /// Rounds to cents the same way as decimalParaCentavos, then converts to int. The explicit
        /// decimal-to-int conversion throws OverflowException once the cents exceed int.MaxValue,
        /// which happens for values above 21474836.47.
        /// </summary>
        public int decimalParaInteiro(decimal valor)
        {
            var valorArredondado = decimal.Round(valor*100, 0);
            return (int) valorArredondado;
        }

        /// <summary>
        /// decimal.Round without a MidpointRounding argument rounds halves to even. For example,
        /// 0.125 gives 12.5 and becomes 12, while 0.135 gives 13.5 and becomes 14.
        /// </summary>
        private static decimal decimalParaCentavos(decimal valor)
        {
            return decimal.Round(valor*100, 0);
        }
    }
}
