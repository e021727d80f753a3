/*
 * Maps crop (Cultura) records between the data context and DTOs for listing, editing, deleting and
 * selection lists, and also offers two queries that return entity lists directly. Each public
 * method gets its own context from WorkingUnit.GetDb, loads entities through CulturaDAO or direct
 * table queries, and copies fields into or out of DTOs. Save writes the edited DTO back onto the
 * loaded entity and, on success, rebuilds the DTO through GetCulturaDTO so the caller sees the
 * stored values. Delete and Save report failure through an error string or the DTO's HasErrors
 * flag instead of throwing.
 */
using System;
using System.Collections.Generic;
using Domain.selectable;
using Domain.entity;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.Linq;
using Domain.dto;

namespace BusinessObjects.manager
{
    /// <summary>
    /// Every public member is static; the two private instance methods are reached only through the
    /// static wrappers GetCulturas and GetCulturasDoAno.
    /// </summary>
    public class CulturasManager
    {
        public static CulturasDTO GetCulturasDTO()
        {
            AppDataContext db = WorkingUnit.GetDb();
            CulturasDTO culturasDTO = new CulturasDTO();

            List<Cultura> culturas = CulturaDAO.GetAll(db);

            culturasDTO.Culturas = new BindingList<CulturasDTO.CulturaDTO>();

            // Sorting by Nome happens in memory after GetAll has returned every record, so the DTO
            // list is alphabetical whatever order the DAO uses.
            foreach (var cultura in culturas.OrderBy(c => c.Nome))
            {
                CulturasDTO.CulturaDTO culturaDTO = new CulturasDTO.CulturaDTO();
                culturaDTO.IdCultura = cultura.Id;
                culturaDTO.Nome = cultura.Nome;
                culturaDTO.IsAtiva = cultura.Ativo;
                // The integer flags become true only when they are exactly 1; any other stored
                // value, such as 0 or 2, maps to false.
                culturaDTO.IsCobertura = cultura.Cobertura == 1;
                culturaDTO.IsComercial = cultura.Comercial == 1;
                culturaDTO.IdContaCulturasEmFormacao = cultura.IdContaCulturasEmFormacao;
                culturaDTO.IdContaCmv = cultura.IdContaCmv;
                culturaDTO.DescricaoDaContaDeCulturasEmFormacao = cultura.DescricaoDaContaDeCulturasEmFormacao;
                culturaDTO.DescricaoDaContaDeCmv = cultura.DescricaoDaContaDeCmv;
                culturaDTO.FatorDeConversaoBushelSaca = cultura.FatorDeConversaoBushelSaca;
                culturaDTO.PesoEspecifico = cultura.PesoEspecifico;

                culturasDTO.Culturas.Add(culturaDTO);
            }
            return culturasDTO;
        }

        /// <summary>
        /// Retorna um EditaCulturaDTO.
        /// </summary>
        public static EditaCulturaDTO GetCulturaDTO(int idCultura)
        {
            AppDataContext db = WorkingUnit.GetDb();
            // Unlike the list DTO, this one also carries IdUnidadeDeMedida, which Save writes
            // back.
            Cultura cultura = CulturaDAO.Get(db, idCultura);

            var dto = new EditaCulturaDTO()
            {
                IdCultura = cultura.Id,
                Nome = cultura.Nome,
                IsCobertura = cultura.Cobertura == 1,
                IsComercial = cultura.Comercial == 1,
                IsAtiva = cultura.Ativo,
                IdUnidadeDeMedida = cultura.IdUnidadeDeMedida,
                IdContaCulturasEmFormacao = cultura.IdContaCulturasEmFormacao,
                IdContaCmv = cultura.IdContaCmv,
                DescricaoDaContaDeCulturasEmFormacao = cultura.DescricaoDaContaDeCulturasEmFormacao,
                DescricaoDaContaDeCmv = cultura.DescricaoDaContaDeCmv,
                FatorDeConversaoBushelSaca = cultura.FatorDeConversaoBushelSaca,
                PesoEspecifico = cultura.PesoEspecifico
            };
            return dto;
        }

