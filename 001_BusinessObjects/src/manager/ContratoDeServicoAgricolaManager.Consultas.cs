/*
 * Loads agricultural service contracts with their supplier and company names, either as a sorted
 * list without operations or as a single contract with its operations. Related rows are read in
 * bulk and matched in memory, and the names are set through SetTransientProperties before any
 * sorting that depends on them.
 */
namespace BusinessObjects.manager
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using BusinessObjects.dataContext;
    using Domain.entity;

    public partial class ContratoDeServicoAgricolaManager
    {
        /// <summary>
        /// All contracts with supplier and company names, ordered by supplier and contract number;
        /// the operations are not loaded.
        /// </summary>
        public List<ContratoDeServicoAgricola> Lista()
        {
            AppDataContext wu = WorkingUnit.GetDb();

            var contratos = wu.GetTable<ContratoDeServicoAgricola>().ToList();
            // Suppliers are fetched only for the ids the contracts reference, while companies are
            // read in full.
            var idsFornecedores = contratos.Select(c => c.IdFornecedor).Distinct().ToList();
            var fornecedores = wu.GetTable<ClienteFornecedorEntity>().Where(f => idsFornecedores.Contains(f.Id)).ToList();
            var empresas = wu.GetTable<Empresa>().ToList();

            foreach (var contrato in contratos)
            {
                // A supplier or company that is not found is passed as null.
                contrato.SetTransientProperties(fornecedores.FirstOrDefault(f => f.Id == contrato.IdFornecedor),
                                                empresas.FirstOrDefault(e => e.Id == contrato.IdEmpresa));
            }

            // Sorting runs in memory after the names are assigned, because it orders by the
            // supplier name set above.
            return contratos.OrderBy(c => c.NomeDoFornecedor).ThenBy(c => c.NumeroContrato).ToList();
        }

        /// <summary>
        /// The contract with its names and its operations; null when no contract has this id.
        /// </summary>
        public ContratoDeServicoAgricola Consulta(int idContrato)
        {
            AppDataContext wu = WorkingUnit.GetDb();

            // SingleOrDefault gives null when the id is absent, handled just below.
            var contrato = wu.GetTable<ContratoDeServicoAgricola>().SingleOrDefault(c => c.Id == idContrato);
            if (contrato == null)
                return null;

            contrato.SetTransientProperties(wu.GetTable<ClienteFornecedorEntity>().SingleOrDefault(f => f.Id == contrato.IdFornecedor),
                                            wu.GetTable<Empresa>().SingleOrDefault(e => e.Id == contrato.IdEmpresa));

            // Only this contract's operations are read; agricultural operations and crops are read
            // in full for matching.
            var operacoes = wu.GetTable<OperacaoDeContratoDeServicoAgricola>().Where(o => o.IdContratoDeServicoAgricola == contrato.Id).ToList();
            var operacoesAgricolas = wu.GetTable<OperacaoAgricola>().ToList();
            var culturas = wu.GetTable<Cultura>().ToList();

            // A new list is assigned each time, so the operations always reflect what is stored at
            // this call.
            contrato.OperacoesDeServico = new BindingList<OperacaoDeContratoDeServicoAgricola>();
            foreach (var operacao in operacoes)
            {
                // Each operation gets its parent contract plus its agricultural operation and
                // crop, or null when either id matches nothing.
                operacao.SetTransientProperties(contrato,
                                                operacoesAgricolas.FirstOrDefault(o => o.Id == operacao.IdOperacaoAgricola),
                                                culturas.FirstOrDefault(c => c.Id == operacao.IdCultura));
                contrato.OperacoesDeServico.Add(operacao);
            }

            return contrato;
        }
    }
}
