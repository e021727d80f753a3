/*
 * Builds an opening IRPF balance entity from one DTO row; the company id and reference date come
 * from the caller rather than from the row.
 */
using System;
using Domain.bo;

using Domain.entity;
using Domain.dto;

namespace Domain.adapter
{
    /// <summary>
    /// This class does not inherit AdapterBase, and no timestamp is copied.
    /// </summary>
    public class SaldoInicialIRPFAdapter
    {
        public void Adapta (int idEmpresa, DateTime dataDeReferencia, SaldosIniciaisIRPFContainerDTO.Saldo dto, SaldoInicialIRPFEntity entity)
        {
            entity.DataDeReferencia = dataDeReferencia;
            entity.IdConta = dto.IdConta;
            entity.IdEmpresa = idEmpresa;
            // A zero amount is stored as null, null stays null, and any other amount passes
            // through, so 0 becomes null while 150.00 stays 150.00. The credit line below follows
            // the same rule.
            entity.ValorDebito = (dto.ValorDebito == 0 && dto.ValorDebito != null) ? null : dto.ValorDebito;
            entity.ValorCredito = (dto.ValorCredito == 0 && dto.ValorCredito != null) ? null : dto.ValorCredito;
        }
    }
}
