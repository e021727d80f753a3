/*
 * Extends the query of title receipts it is given with joins, runs them as one database query, and
 * returns the receipts with their receivable title and display fields copied onto each. The client
 * comes through the title; the current account and financial movement come through the receipt.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public partial class RecebimentoDeTituloDAO
    {
        /// <summary>
        /// Inner join with the received title, which gives client, crop year, due date, document and
        /// installment; left joins with the client, current account and financial movement.
        /// </summary>
        private List<RecebimentoDeTitulo> montaRecebimentos(IQueryable<RecebimentoDeTitulo> pagamentos)
        {
            var query = from pagamento in pagamentos
                        join titulo in db.GetTable<ContaAReceber>() on pagamento.IdContaAReceber equals titulo.Id
                        join fornecedor in db.GetTable<ClienteFornecedorEntity>() on titulo.IdCliente equals fornecedor.Id into fornecedores
                        from fornecedor in fornecedores.DefaultIfEmpty()
                        join contaCorrente in db.GetTable<ContaCorrente>() on pagamento.IdContaCorrente equals (int?)contaCorrente.Id into contasCorrentes
                        from contaCorrente in contasCorrentes.DefaultIfEmpty()
                        join movimentacao in db.GetTable<MovimentacaoFinanceira>() on pagamento.IdMovimentacaoFinanceira equals (int?)movimentacao.Id into movimentacoes
                        from movimentacao in movimentacoes.DefaultIfEmpty()
                        select new
                        {
                            pagamento,
                            titulo,
                            nomeDoFornecedor = fornecedor.Nome,
                            descricaoDaContaCorrente = contaCorrente.Nome,
                            situacaoDaMovimentacao = movimentacao.Situacao
                        };
            var lista = new List<RecebimentoDeTitulo>();
            foreach (var row in query)
            {
                // The receipt objects returned by the query are changed in place and added to the
                // list.
                var pagamento = row.pagamento;
                pagamento.Titulo = row.titulo;
                pagamento.IdCliente = row.titulo.IdCliente;
                pagamento.IdAnoAgricola = row.titulo.IdAnoAgricola;
                pagamento.NomeDoCliente = row.nomeDoFornecedor;
                pagamento.DataVencimento = row.titulo.DataVencimento;
                pagamento.NumeroDocumento = row.titulo.NumeroDocumento;
                pagamento.NumeroParcela = row.titulo.NumeroParcela;
                pagamento.DescricaoDaContaCorrente = row.descricaoDaContaCorrente;
                pagamento.SituacaoDaMovimentacaoFinanceira = row.situacaoDaMovimentacao;
                lista.Add(pagamento);
            }
            return lista;
        }
    }
}
