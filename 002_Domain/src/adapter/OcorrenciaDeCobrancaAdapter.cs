/*
 * Maps an ArquivoDeRetornoDeCobrancaDTO onto its file entity and each of its Detalhe lines onto an
 * OcorrenciaDeCobranca. The detail overload receives the file's id as a separate idArquivo
 * argument.
 */
using Domain.dto;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;

namespace Domain.adapter
{
    public class OcorrenciaDeCobrancaAdapter : AdapterBase
    {
        public void Adapta (ArquivoDeRetornoDeCobrancaDTO dto, ArquivoDeRetornoDeCobranca entity)
        {
            // DataDaGravacao arrives as a string and is converted with MyDate.FromString, keeping
            // the result's Value; DataDaImportacao is copied directly.
            entity.DataDaGravacao = MyDate.FromString(dto.DataDaGravacao).Value;
            entity.DataDaImportacao = dto.DataDaImportacao;
            entity.IdContaCorrente = dto.IdContaCorrente;
            entity.IdUsuario = dto.IdUsuario;
            entity.Nome = dto.Nome;
            entity.Sequencia = dto.Sequencia; 
        }

        public void Adapta (int idArquivo, ArquivoDeRetornoDeCobrancaDTO.Detalhe dto, OcorrenciaDeCobranca entity)
        {
            entity.IdArquivo = idArquivo;
            entity.DataDaOcorrencia = MyDate.FromString(dto.DataDaOcorrencia).Value;
            entity.NossoNumero = dto.NossoNumero;
            entity.IsPagamento = dto.IsPagamento;
            // The DTO's CodigoDaOcorrencia is stored in the entity's Codigo.
            entity.Codigo = dto.CodigoDaOcorrencia;
            entity.IdTipo = dto.IdTipo;
            entity.Mensagem = dto.Mensagem;
        }
    }
}
