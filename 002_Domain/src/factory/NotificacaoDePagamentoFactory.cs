/*
 * Turns a payment batch into one HTML e-mail notification per supplier. CriaNotificacoes groups
 * the batch payments by supplier id and the batch origins by payable id, then pairs each group
 * with its Favorecido entry. It fills the notification's dates, payment method and total, and
 * passes everything to montaTexto, which substitutes the bracketed placeholders of the e-mail
 * template. When the template asks for title details, montaDetalhesDosTitulosPagos builds a table
 * from the header and row templates. Suppliers with no Favorecido entry get no notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.dto;
using RENRAVO.Infra.TypeExtension;
using Pagamento = Domain.bo.PagamentoDeTitulosBO.Pagamento;
using Favorecido = Domain.bo.PagamentoDeTitulosBO.Favorecido;

namespace Domain.factory
{
    public class NotificacaoDePagamentoFactory
    {
        /// <summary>
        /// Opens the details table and its header row but leaves the table unclosed;
        /// montaDetalhesDosTitulosPagos appends the rows and the closing tag.
        /// </summary>
        private string CabecalhoDaTabelaDePagamentos
        {
            get
            {
                string result = string.Empty;
                result += "<table style='font-family: Calibri,Tahoma, Arial; font-size: 11pt; padding: 4; padding-bottom: 0; border-collapse: collapse'>";
                result += "<tr>";
                result += "<td style='text-align:center; border: 1px solid black; padding: 4px'>Documento</td>";
                result += "<td style='text-align:center; border: 1px solid black; padding: 4px'>Vencimento</td>";
                result += "<td style='text-align:center; border: 1px solid black; padding: 4px'>Valor</td>";
                result += "</tr>";
                return result;
            }
        }

        /// <summary>
        /// Row template whose {Documento}, {Vencimento} and {Valor} tokens are replaced once per
        /// payment. Each read builds a fresh copy.
        /// </summary>
        private string LinhaDaTabelaDePagamentos
        {
            get
            {
                string result = string.Empty;
                result += "<tr>";
                result += "<td style='text-align:left; border: 1px solid black; padding: 4px 48px 4px 16px'>{Documento}</td>";
                result += "<td style='text-align:center; border: 1px solid black; padding: 4px 48px 4px 48px'>{Vencimento}</td>";
                result += "<td style='text-align:right; border: 1px solid black; padding: 4px 48px 4px 48px'>{Valor}</td>";
                result += "</tr>";
                return result;
            }
        }

        public List<NotificacaoDePagamentoBO> CriaNotificacoes(PagamentoDeTitulosBO lote, ModeloDeEmail modeloDeEmail, EmpresaBO empresa)
        {
            List<NotificacaoDePagamentoBO> resultado = new List<NotificacaoDePagamentoBO>();

            // ToLookup never creates an empty group, so First() below always finds a payment.
            var pagamentosPorFornecedor = lote.Pagamentos.ToLookup(p => p.IdFornecedor);
            var origensPorContaAPagar = lote.Origens.ToLookup(o => o.IdContaAPagar);

            foreach (var pagamentosDoFavorecido in pagamentosPorFornecedor)
            {
                // Only the first Favorecido with a matching id is used. A supplier with none is
                // skipped without an error.
                Favorecido favorecido = lote.Favorecidos.FirstOrDefault(f => f.IdFornecedor == pagamentosDoFavorecido.First().IdFornecedor);
                if (favorecido != null)
                {
                    NotificacaoDePagamentoBO notificacao = new NotificacaoDePagamentoBO();
                    notificacao.Email = favorecido.Email;
                    notificacao.DataDoEnvio = DateTime.Now;
                    notificacao.DataDoPagamento = lote.DataDePagamento;
                    // A cheque number is appended after the method. For example, "Cheque" and
                    // "001234" give "Cheque 001234". When there is no cheque number, the method is
                    // used alone.
                    notificacao.FormaDePagamento = lote.NumeroDoCheque == null 
                        ? lote.FormaDePagamento
                        : string.Format("{0} {1}", lote.FormaDePagamento, lote.NumeroDoCheque);
                    notificacao.IdEmpresa = empresa.Id;
                    notificacao.IdFornecedor = favorecido.IdFornecedor;
                    notificacao.IdModeloDoRecibo = lote.IdModeloDoRecibo;
                    // The total is the sum of ValorParaPagamento over this supplier's payments
                    // only.
                    notificacao.ValorTotal = pagamentosDoFavorecido.Sum(p => p.ValorParaPagamento);
                    notificacao.Texto = montaTexto(notificacao, pagamentosDoFavorecido, modeloDeEmail, empresa, favorecido.Nome, origensPorContaAPagar);
                    resultado.Add(notificacao);
                }
            }
            return resultado;
        }

        private string montaTexto(NotificacaoDePagamentoBO notificacao, IEnumerable<Pagamento> pagamentosDoFavorecido, ModeloDeEmail modelo, EmpresaBO empresa, 
            string nomeDoFavorecido, ILookup<int, OrigemDeContaAPagarDTO> origens)
        {
            // Runs before any text is built, so a template that needs the address fails with the
            // company name instead of leaving the placeholder unreplaced.
            if(modelo.Texto.Contains("[Endereco do Emitente]") && empresa.EnderecoDaSede == null)
                throw new Exception(string.Format("Endereço da sede não consta no cadastro da empresa {0}", empresa.Nome));
            
            string result = "<body style='font-family: Calibri,Tahoma, Arial; font-size: 11pt'>" + modelo.Texto;
            // Newlines are converted before the placeholders are substituted, so only the
            // template's own line breaks become <br/>. Line breaks inside substituted values are
            // left as they are.
            result = result.Replace("\n", "<br/>");

            // The "/" in this custom format is the current culture's date separator, and the
            // number formats below also follow the current culture.
            result = result.Replace("[Data do Pagamento]", string.Format("<b>{0}</b>", notificacao.DataDoPagamento.ToString("dd/MM/yyyy")));
            result = result.Replace("[Nome do Emitente]", empresa.RazaoSocial);
            result = result.Replace("[Nome do Favorecido]", nomeDoFavorecido);
            result = result.Replace("[Valor Total]", string.Format("<b>{0}</b>", notificacao.ValorTotal.ToString("#,##0.00")));
            if (empresa.EnderecoDaSede != null)
                result = result.Replace("[Endereco do Emitente]", empresa.EnderecoDaSede.EnderecoComMunicipioEstadoECep);
            // The method is lowercased, so "Cheque 001234" appears as "cheque 001234".
            result = result.Replace("[Forma de Pagamento]", string.Format("<b>{0}</b>", notificacao.FormaDePagamento.ToLower()));
            
            // The table, and the origin lookups it needs, are built only when the template
            // contains this placeholder.
            if (result.Contains("[Detalhes dos Titulos Pagos]"))
                result = result.Replace("[Detalhes dos Titulos Pagos]", montaDetalhesDosTitulosPagos(pagamentosDoFavorecido, origens));

            result += "</body>";
            return result;
        }

        /// <summary>
        /// Produces the header, then one row per payment in input order, then the closing tag.
        /// </summary>
        private string montaDetalhesDosTitulosPagos(IEnumerable<Pagamento> pagamentosDoFavorecido, ILookup<int, OrigemDeContaAPagarDTO> origens)
        {
            string result = CabecalhoDaTabelaDePagamentos;

            foreach (Pagamento pagamento in pagamentosDoFavorecido)
            {
                // A lookup returns an empty sequence for an unknown key, so a payment without
                // origins gets an empty document cell. Otherwise its descriptions are sorted by
                // document number and joined with <br/>.
                var lista = origens[pagamento.IdContaAPagar]
                    .OrderBy(o => o.NumeroDocumento)
                    .Select(o => o.DescricaoDoDocumento)
                    .ToList();
                string documento = lista.FromList("<br/>");
                
                // Each appended row has its tokens replaced before the next row is added. When
                // Replace runs over the whole string, the only tokens left are those of the new
                // row.
                result += LinhaDaTabelaDePagamentos;
                result = result.Replace("{Documento}", documento);
                result = result.Replace("{Vencimento}", pagamento.DataVencimento.ToString("dd/MM/yyyy"));
                result = result.Replace("{Valor}", pagamento.ValorParaPagamento.ToString("#,##0.00"));
            }
            result += "</table>";
            return result;
        }
    }
}
