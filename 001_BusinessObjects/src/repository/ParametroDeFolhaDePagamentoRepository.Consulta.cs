/*
 * Loads one payroll setting by id and fills its account code, account name and supplier name by
 * joining the ledger account and supplier tables.
 */
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class ParametroDeFolhaDePagamentoRepository
    {
        /// <summary>
        /// The setting with its account and supplier names, as in Lista; null when there is none.
        /// </summary>
        public ParametroDeFolhaDePagamento Consulta(int id)
        {
            // The id filter comes first, so at most one setting row enters the joins. Both joins
            // are inner, so a setting whose account or supplier row is missing also gives null,
            // the same as an unknown id.
            return Db.GetTable<ParametroDeFolhaDePagamentoEntity>()
                .Where(parametro => parametro.Id == id)
                .Join(Db.GetTable<ContaContabil>(), parametro => parametro.IdContaContabil, conta => conta.Id,
                    (parametro, conta) => new { parametro, conta })
                .Join(Db.GetTable<ClienteFornecedorEntity>(), h => h.parametro.IdFornecedor, fornecedor => fornecedor.Id,
                    (h, fornecedor) => new ParametroDeFolhaDePagamento {
                        CodigoReduzidoDaContaContabil = h.conta.CodigoReduzido, Id = h.parametro.Id,
                        IdContaContabil = h.parametro.IdContaContabil, IdFornecedor = h.parametro.IdFornecedor,
                        NomeDaContaContabil = h.conta.Nome, NomeDoFornecedor = fornecedor.Nome,
                        TimeStamp = h.parametro.TimeStamp
                    })
                .FirstOrDefault();
        }
    }
}
