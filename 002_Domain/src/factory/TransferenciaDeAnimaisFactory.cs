/*
 * Builds a livestock-transfer business object from its DTO and binds it to the repository. It
 * copies id and TimeStamp, then has a MovimentoDeRebanhoFactory build the origin and destination
 * movements from the same DTO.
 */
namespace Domain.factory
{
    using Domain.bo;
    using Domain.dto;
    using Domain.entity;
    using Domain.interfaces;

    public class TransferenciaDeAnimaisFactory
    {
        public TransferenciaDeAnimaisBO CriaTransferencia(TransferenciaDeAnimaisDTO transferenciaDTO, IRepositorio repositorio)
        {
            var transferencia = new TransferenciaDeAnimaisBO();
            transferencia.Repositorio = repositorio;
            transferencia.Id = transferenciaDTO.Id;
            transferencia.TimeStamp = transferenciaDTO.TimeStamp;

            // Both movements come from the one DTO and the same repository, so each side of the
            // transfer derives from identical input.
            var movimentoFactory = new MovimentoDeRebanhoFactory();
            transferencia.MovimentoDeOrigem = movimentoFactory.CriaMovimentoDeOrigem(transferenciaDTO, repositorio);
            transferencia.MovimentoDeDestino = movimentoFactory.CriaMovimentoDeDestino(transferenciaDTO, repositorio);

            return transferencia;
        }
    }
}
