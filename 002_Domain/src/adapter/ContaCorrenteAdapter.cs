/*
 * Maps a bank-account business object either onto its persistence entity or onto a smaller DTO.
 * Both overloads write into an object the caller supplies, so the caller owns creating and saving
 * it.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;

namespace Domain.adapter
{
    public class ContaCorrenteAdapter : AdapterBase
    {
        /// <summary>
        /// Entity overload: copies identity, ownership, collection settings and the flags about
        /// repeated return files. The timestamp goes through the inherited Copia so the entity
        /// carries the version the business object was loaded with.
        /// </summary>
        public void Adapta(ContaCorrenteBO conta, ContaCorrente entity)
        {
            entity.Id = conta.Id;
            entity.Nome = conta.Nome;
            entity.CodigoAgencia = conta.CodigoAgencia;
            entity.DiaDeVencimento = conta.DiaDeVencimento;
            entity.IdBanco = conta.IdBanco;
            entity.IdContaContabil = conta.IdContaContabil;
            entity.IdEmpresa = conta.IdEmpresa;
            entity.IdUnidadeDeNegocio = conta.IdUnidadeDeNegocio;
            entity.Nome = conta.Nome;
            entity.Numero = conta.Numero;
            entity.Situacao = conta.Situacao;
            entity.TipoDeConta = conta.TipoDeConta;
            entity.PossuiCobranca =  conta.PossuiCobranca;
            entity.CodigoDoCedente = conta.CodigoDoCedente;
            entity.ProximoNossoNumero =  conta.ProximoNossoNumero;
            entity.CobrancaRegistrada =  conta.CobrancaRegistrada;
            entity.Aceite =  conta.Aceite;
            entity.InstrucoesCaixa =  conta.InstrucoesCaixa;
            entity.NomeLogotipoBoleto =  conta.NomeLogotipoBoleto;
            entity.AceitarRepeticaoDeSequenciaDeRetorno = conta.AceitarRepeticaoDeSequenciaDeRetorno;
            entity.AceitarRepeticaoDeNomeDeRetorno =  conta.AceitarRepeticaoDeNomeDeRetorno;
            Copia(conta.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// DTO overload: fills only six fields. It carries CodigoDoBanco, which the entity overload
        /// does not write because the entity stores IdBanco instead. It passes no timestamp, so a
        /// DTO cannot carry version information back.
        /// </summary>
        public void Adapta(ContaCorrenteBO conta, ContaCorrenteDTO dto)
        {
            dto.CodigoAgencia = conta.CodigoAgencia;
            dto.CodigoDoBanco = conta.CodigoDoBanco;
            dto.CodigoDoCedente = conta.CodigoDoCedente;
            dto.Id = conta.Id;
            dto.Numero = conta.Numero;
            dto.ProximoNossoNumero = conta.ProximoNossoNumero;
        }
    }
}
