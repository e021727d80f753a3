/*
 * Turns a grain-classification table DTO into a business object bound to the given repository. It
 * copies the header, then each variable with its parameter and deduction lists. New lists are
 * built on the BO at every level, so the result shares no collections with the DTO. The DTO's
 * Variaveis, Parametros and Deducoes lists are enumerated directly and so must not be null.
 */
namespace Domain.factory
{
    using Domain.bo;
    using Domain.dto;
    using Domain.entity;
    using Domain.interfaces;

    public class TabelaDeClassificacaoDeGraosFactory
    {
        public TabelaDeClassificacaoDeGraosBO CriaTabela(TabelaDeClassificacaoDeGraosDTO tabelaDTO, IRepositorio repositorio)
        {
            var TabelaBlt = new TabelaDeClassificacaoDeGraosBO();
            // The repository is attached before anything else, so the BO is usable for persistence
            // as soon as it is returned.
            TabelaBlt.Repositorio = repositorio;
            TabelaBlt.Ativa = tabelaDTO.Ativa;
            TabelaBlt.Id = tabelaDTO.Id;
            TabelaBlt.IdCultura = tabelaDTO.IdCultura;
            TabelaBlt.Nome = tabelaDTO.Nome;
            TabelaBlt.TimeStamp = tabelaDTO.TimeStamp;

            TabelaBlt.Variaveis = new System.Collections.Generic.List<TabelaDeClassificacaoDeGraosBO.Variavel>();
            foreach (var variavelDTO in tabelaDTO.Variaveis)
            {
                // Each variable is constructed with the parent table and added to it before its
                // fields are copied. The order of Variaveis follows the DTO's enumeration.
                var variavelBLT = new TabelaDeClassificacaoDeGraosBO.Variavel(TabelaBlt);
                TabelaBlt.Variaveis.Add(variavelBLT);
                variavelBLT.Id = variavelDTO.Id;
                variavelBLT.IdTabela = variavelDTO.IdTabela;
                variavelBLT.Nome = variavelDTO.Nome;
                variavelBLT.Sequencia = variavelDTO.Sequencia;
                variavelBLT.TimeStamp = variavelBLT.TimeStamp;

                variavelBLT.Parametros = new System.Collections.Generic.List<TabelaDeClassificacaoDeGraosBO.Parametro>();
                // Parameters carry tolerance and discount values copied one-to-one from the DTO,
                // in DTO order.
                foreach (var parametroDTO in variavelDTO.Parametros)
                {
                    var ParametroBLT = new TabelaDeClassificacaoDeGraosBO.Parametro();
                    variavelBLT.Parametros.Add(ParametroBLT);
                    ParametroBLT.Desconto = parametroDTO.Desconto;
                    ParametroBLT.Id = parametroDTO.Id;
                    ParametroBLT.IdTabela = parametroDTO.IdTabela;
                    ParametroBLT.IdVariavel = parametroDTO.IdVariavel;
                    ParametroBLT.Tolerancia = parametroDTO.Tolerancia;
                }

                variavelBLT.Deducoes = new System.Collections.Generic.List<TabelaDeClassificacaoDeGraosBO.Deducao>();
                // Each deduction records both the variable it belongs to and the variable it
                // deducts, by id and by name, exactly as the DTO gives them.
                foreach (var deducaoDTO in variavelDTO.Deducoes)
                {
                    TabelaDeClassificacaoDeGraosBO.Deducao DeducaoBLT = new TabelaDeClassificacaoDeGraosBO.Deducao();
                    DeducaoBLT.Id = deducaoDTO.Id;
                    DeducaoBLT.IdVariavel = deducaoDTO.IdVariavel;
                    DeducaoBLT.IdVariavelDeducao = deducaoDTO.IdVariavelDeducao;
                    DeducaoBLT.NomeVariavel = deducaoDTO.NomeVariavel;
                    DeducaoBLT.NomeVariavelDeducao = deducaoDTO.NomeVariavelDeducao;
                    variavelBLT.Deducoes.Add(DeducaoBLT);
                }
            }
            return TabelaBlt;
        }
    }
}
