/*
 * Builds a saved cash-flow filter entity from the projected-cash-flow filter DTO and stamps it
 * with the caller's user id and the current time.
 */
using System;

using Domain.entity;
using Domain.dto;

namespace Domain.adapter
{
    public class FiltroDeFluxoDeCaixaAdapter : AdapterBase
    {
        public void Adapta (FiltroDoFluxoDeCaixaProjetadoDTO dto, int idUsuario, FiltroDeFluxoDeCaixa entity)
        {
            entity.ConsiderarContasAPagarVencidas = dto.ConsiderarContasAPagarVencidas;
            entity.ConsiderarContasAReceberVencidas = dto.ConsiderarContasAReceberVencidas;
            entity.ConsiderarOrdensDeCompra = dto.ConsiderarOrdensDeCompra;
            entity.ConsiderarServicosAFaturar = dto.ConsiderarServicosAFaturar;
            // DateTime.Now is local time read on each call, so every adaptation refreshes
            // DataAlteracao.
            entity.DataAlteracao = DateTime.Now;
            entity.IdUsuario = idUsuario;
            // The stored name comes from the DTO's NomeDoFiltroPreferido.
            entity.Nome = dto.NomeDoFiltroPreferido;
        }
    }
}
