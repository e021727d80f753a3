/*
 * Maps variety data between Variedade and Cultura entities and the VariedadesDTO and
 * EditaVariedadeDTO types. Lista builds the view model for one culture and also carries every
 * culture. Consulta, Salva, Exclui and IsUnique each work on a single variety through
 * VariedadeDAO. The class holds no state, so every call loads what it needs. Salva and Exclui both
 * start from the stored entity loaded by the DTO's IdVariedade.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BusinessObjects.dao;
using Domain.dto;
using Domain.entity;
using BusinessObjects.dataContext;

namespace BusinessObjects.manager
{
    public class VariedadeManager
    {
        public VariedadesDTO Lista(int idCultura)
        {
            // The db handle taken here is passed only to the culture query;
            // VariedadeDAO.GetAllByCultura below is called without it.
            var db = WorkingUnit.GetDb();

            VariedadesDTO dto = new VariedadesDTO();
            dto.IdCultura = idCultura;
            List<Cultura> culturas = CulturaDAO.GetAll(db);

            // Every culture is listed, whatever idCultura is, ordered by Nome; with no cultures
            // stored the list is empty rather than null.
            dto.Culturas = new List<VariedadesDTO.CulturaDTO>();
            foreach (Cultura cultura in culturas.OrderBy(c => c.Nome))
            {
                dto.Culturas.Add(new VariedadesDTO.CulturaDTO()
                {
                    IdCultura = cultura.Id,
                    Nome = cultura.Nome
                });
            }

            var variedades = VariedadeDAO.GetAllByCultura(idCultura).OrderBy(c => c.Nome).ToList();

            // BindingList raises change notifications when items are added or removed, which
            // data-bound lists rely on.
            dto.Variedades = new BindingList<VariedadesDTO.VariedadeDTO>();

            foreach (Variedade variedade in variedades.OrderBy(c => c.Nome))
            {
                VariedadesDTO.VariedadeDTO variedadeDto = new VariedadesDTO.VariedadeDTO();
                variedadeDto.IdVariedade = variedade.Id;
                variedadeDto.IdCultura = variedade.IdCultura;
                variedadeDto.Nome = variedade.Nome;
                // The entity's Ativo maps to IsAtiva; every other field is copied under the same
                // name.
                variedadeDto.IsAtiva = variedade.Ativo;
                variedadeDto.Ciclo = variedade.Ciclo;

                dto.Variedades.Add(variedadeDto);
            }
            return dto;
        }

        public EditaVariedadeDTO Consulta(int idVariedade)
        {
            // The entity is read fresh by id on each call, and only these five fields reach the
            // DTO.
            Variedade variedade = VariedadeDAO.Get(idVariedade);

            return new EditaVariedadeDTO()
            {
                IdVariedade = variedade.Id,
                IdCultura = variedade.IdCultura,
                Nome = variedade.Nome,
                IsAtiva = variedade.Ativo,
                Ciclo = variedade.Ciclo
            };

        }

        public bool Exclui(EditaVariedadeDTO variedadeDTO, out string errorMessage)
        {
            // errorMessage stays empty on success and on any failure other than the constraint
            // case handled below.
            errorMessage = "";

            Variedade variedade = VariedadeDAO.Get(variedadeDTO.IdVariedade);

            global::System.Data.SqlClient.SqlException sqlEx;
            bool deletou = VariedadeDAO.Delete(variedade, out sqlEx);
            // SQL Server error 547 is a constraint conflict, here other data still referring to
            // this variety. Only that case gets a message, which points the user to deactivating
            // instead. Any other failure returns false with an empty message.
            if (!deletou && sqlEx.Number == 547)
                errorMessage = "Esta variedade não pode ser excluída porque possui histórico no sistema. Utilize o botão Desativar.";

            return deletou;
        }

        public EditaVariedadeDTO Salva(EditaVariedadeDTO variedadeDTO)
        {
            // The stored entity is updated in place rather than built new, so any field not copied
            // below keeps its stored value.
            Variedade variedade = VariedadeDAO.Get(variedadeDTO.IdVariedade);
            variedade.Id = variedadeDTO.IdVariedade;
            variedade.IdCultura = variedadeDTO.IdCultura;
            variedade.Nome = variedadeDTO.Nome;
            variedade.Ativo = variedadeDTO.IsAtiva;
            variedade.Ciclo = variedadeDTO.Ciclo;
            // On save errors the DTO comes back flagged, and its IdVariedade is left as it was
            // sent.
            if (VariedadeDAO.Save(variedade).HasErrors)
            {
                variedadeDTO.HasErrors = true;
                return variedadeDTO;
            }
            variedadeDTO.IdVariedade = variedade.Id;
            variedadeDTO.HasErrors = false;

            return variedadeDTO;
        }

        public bool IsUnique(EditaVariedadeDTO variedadeDTO)
        {
            // This entity is never saved. It carries only Id, IdCultura and Nome into the
            // name-uniqueness check.
            Variedade variedade = new Variedade();
            variedade.Id = variedadeDTO.IdVariedade;
            variedade.IdCultura = variedadeDTO.IdCultura;
            variedade.Nome = variedadeDTO.Nome;

            return VariedadeDAO.IsUniqueNome(variedade);
        }
    }
}
