/*
 * Maps grain classification tables. Three overloads store a table, its variables and each
 * variable's parameters, and each child's link (IdTabela, IdVariavel) is copied from the child
 * object itself. The other two build display objects: a list proxy, and a Deducao that pairs two
 * variables.
 */
using Domain.entity;
using Domain.bo;
using Domain.dto;
using Domain.proxy;

namespace Domain.adapter
{
    public class TabelaDeClassificacaoDeGraosAdapter : AdapterBase
    {
        public void Adapta (TabelaDeClassificacaoDeGraosBO bo, TabelaDeClassificacaoDeGraosEntity entity)
        {
            entity.Ativa = bo.Ativa;
            entity.Id = bo.Id;
            entity.IdCultura = bo.IdCultura;
            entity.Nome = bo.Nome;
            // Only the table entity gets a timestamp; the variable and parameter overloads copy
            // none.
            Copia (bo.TimeStamp, entity.TimeStamp);
        }

        public void Adapta (TabelaDeClassificacaoDeGraosBO.Variavel bo, VariavelDeClassificacaoDeGraosEntity entity)
        {
            entity.Id = bo.Id;
            entity.IdTabela = bo.IdTabela;
            entity.Nome = bo.Nome;
            entity.Sequencia = bo.Sequencia;
        }

        public void Adapta (TabelaDeClassificacaoDeGraosBO.Parametro bo, ParametroDeClassificacaoDeGraos entity)
        {
            entity.Id = bo.Id;
            entity.IdVariavel = bo.IdVariavel;
            // Tolerancia and Desconto are copied as given, with no check on their range.
            entity.Tolerancia = bo.Tolerancia;
            entity.Desconto = bo.Desconto;
        }

        public void Adapta (TabelaDeClassificacaoDeGraosDTO dto, TabelaDeClassificacaoDeGraosProxy proxy)
        {
            proxy.IdTabela = dto.Id;
            proxy.NomeDaCultura = dto.NomeDaCultura;
            proxy.NomeDaTabela = dto.Nome;
            // An Ativa of true is shown as "Ativa" and false as "Inativa".
            proxy.Situacao = dto.Ativa ? "Ativa" : "Inativa";
        }

        public void Adapta (TabelaDeClassificacaoDeGraosDTO.Variavel variavel, TabelaDeClassificacaoDeGraosDTO.Variavel variavelDeducao, TabelaDeClassificacaoDeGraosDTO.Deducao deducao)
        {
            // IdTabela comes only from the first variable; the second contributes just its Id and
            // Nome.
            deducao.IdTabela = variavel.IdTabela;
            deducao.IdVariavel = variavel.Id;
            deducao.IdVariavelDeducao = variavelDeducao.Id;
            deducao.NomeVariavel = variavel.Nome;
            deducao.NomeVariavelDeducao = variavelDeducao.Nome;
        }
    }
}
