/*
 * Fills an existing ContaIRPFEntity from either a ContaIRPFDTO or a ContaIRPFBO. Both overloads
 * set the same fields. The TimeStamp bytes go into the entity's existing array rather than
 * replacing it.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;

namespace Domain.adapter
{
    public class ContaIRPFAdapter : AdapterBase
    {
        public void Adapta(ContaIRPFDTO conta, ContaIRPFEntity entity)
        {
            entity.Ativa = conta.Ativa;
            entity.Classificacao = conta.Classificacao;
            entity.CodigoReduzido = conta.CodigoReduzido;
            entity.GrupoDoDRE = conta.GrupoDoDRE;
            entity.Grau = conta.Grau;
            entity.Id = conta.Id;
            entity.IdContaMae = conta.IdContaMae;
            entity.Natureza = conta.Natureza; 
            entity.Nome = conta.Nome;
            entity.SequenciaClassificacao = conta.SequenciaClassificacao;
            // The destination array must be at least as long as the source, or BlockCopy throws
            // after every other field is already overwritten.
            Copia(conta.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// Mirrors the DTO overload field for field, so a new column must be added to both.
        /// </summary>
        public void Adapta(ContaIRPFBO bo, ContaIRPFEntity entity)
        {
            entity.Ativa = bo.Ativa;
            entity.Classificacao = bo.Classificacao;
            entity.CodigoReduzido = bo.CodigoReduzido;
            entity.GrupoDoDRE = bo.GrupoDoDRE;
            entity.Grau = bo.Grau;
            entity.Id = bo.Id;
            entity.IdContaMae = bo.IdContaMae;
            entity.Natureza = bo.Natureza;
            entity.Nome = bo.Nome;
            entity.SequenciaClassificacao = bo.SequenciaClassificacao;
            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
