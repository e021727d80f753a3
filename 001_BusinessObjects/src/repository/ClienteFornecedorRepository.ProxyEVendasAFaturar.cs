/*
 * Returns client and supplier list rows for the clients that have sales not yet billed.
 * ListaClientesComVendasAFaturar only builds a filtered client query.
 * montaClientesFornecedoresProxy adds the lookup joins and runs that query as one database query.
 * Both build on the same Db context, so the filter and the joins are composed before anything
 * executes.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public partial class ClienteFornecedorRepository
    {
        /// <summary>
        /// List rows with the municipality, state and ledger account names, by name.
        /// </summary>
        private List<ClienteFornecedorProxy> montaClientesFornecedoresProxy(IQueryable<ClienteFornecedorEntity> queryBase)
        {
            // Each join is a left join through DefaultIfEmpty, so clients with no municipality or
            // account still appear with null names. The state is reached through the municipality,
            // so a client with no municipality also gets a null state.
            var query = from c in queryBase
                        join municipio in Db.GetTable<Municipio>() on c.IdMunicipio equals municipio.Id into municipios
                        from municipio in municipios.DefaultIfEmpty()
                        join uf in Db.GetTable<UnidadeDaFederacao>() on municipio.IdEstado equals uf.Id into ufs
                        from uf in ufs.DefaultIfEmpty()
                        join contaCliente in Db.GetTable<ContaContabil>() on c.IdContaCliente equals (int?)contaCliente.Id into contasCliente
                        from contaCliente in contasCliente.DefaultIfEmpty()
                        join contaFornecedor in Db.GetTable<ContaContabil>() on c.IdContaFornecedor equals (int?)contaFornecedor.Id into contasFornecedor
                        from contaFornecedor in contasFornecedor.DefaultIfEmpty()
                        orderby c.Nome
                        select new ClienteFornecedorProxy
                        {
                            // CpfCnpj holds the CNPJ when Juridica is true and the CPF otherwise.
                            // Situacao is the text "Ativo" or "Inativo" taken from the flag.
                            Id = c.Id,
                            TimeStamp = c.TimeStamp,
                            Nome = c.Nome,
                            NomeFantasia = c.NomeFantasia,
                            CpfCnpj = c.Juridica ? c.Cnpj : c.Cpf,
                            SiglaDaUnidadeDaFederacao = uf == null ? null : uf.Sigla,
                            IdContaContabilCliente = c.IdContaCliente,
                            IdContaContabilFornecedor = c.IdContaFornecedor,
                            NomeDoMunicipio = municipio == null ? null : municipio.Nome,
                            Telefone = c.Telefone,
                            Email = c.Email,
                            Situacao = c.Ativo ? "Ativo" : "Inativo",
                            NomeContaContabilCliente = contaCliente == null ? null : contaCliente.Nome,
                            NomeContaContabilFornecedor = contaFornecedor == null ? null : contaFornecedor.Nome
                        };

            // Nothing runs against the database until this line; the caller's filter, the joins
            // and the ordering by name then execute together.
            return query.ToList();
        }
        /// <summary>
        /// The clients with outgoing invoices (sales) of the agricultural year not yet billed in an
        /// invoice (fatura).
        /// </summary>
        public List<ClienteFornecedorProxy> ListaClientesComVendasAFaturar(int idAnoAgricola)
        {
            // idsFaturadas stays an unexecuted query, so the test runs as a subquery in the
            // database. A sale counts as billed when its id is the IdOrigem of any "NF DE SAÍDA"
            // invoice item.
            var idsFaturadas = Db.GetTable<ItemDeFaturaEntity>().Where(i => i.TipoDeOrigem == "NF DE SAÍDA").Select(i => i.IdOrigem);

            // The sales are queried inside the predicate: LINQ to SQL refuses a captured query that itself captures a query
            // ("Queries with local collections are not supported").
            return montaClientesFornecedoresProxy(Db.GetTable<ClienteFornecedorEntity>().Where(c => Db.GetTable<NotaFiscalDeSaidaEntity>()
                .Any(n => n.IdCliente == c.Id && n.IdAnoAgricola == idAnoAgricola && !idsFaturadas.Contains(n.Id))));
        }
    }
}