        public static bool Delete(EditaCulturaDTO culturaDTO, out string errorMessage)
        {
            AppDataContext db = WorkingUnit.GetDb();
            errorMessage = "";
            bool result = false;
            // The entity is loaded before the try block, so an exception from this lookup is not
            // turned into errorMessage.
            Cultura cultura = CulturaDAO.Get(db, culturaDTO.IdCultura);

            try
            {
                BasicDAO<Cultura>.Delete(db, cultura);
                result = true;
            }
            catch (SqlException e)
            {
                // SQL Server error 547 is a constraint violation; here it is treated as the crop
                // still being referenced by other records, and the user is pointed to deactivation
                // instead.
                if (e.Number == 547) //FK
                {
                    errorMessage = "Esta cultura não pode ser excluída porque possui histórico no sistema.\n" +
                        "Utilize o botão Desativar.";
                }
                else
                    errorMessage = e.Message;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
                                    
            // result stays false after any caught exception, so callers check the return value
            // first and only then read errorMessage.
            return result;
        }

        public static EditaCulturaDTO Save(EditaCulturaDTO culturaDTO)
        {
            AppDataContext db = WorkingUnit.GetDb();

            // Save updates the row loaded by IdCultura instead of building a new entity.
            Cultura cultura = CulturaDAO.Get(db, culturaDTO.IdCultura);
            cultura.Id = culturaDTO.IdCultura;
            cultura.Nome = culturaDTO.Nome;
            // Booleans are stored back as 1 or 0, the inverse of the == 1 test used when reading.
            cultura.Cobertura = culturaDTO.IsCobertura ? 1 : 0;
            cultura.Comercial = culturaDTO.IsComercial ? 1: 0;
            cultura.Ativo = culturaDTO.IsAtiva;
            cultura.IdUnidadeDeMedida = culturaDTO.IdUnidadeDeMedida;
            cultura.IdContaCulturasEmFormacao = culturaDTO.IdContaCulturasEmFormacao;
            cultura.IdContaCmv = culturaDTO.IdContaCmv;
            cultura.FatorDeConversaoBushelSaca = culturaDTO.FatorDeConversaoBushelSaca;
            cultura.PesoEspecifico = culturaDTO.PesoEspecifico;

            // On failure the caller's own DTO comes back with HasErrors set, keeping the unsaved
            // edits; on success the entity is read again through GetCulturaDTO, which gets its
            // context from WorkingUnit.GetDb.
            if (BasicDAO<Cultura>.Save(db, cultura).HasErrors)
            {
                culturaDTO.HasErrors = true;
                return culturaDTO;
            }
            else
            {
                return GetCulturaDTO(cultura.Id);
            }
        }

        public static bool IsUniqueNomeCultura(EditaCulturaDTO culturaDTO)
        {
            AppDataContext db = WorkingUnit.GetDb();
              
            // A transient Cultura holding only Id and Nome is built to pass both values to
            // CulturaDAO.IsUniqueNome; it is not added to the context here.
            Cultura cultura = new Cultura();
            cultura.Id = culturaDTO.IdCultura;
            cultura.Nome = culturaDTO.Nome;
            
            return CulturaDAO.IsUniqueNome(db, cultura);
        }

        public static SelectableList GetSelectableList()
        {
            AppDataContext db = WorkingUnit.GetDb();
            SelectableList selectableEmpresaList = new SelectableList();            

            var culturas = CulturaDAO.GetAll(db).OrderBy(cultura => cultura.Nome);            

            // Items are added in name order, each with true as its first argument and null as its
            // last.
            foreach (var cultura in culturas)
                selectableEmpresaList.Add(new SelectableItem(true, cultura.Id, cultura.Nome, null));

            return selectableEmpresaList;            
        }



        public static List<Cultura> GetCulturas(AppDataContext db)
        {
            // Each call builds a throwaway instance only to reach the private method; no state is
            // kept between calls.
            return new CulturasManager().getCulturas(db);
        }

        public static List<Cultura> GetCulturasDoAno(AppDataContext db, int idAnoAgricola)
        {
            return new CulturasManager().getCulturasDoAno(db, idAnoAgricola);
        }

        private List<Cultura> getCulturas(AppDataContext db)
        {
            // A null context falls back to the one from WorkingUnit.GetDb, so callers may pass
            // null.
            if (db == null)
                db = WorkingUnit.GetDb();


            var culturas = from cultura
                           in db.GetTable<Cultura>()
                           orderby cultura.Nome
                           select cultura;

            return culturas.ToList();
        }


        private List<Cultura> getCulturasDoAno(AppDataContext db, int idAnoAgricola)
        {
            if (db == null)
                db = WorkingUnit.GetDb();

            // The join yields one row per matching Lavoura, so a crop with three plantings in the
            // given year appears three times before deduplication.
            var culturas = from cultura
                           in db.GetTable<Cultura>()
                           join lav
                           in db.GetTable<Lavoura>()
                           on cultura.Id equals lav.IdCultura
                           where lav.IdAnoAgricola == idAnoAgricola
                           select cultura;

            // Distinct and the name sort run in memory after ToList, so duplicates collapse
            // according to Cultura's equality, and only crops with at least one Lavoura in that
            // year are returned.
            return culturas.ToList().Distinct().OrderBy(cultura => cultura.Nome).ToList();
       
        
        }

    }
}
