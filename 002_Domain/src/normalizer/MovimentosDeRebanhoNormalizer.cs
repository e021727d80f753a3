/*
 * Walks the movements in both Normalize and Denormalize without changing any item or the DTO, so
 * either call leaves the data as it was; a null Movimentos still throws on enumeration.
 */
using Domain.dto;
using Domain.vo;

namespace Domain.normalizer
{
    public static class MovimentosDeRebanhoNormalizer
    {
        public static void Normalize(this MovimentosDeRebanhoDTO movimentacao)
        {
            foreach (var movimento in movimentacao.Movimentos)
            {
            }
        }

        public static void Denormalize(this MovimentosDeRebanhoDTO movimentacao)
        {
            foreach (var movimento in movimentacao.Movimentos)
            {
            }
        }
    }
}
