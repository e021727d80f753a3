/*
 * Compacts and restores accounting log items through Normalizer<T>. Normalize builds lookup lists
 * for classification, account name, company, cost center, business unit and origin, and
 * Denormalize writes those texts back from the lists by key.
 */
using System;
using Domain.dto;
using Domain.vo;

namespace Domain.normalizer
{
    public static class LogContabilNormalizer
    {
        public static void Normalize(this LogContabilDTO log)
        {
            var normalizer = new Normalizer<LogContabilDTO.Item>(log.Itens);

            log.Classificacoes = normalizer.Normalize("Classificacao", "ClassificacaoKey");
            // The key properties here are the Id fields themselves. For every item with a non-null
            // name, Normalize overwrites IdContaContabil, IdEmpresa, IdCentroDeCusto and
            // IdUnidadeDeNegocio with numbers counted from 1, and the values they held before are
            // replaced.
            log.NomesDeContas = normalizer.Normalize("NomeDaConta", "IdContaContabil");
            log.Empresas = normalizer.Normalize("NomeDaEmpresa", "IdEmpresa");
            log.CentrosDeCustos = normalizer.Normalize("NomeDoCentroDeCusto", "IdCentroDeCusto");
            log.UnidadesDeNegocios = normalizer.Normalize("NomeDaUnidadeDeNegocio", "IdUnidadeDeNegocio");
            log.Origens = normalizer.Normalize("Origem", "OrigemKey");
        }

        public static void Denormalize(this LogContabilDTO log)
        {
            var normalizer = new Normalizer<LogContabilDTO.Item>(log.Itens);
            normalizer.Denormalize(log.Classificacoes, "Classificacao", "ClassificacaoKey");
            normalizer.Denormalize(log.NomesDeContas, "NomeDaConta", "IdContaContabil");
            normalizer.Denormalize(log.Empresas, "NomeDaEmpresa", "IdEmpresa");
            normalizer.Denormalize(log.CentrosDeCustos, "NomeDoCentroDeCusto", "IdCentroDeCusto");
            normalizer.Denormalize(log.UnidadesDeNegocios, "NomeDaUnidadeDeNegocio", "IdUnidadeDeNegocio");
            normalizer.Denormalize(log.Origens, "Origem", "OrigemKey");
        }
    }
}
