/*
 * Saves and deletes ContratoDeServicoAgricola records through the LINQ to SQL context from
 * WorkingUnit.GetDb, keeping each contract's operation rows matched to its OperacoesDeServico
 * collection. Salva inserts a new contract or attaches an existing one, replaces its operation
 * rows, submits, and returns what Consulta gives for the contract Id.
 */
namespace BusinessObjects.manager
{
	using BusinessObjects.dataContext;
	using Domain.entity;
    using System.Collections.Generic;
    using System.Data.Linq;
    using System.Linq;

    public partial class ContratoDeServicoAgricolaManager
    {
        public Domain.entity.ContratoDeServicoAgricola Salva(Domain.entity.ContratoDeServicoAgricola contrato)
        {
            AppDataContext wu = WorkingUnit.GetDb();

            // An Id of 0 marks a contract not yet stored; any other value takes the update path.
            if (contrato.Id == 0)
            {
                wu.GetTable<Domain.entity.ContratoDeServicoAgricola>().InsertOnSubmit(contrato);
                // The contract is submitted before its operations are queued so that contrato.Id
                // holds the key assigned on insert; the operations are then written by the final
                // SubmitChanges.
                wu.SubmitChanges();

                // salve as operacoes de contrato
                foreach (OperacaoDeContratoDeServicoAgricola operacao in contrato.OperacoesDeServico)
                {
                    operacao.IdContratoDeServicoAgricola = contrato.Id;
                    wu.GetTable<OperacaoDeContratoDeServicoAgricola>().InsertOnSubmit(operacao);
                }
            }
            else
            {
                // Attaching with true registers the contract as modified, so the final
                // SubmitChanges updates its row.
                wu.GetTable<ContratoDeServicoAgricola>().Attach(contrato, true);

                // The inner join selects only operation rows whose IdOperacaoAgricola matches an
                // existing OperacaoAgricola.
                var lista = from operacaoDeContrato in wu.GetTable<OperacaoDeContratoDeServicoAgricola>()
                                            join operacao in wu.GetTable<OperacaoAgricola>() on operacaoDeContrato.IdOperacaoAgricola equals operacao.Id
                                            where operacaoDeContrato.IdContratoDeServicoAgricola == contrato.Id
                                            select new { operacaoDeContrato, operacao };

                List<OperacaoDeContratoDeServicoAgricola> list = lista.Select(h => h.operacaoDeContrato).ToList();

                wu.GetTable<OperacaoDeContratoDeServicoAgricola>().DeleteAllOnSubmit(list);

                // salve as operacoes de contrato
                foreach (OperacaoDeContratoDeServicoAgricola operacao in contrato.OperacoesDeServico)
                {
                    // Id is reset to 0 so each operation is inserted as a new row in place of the
                    // deleted ones, and the deletes and inserts go out in one SubmitChanges.
                    operacao.Id = 0;
                    operacao.IdContratoDeServicoAgricola = contrato.Id;
                    wu.GetTable<OperacaoDeContratoDeServicoAgricola>().InsertOnSubmit(operacao);
                }
            }

            wu.SubmitChanges();

            return Consulta(contrato.Id);
        }

        public void Exclui(ContratoDeServicoAgricola contrato)
        {
            AppDataContext wu = WorkingUnit.GetDb();

            // DeleteOnSubmit needs the entity tracked by this context, so the contract is attached
            // first.
            wu.GetTable<ContratoDeServicoAgricola>().Attach(contrato);
            wu.GetTable<ContratoDeServicoAgricola>().DeleteOnSubmit(contrato);

            wu.SubmitChanges();
        }
    }
}
