/*
 * Copies a moisture determination sample from DeterminacaoDeUmidadeBO onto its entity, including
 * the sample, lot, plate and product identification and the measured readings, with every value
 * unchanged.
 */
using Domain.entity;
using Domain.bo;

namespace Domain.adapter
{
    public class DeterminacaoDeUmidadeAdapter : AdapterBase
    {
        public void Adapta (DeterminacaoDeUmidadeBO bo, DeterminacaoDeUmidadeEntity entity)
        {
            entity.Avariados = bo.Avariados;
            entity.DataEHora = bo.DataEHora;
            entity.Id = bo.Id;
            entity.Impurezas = bo.Impurezas;
            entity.NomeDoProduto = bo.NomeDoProduto;
            entity.NumeroDaAmostra = bo.NumeroDaAmostra;
            entity.NumeroDoLote = bo.NumeroDoLote;
            entity.PesoHectolitrico = bo.PesoHectolitrico;
            entity.PlacaDoVeiculo = bo.PlacaDoVeiculo;
            entity.Temperatura = bo.Temperatura;
            entity.Umidade = bo.Umidade;
            // The timestamp goes through the inherited Copia, with the business object's timestamp
            // first.
            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
