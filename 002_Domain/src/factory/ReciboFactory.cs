using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.constants;
using Domain.dto;

namespace Domain.factory
{
    /// <summary>
    /// Builds a payment receipt from a financial movement, filling the placeholders of a document
    /// template with the movement, its company and the documents of the bills it paid.
    /// </summary>
    public class ReciboFactory
    {
        public Recibo CriaRecibo(MovimentacaoFinanceiraBO movimentacao, ModeloDeDocumento modelo, ILookup<int, OrigemDeContaAPagarDTO> origens)
        {
            Recibo recibo = new Recibo();

            recibo.DataDeEmissao = movimentacao.Data;
            recibo.Valor = movimentacao.Valor;
            recibo.Origem = OrigensDeRecibos.MovimentacaoFinanceira;
            recibo.IdOrigem = movimentacao.Id;
            // A movement that pays several suppliers carries no supplier (0), so its receipt has
            // none either.
            recibo.IdFornecedor = movimentacao.IdClienteFornecedor == 0 ? (int?)null : movimentacao.IdClienteFornecedor;
            recibo.Texto = montaTexto(movimentacao, modelo, origens);

            return recibo;
        }

        private string montaTexto(MovimentacaoFinanceiraBO movimentacao, ModeloDeDocumento modelo, ILookup<int, OrigemDeContaAPagarDTO> origens)
        {
            EmpresaBO empresa = movimentacao.Empresa;

            // Same rule as the payment notice: the address placeholder must not stay in the text.
            if (modelo.Texto.Contains("[Endereco do Emitente]") && empresa.EnderecoDaSede == null)
                throw new Exception(string.Format("Endereço da sede não consta no cadastro da empresa {0}", empresa.Nome));

            string result = modelo.Texto;

            result = result.Replace("[Data do Pagamento]", movimentacao.Data.ToString("dd/MM/yyyy"));
            result = result.Replace("[Nome do Emitente]", empresa.RazaoSocial);
            if (empresa.EnderecoDaSede != null)
                result = result.Replace("[Endereco do Emitente]", empresa.EnderecoDaSede.EnderecoComMunicipioEstadoECep);
            result = result.Replace("[Nome do Favorecido]", movimentacao.NomeFavorecido);
            result = result.Replace("[Valor Total]", movimentacao.Valor.ToString("#,##0.00"));
            result = result.Replace("[Numero do Documento]", movimentacao.NumeroDoDocumento);

            if (result.Contains("[Detalhes dos Titulos Pagos]"))
                result = result.Replace("[Detalhes dos Titulos Pagos]", montaDetalhesDosTitulosPagos(movimentacao.PagamentosDeTitulos, origens));

            return result;
        }

        /// <summary>
        /// The origin documents of every bill paid by the movement, ordered by document number
        /// and joined with ", ". Bills with no origins add nothing.
        /// </summary>
        private string montaDetalhesDosTitulosPagos(IEnumerable<PagamentoDeTituloBO> pagamentos, ILookup<int, OrigemDeContaAPagarDTO> origens)
        {
            var documentos = pagamentos
                .SelectMany(p => origens[p.IdContaAPagar].OrderBy(o => o.NumeroDocumento))
                .Select(o => o.DescricaoDoDocumento)
                .Where(d => d.Length > 0)
                .ToList();

            return string.Join(", ", documentos);
        }
    }
}
