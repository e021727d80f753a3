/*
 * Loads a partida contábil by id and sets its link type and link id on the returned object.
 * Nothing in this class saves the change. If no partida has that id, it throws an exception that
 * names the id.
 */
using System;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.entity;
using Domain.type;

namespace BusinessObjects.manager
{
    public class PartidaContabilManager
    {
        public PartidaContabil AlteraVinculo(int idPartida, string tipoDeVinculo, int? idVinculo)
        {
            var partidaDAO = new PartidaContabilDAO();
            var partida = partidaDAO.Consulta(idPartida);
            if (partida == null) {
                throw new Exception(string.Format("Partida contábil {0} não encontrada!", idPartida));
            }

            partida.TipoDeVinculo = tipoDeVinculo;
            partida.IdVinculo = idVinculo;

            return partida;
        }
    }
}
