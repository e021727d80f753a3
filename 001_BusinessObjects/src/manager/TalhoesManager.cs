/*
 * Lists Talhao records and deletes them. One overload returns all records. The other returns those
 * for a farm and agricultural year, ordered by Codigo and copied field by field into a bindable
 * DTO list. Exclui deletes a single record and reports the outcome through a boolean and a
 * message.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BusinessObjects.dao;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.manager
{
    public class TalhoesManager
    {
        public List<Talhao> Lista()
        {
            return new TalhaoDAO().Lista();
        }

        public TalhoesDTO Lista(int idFazenda, int idAnoAgricola, int idUsuario)
        {
            var dto = new TalhoesDTO();
            var talhoes = new TalhaoDAO().Lista(idFazenda, idAnoAgricola).OrderBy(c => c.Codigo).ToList();

            dto.Talhoes = new BindingList<TalhoesDTO.TalhaoDTO>();

            foreach (var talhao in talhoes)
            {
                TalhoesDTO.TalhaoDTO talhaoDto = new TalhoesDTO.TalhaoDTO();
                talhaoDto.IdTalhao = talhao.Id;
                talhaoDto.Codigo = talhao.Codigo;
                talhaoDto.Nome = talhao.Nome;
                talhaoDto.AreaUtil = talhao.AreaUtil;
                talhaoDto.TeorDeArgila = talhao.TeorDeArgila;

                dto.Talhoes.Add(talhaoDto);
            }

            return dto;
        }

        public bool Exclui(int idTalhao, out string errorMessage)
        {
            errorMessage = string.Empty;

            var talhao = GenericDAO<Talhao>.Get(idTalhao);
            // A fetched record with id 0 is treated as not found, the same as null.
            if (talhao == null || talhao.Id == 0)
            {
                errorMessage = "Talhão não encontrada.";
                return false;
            }

            // Both failure cases return false with a message rather than throwing.
            if (!GenericDAO<Talhao>.Delete(talhao))
            {
                errorMessage = "Erro ao excluir o talhão.";
                return false;
            }

            return true;
        }
    }
}
