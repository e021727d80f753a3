/*
 * Reads the agricultural operations (OperacaoAgricola), always sorted by name, and shapes them for
 * callers: a bindable DTO list with a status text, a selectable list, or the entities themselves.
 * It also deletes one operation by the id held in its DTO. Queries use either the data context
 * from WorkingUnit.GetDb or the GenericDAO helpers.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.selectable;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using System.ComponentModel;

namespace BusinessObjects.manager
{
    public class OperacoesAgricolasManager
    {
        public static OperacoesAgricolasDTO GetDTO()
        {
            OperacoesAgricolasDTO dto = new OperacoesAgricolasDTO();

            AppDataContext db = WorkingUnit.GetDb();

            var listaOperacoes = (from operacao in db.GetTable<OperacaoAgricola>()
                                  orderby operacao.Nome
                                  select new OperacoesAgricolasDTO.OperacaoDTO()
                                         {
                                             IdOperacao = operacao.Id,
                                             NomeDaOperacao = operacao.Nome,
                                             DescricaoDaSituacao = operacao.Ativa ? "Ativa" : "Inativa",
                                             Ativa = operacao.Ativa
                                         }).ToList();

            // A BindingList raises list-change notifications, so controls bound to dto.Operacoes
            // see rows that are added or removed.
            dto.Operacoes = new BindingList<OperacoesAgricolasDTO.OperacaoDTO>(listaOperacoes);

            return dto;
        }

        public static bool Delete(OperacoesAgricolasDTO.OperacaoDTO operacaoDto, out string errorMessage)
        {
            // The entity is reloaded by the id in the DTO, and that loaded entity is what gets
            // deleted.
            OperacaoAgricola operacao = GenericDAO<OperacaoAgricola>.Get(operacaoDto.IdOperacao);

            if (!GenericDAO<OperacaoAgricola>.Delete(operacao, out errorMessage))
            {
                // The DAO fills errorMessage through the out parameter. On failure this note,
                // saying the operation can only be deactivated, is appended to the DAO's text
                // before false is returned.
                errorMessage += " É possível apenas desativá-la.";
                return false;
            }
            else
                return true;
        }

        public static SelectableList GetSelectableList()
        {
            SelectableList selectableList = new SelectableList();

            var operacoes = from operacao in GenericDAO<OperacaoAgricola>.GetAll()
                            orderby operacao.Nome
                            select operacao;

            foreach (var operacao in operacoes)
            {
                // Every item starts out selected and carries null as its extra value.
                selectableList.Add(new SelectableItem(true, operacao.Id, operacao.Nome, null));
            }

            return selectableList;
        }

        public static IEnumerable<OperacaoAgricola> GetOperacoes()
        {
            // The static entry point creates an instance only to reach the private query method.
            OperacoesAgricolasManager manager = new OperacoesAgricolasManager();
            return manager.getOperacoes();
        }

        private IEnumerable<OperacaoAgricola> getOperacoes()
        {
            AppDataContext db = WorkingUnit.GetDb();

            var lista = from operacao in db.GetTable<OperacaoAgricola>()
                        orderby operacao.Nome
                        select operacao;

            // AsEnumerable does not run the query. The database read and the ordering happen when
            // the caller enumerates, using the context obtained above.
            return lista.AsEnumerable();
        }
    }
}
