/*
 * Turns a financing-contract DTO into a BO, copying five fields and attaching the repository the
 * BO is given for later use.
 */
using Domain.dto;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;

namespace Domain.factory
{
    public class ContratoDeFinanciamentoFactory
    {
        public ContratoDeFinanciamentoBO CriaContrato(ContratoDeFinanciamentoDTO contratoDTO, IRepositorio repositorio)
        {
            return new ContratoDeFinanciamentoBO
            {
                Repositorio = repositorio,
                DataDaContratacao = contratoDTO.DataDaContratacao,
                IdEmpresa = contratoDTO.IdEmpresa,
                IdFornecedor = contratoDTO.IdFornecedor,
                NumeroDoContrato = contratoDTO.NumeroDoContrato
            };
        }


    }
}
