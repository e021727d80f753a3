/*
 * Loads a Talhao entity into an edit DTO and writes an edited DTO back onto the stored entity.
 * GetTalhao copies entity fields into a new TalhaoDTO and adds the system area unit. Save
 * overwrites an existing entity with the DTO values, runs a code check and then a name check, and
 * only then persists. Outcome is reported through out parameters rather than exceptions.
 */
using BusinessObjects.dao;
using Domain.entity;
using Domain.dto;
using BusinessObjects.repository;

namespace BusinessObjects.manager
{
    public class EditaTalhaoManager
    {
        public static EditaTalhaoDTO GetTalhao(int idTalhao, int idFazenda, int idAnoAgricola)
        {
            var result = new Domain.dto.EditaTalhaoDTO();
            // The area unit is read from the UNIDADE_DE_AREA system parameter and attached to
            // every result, whichever talhão is requested.
            result.UnidadeDeArea = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_AREA");

            var talhao = GenericDAO<Talhao>.Get(idTalhao);
            result.Talhao = new EditaTalhaoDTO.TalhaoDTO();
            result.Talhao.IdTalhao = talhao.Id;
            // IdFazenda and IdAnoAgricola come from the caller's arguments, not from the loaded
            // entity.
            result.Talhao.IdFazenda = idFazenda;
            result.Talhao.IdAnoAgricola = idAnoAgricola;
            result.Talhao.Codigo = talhao.Codigo;
            result.Talhao.Nome = talhao.Nome;
            result.Talhao.AreaUtil = talhao.AreaUtil;
            result.Talhao.TeorDeArgila = talhao.TeorDeArgila;
            return result;
        }

        public static EditaTalhaoDTO.TalhaoDTO Save(EditaTalhaoDTO.TalhaoDTO talhaoDto, out bool isSuccess, out string errorMessage)
        {
            isSuccess = false;
            errorMessage = string.Empty;

            // Save always loads an existing record by IdTalhao; no branch here creates a new one.
            var talhao = GenericDAO<Talhao>.Get(talhaoDto.IdTalhao);
            talhao.IdFazenda = talhaoDto.IdFazenda;
            talhao.IdAnoAgricola = talhaoDto.IdAnoAgricola;
            talhao.Codigo = talhaoDto.Codigo;
            talhao.Nome = talhaoDto.Nome;
            talhao.AreaUtil = talhaoDto.AreaUtil;
            talhao.TeorDeArgila = talhaoDto.TeorDeArgila;

            // The checks run on the modified entity before anything is written. The first failure
            // sets the message and returns the input DTO with isSuccess still false.
            if (!new TalhaoDAO().IsUniqueCodigo(talhao))
            {
                errorMessage = "Já existe um talhão com o mesmo código.";
                return talhaoDto;
            }

            if (!new TalhaoDAO().IsUniqueNome(talhao))
            {
                errorMessage = "Já existe um talhão com o mesmo nome.";
                return talhaoDto;
            }

            if (GenericDAO<Talhao>.Save(talhao).HasErrors)
            {
                errorMessage = "Erro ao salvar o registro de talhão.";
                return talhaoDto;
            }

            isSuccess = true;
            // The entity's Id is copied back only on success.
            talhaoDto.IdTalhao = talhao.Id;

            return talhaoDto;
        }
    }
}
