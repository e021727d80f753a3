/*
 * Fazenda records get three operations: a display DTO, switching of the Ativa flag, and a
 * selectable list. ConsultaFazendaDTO combines the fazenda with names from its empresa and
 * business unit. Ativa and Desativa reload the record, set the flag and save. GetSelectableList
 * reads directly from the data context returned by WorkingUnit.GetDb.
 */
using System.Linq;
using Domain.dto;
using BusinessObjects.dao;
using Domain.entity;
using Domain.bo;
using Domain.selectable;
using BusinessObjects.dataContext;
using BusinessObjects.repository;

namespace BusinessObjects.manager
{
    public partial class FazendasManager
    {
        public FazendasDTO.FazendaDTO ConsultaFazendaDTO(int idFazenda)
        {
            FazendasDTO.FazendaDTO result = new FazendasDTO.FazendaDTO();

            Fazenda fazenda = new FazendaDAO().Consulta(idFazenda);

            // Two extra lookups use the fazenda's IdEmpresa and IdUnidadeDeNegocio to fill in the
            // display names.
            EmpresaBO empresa = new EmpresaRepository().ConsultaEmpresa(fazenda.IdEmpresa);
            UnidadeDeNegocioBO unidadeDeNegocio = new UnidadeDeNegocioRepository().ConsultaUnidade(fazenda.IdUnidadeDeNegocio);

            result.IdFazenda = fazenda.Id;
            result.NomeDaEmpresa = empresa.Nome;
            result.NomeDaUnidade = unidadeDeNegocio.Nome;
            result.NomeDaFazenda = fazenda.Nome;
            result.InscricaoEstadual = fazenda.InscricaoEstadual;
            // Only the value 1 shows as "Sim"; every other value, including any outside 0 and 1,
            // shows as "Não".
            result.Ativa = fazenda.Ativa == 1 ? "Sim" : "Não";

            return result;
        }

        /// <summary>
        /// Load, set Ativa to 1, save. Lookup and save use two separate FazendaDAO instances.
        /// </summary>
        public void Ativa(int idFazenda)
        {
            Fazenda fazenda = new FazendaDAO().Consulta(idFazenda);
            fazenda.Ativa = 1;
            new FazendaDAO().Salva(fazenda);
        }

        public void Desativa(int idFazenda)
        {
            Fazenda fazenda = new FazendaDAO().Consulta(idFazenda);
            fazenda.Ativa = 0;
            new FazendaDAO().Salva(fazenda);
        }

        public SelectableList GetSelectableList()
        {
            AppDataContext context = WorkingUnit.GetDb();

            var result = new SelectableList();

            // There is no filter on Ativa, so inactive fazendas are listed too, sorted by Nome.
            var query = from fazenda in context.Fazendas
                        orderby fazenda.Nome
                        select fazenda;

            foreach (Fazenda fazenda in query)
            {
                // Every item is built with true as its first argument and null as its last.
                result.Add(new SelectableItem(true, fazenda.Id, fazenda.Nome, null));
            }

            return result;
        }
    }
}
