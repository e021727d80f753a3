/*
 * Manages Grau records for accounting accounts through static methods. It proposes the next Grau
 * for a new record, loads a record by id into a DTO, and copies a DTO onto the stored entity to
 * save it. It also checks whether any account still uses a Grau and lists all Grau values for
 * selection. Each method takes its data context from WorkingUnit.GetDb(), except
 * GetSelectableList, which receives it from the caller.
 */
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.selectable;
using System.Collections.Generic;
using System.Linq;


namespace BusinessObjects.manager
{
    public class GrauDeContaContabilManager
    {
        public static GrauDeContaContabilDTO GetDTO()
        {
            GrauDeContaContabilDTO dto = new GrauDeContaContabilDTO();
            var db = WorkingUnit.GetDb();
            // The new Grau is the highest stored Grau plus one, so a highest of 3 gives 4, and an
            // empty table gives 1.
            GrauDeContaContabil grauDeContaContabil = db.GetTable<GrauDeContaContabil>().OrderByDescending(c => c.Grau).FirstOrDefault();
            dto.Grau = grauDeContaContabil != null ? 1 + grauDeContaContabil.Grau : 1; //padrão: primeiro grau sera 1
            // Digitos is left null here for the caller to fill in.
            dto.Digitos = null;
            return dto;
        }

        public static GrauDeContaContabilDTO GetGrauDeContaContabilById(int id)
        {
            var grauDeContaContabil = GenericService<AppDataContext, GrauDeContaContabil>.GetEntityById(WorkingUnit.GetDb(), id);

            GrauDeContaContabilDTO dto = new GrauDeContaContabilDTO()
            {
                 Id = grauDeContaContabil.Id,
                 Grau = grauDeContaContabil.Grau,
                 Digitos = grauDeContaContabil.Digitos,
                 Timestamp = grauDeContaContabil.TimeStamp
            };

            return dto;
        }

        public static GrauDeContaContabilDTO Salva(GrauDeContaContabilDTO dto)
        {
            // The stored entity is loaded by dto.Id and then overwritten. Digitos must have a
            // value, or .Value throws InvalidOperationException.
            var grauDeContaContabil = GenericService<AppDataContext, GrauDeContaContabil>.GetEntityById(WorkingUnit.GetDb(), dto.Id);

            grauDeContaContabil.Id = dto.Id;
            grauDeContaContabil.Grau = dto.Grau;
            grauDeContaContabil.Digitos = dto.Digitos.Value;

            GenericService<AppDataContext, GrauDeContaContabil>.Save(WorkingUnit.GetDb(), grauDeContaContabil);

            // Id and Timestamp are copied back after Save, so the caller sees the stored values.
            dto.Id = grauDeContaContabil.Id;
            dto.Timestamp = grauDeContaContabil.TimeStamp;

            return dto;
        }

        public static bool CanDeleteGrauDeContaContabil(int grau)
        {
            var contaContabilRepository = new ContaContabilRepository();
            IEnumerable<ContaContabilBO> contas = contaContabilRepository.ListaContas().Where(contaContabil => contaContabil.Grau == grau);

            // Deletion is allowed only when no account has this Grau.
            return !contas.Any();
        }

        public static SelectableList GetSelectableList(AppDataContext db)
        {
            SelectableList selectableList = new SelectableList();

            var graus = db.GetTable<GrauDeContaContabil>().OrderBy(grau => grau.Grau);
            foreach (var grau in graus)
            {
                // Items follow ascending Grau order, with the Id as the value and the Grau number
                // as the label.
                selectableList.Add(new SelectableItem(true, grau.Id, System.Convert.ToString(grau.Grau), null));
            }

            return selectableList;
        }
    }
}
