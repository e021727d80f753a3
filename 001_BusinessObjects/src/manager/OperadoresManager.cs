/*
 * Manages operators (Operador): listing, converting to DTOs, checking names for uniqueness,
 * saving, deleting, and building selectable lists. The farm link is nullable on the entity but
 * shown as 0 in DTOs and selectable items. ListaOpcoes puts a "Nenhuma" farm with Id 0 first, and
 * Salva turns 0 back into null. The active flag travels as a string in DTOs, and Salva treats only
 * "Sim" as active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.selectable;
using BusinessObjects.dao;
using BusinessObjects.dataContext;

namespace BusinessObjects.manager
{
    public class OperadoresManager
    {
        public OpcoesDeOperadoresDTO ListaOpcoes()
        {
            var dto = new OpcoesDeOperadoresDTO();

            dto.Fazendas = new FazendasManager().GetSelectableList();
            // Id 0 means "no farm". Inserting it at index 0 puts it first, ahead of the farms from
            // FazendasManager, and Salva stores it as null.
            dto.Fazendas.Insert(0, new SelectableItem() { Id = 0, Caption = "Nenhuma", Selected = false });

            return dto;
        }

        public IEnumerable<Operador> Lista()
        {
            return new OperadorDAO().Lista();
        }

        public IEnumerable<OperadorDTO> ListaDTO()
        {
            var operadores = new OperadorDAO().Lista();

            // Operators are ordered by Id. A null IdFazenda becomes 0 so that it matches the
            // "Nenhuma" option.
            var lista = operadores.OrderBy(operador => operador.Id)
                                  .Select(operador => new OperadorDTO
                                                      {
                                                          Id = operador.Id,
                                                          Nome = operador.Nome,
                                                          IdFazenda = operador.IdFazenda == null ? 0 : operador.IdFazenda.Value,
                                                          NomeDaFazenda = operador.NomeDaFazenda,
                                                          Ativo = operador.AtivoAsString
                                                      });

            // ToList runs the projection once, so callers get a fixed list rather than a query
            // that is re-evaluated.
            return lista.ToList();
        }

        public bool IsUnico(OperadorDTO operadorDTO)
        {
            AppDataContext db = WorkingUnit.GetDb();

            // The DTO's own Id is excluded, so saving an operator under its current name still
            // passes. For example, a stored row named X with Id 7 makes a DTO with Id 5 and name X
            // non-unique, but not a DTO with Id 7.
            var operadores = from operador in db.GetTable<Operador>()
                             where
                                 operador.Nome == operadorDTO.Nome &&
                                 operador.Id != operadorDTO.Id
                             select operador;

            return !operadores.Any();
        }

        public OperadorDTO Salva(OperadorDTO operadorDTO)
        {
            AppDataContext db = WorkingUnit.GetDb();

            Operador operador = GenericDAO<Operador>.Get(db, operadorDTO.Id);
            operador.Id = operadorDTO.Id;
            operador.Nome = operadorDTO.Nome;
            // A farm id of 0, the "Nenhuma" choice, is stored as null.
            operador.IdFazenda = operadorDTO.IdFazenda == 0 ? null : (int?)operadorDTO.IdFazenda;
            // Only the exact string "Sim" saves the operator as active. Any other text, including
            // "sim", saves it as inactive.
            operador.Ativo = operadorDTO.Ativo == "Sim";

            operador = GenericDAO<Operador>.Save(db, operador);
            // The Id returned by Save is copied back into the same DTO instance, which is then
            // returned.
            operadorDTO.Id = operador.Id;

            return operadorDTO;
        }

        public void Exclui(OperadorDTO operadorDTO)
        {
            AppDataContext db = WorkingUnit.GetDb();

            Operador operador = GenericDAO<Operador>.Get(db, operadorDTO.Id);

            // An Id of 0 after the lookup is treated as a failed lookup, and an exception is
            // thrown before any delete is attempted.
            if (operador.Id == 0)
                throw new Exception("Falha ao excluir o operador do banco de dados.");

            GenericDAO<Operador>.Delete(db, operador);
        }

        public SelectableList GetSelectableList()
        {
            SelectableList selectableList = new SelectableList();

            var operadores = from operador in new OperadorDAO().Lista()
                             orderby operador.Nome
                             select operador;

            foreach (var operador in operadores)
            {
                // A null farm becomes 0. The farm id is passed to the item as text in its fourth
                // argument, so an operator without a farm carries "0".
                int id = operador.IdFazenda ?? 0;
                selectableList.Add(new SelectableItem(true, operador.Id, operador.Nome, id.ToString()));
            }

            return selectableList;
        }
    }
}
