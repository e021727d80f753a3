/*
 * Reads and saves ContratoDeVendaDeGraos records through DAO classes, loading Entregas and
 * Vencimentos with the contract and replacing both child lists wholesale on each save.
 */
namespace BusinessObjects.manager
{
    using BusinessObjects.dao;
    using BusinessObjects.repository;
    using Domain.entity;
	using System.Collections.Generic;
    using System.Linq;

    public class ContratoDeVendaDeGraosManager
    {
        public ContratoDeVendaDeGraos Consulta(int id)
        {
            ContratoDeVendaDeGraos contrato = new ContratoDeVendaDeGraosDAO().Consulta(id);
            contrato.Entregas = EntregaDeContratoDeVendaDeGraosDAO.ListaEntregas(id);
            contrato.Vencimentos = VencimentoDeContratoDeVendaDeGraosDAO.ListaVencimentos(id);

            return contrato;
        }

        public ContratoDeVendaDeGraos Salva(ContratoDeVendaDeGraos contrato)
        {
            // The header is saved first so that contrato.Id, taken from the object the DAO
            // returns, can key the child rows.
            contrato = new ContratoDeVendaDeGraosDAO().Salva(contrato);

            List<EntregaDeContratoDeVendaDeGraos> list = EntregaDeContratoDeVendaDeGraosDAO.ListaEntregas(contrato.Id);
            // Every stored entrega of the contract is deleted before the incoming list is saved,
            // so the stored rows end up matching contrato.Entregas rather than merging with it.
            EntregaDeContratoDeVendaDeGraosDAO.Delete(list);

            foreach (var entrega in contrato.Entregas)
            {
                // Id and TimeStamp are cleared so that no entrega carries the identity or version
                // of a deleted row; summary rows are reset too, although they are not saved.
                entrega.Id = 0;
                entrega.TimeStamp = null;
                entrega.IdContratoDeVenda = contrato.Id;
            }

            // nao salvar as informações totalizadoras
            List<EntregaDeContratoDeVendaDeGraos> lista = contrato.Entregas.Where(c => c.IsSummary == false).ToList();
            // With three entregas of which one has IsSummary true, two are saved, while the
            // returned contrato still holds all three.
            EntregaDeContratoDeVendaDeGraosDAO.Save(lista);

            List<VencimentoDeContratoDeVendaDeGraos> listaDos = VencimentoDeContratoDeVendaDeGraosDAO.ListaVencimentos(contrato.Id);
            VencimentoDeContratoDeVendaDeGraosDAO.Delete(listaDos);

            foreach (var item in contrato.Vencimentos)
            {
                item.Id = 0;
                item.TimeStamp = null;
                item.IdContratoDeVenda = contrato.Id;
            }

            // nao salvar as informacoes totalizadoras
            List<VencimentoDeContratoDeVendaDeGraos> listaDeVencimentos = contrato.Vencimentos.Where(c => c.IsSummary == false).ToList();
            // Vencimentos go through the same delete, reset and save-non-summary steps.
            VencimentoDeContratoDeVendaDeGraosDAO.Save(listaDeVencimentos);

            return contrato;
        }
    }
}
