/*
 * Makes a copy of an accounting entry and of its Partidas list by copying properties one at a
 * time. Id and TimeStamp are copied too, so the copy has the same identity as the source.
 * Properties not assigned here, such as Debitos and Creditos, keep their defaults. source.Partidas
 * must not be null, or the loop throws.
 */
using System.Collections.Generic;
using Domain.entity;

namespace BusinessObjects.service
{
    public class LancamentoContabilCloner
    {
        public static LancamentoContabil Clone(LancamentoContabil source)
        {
            // A fresh cloner instance is used for each call; the class holds no state.
            return new LancamentoContabilCloner().clone(source);
        }

        private LancamentoContabil clone(LancamentoContabil source)
        {
            LancamentoContabil r = new LancamentoContabil();

            r.Caption = source.Caption;
            r.DataReferencia = source.DataReferencia;
            r.Historico = source.Historico;
            r.Id = source.Id;
            r.IdAnoAgricola = source.IdAnoAgricola;
            r.IdEmpresa = source.IdEmpresa;
            r.IdOrigem = source.IdOrigem;
            r.IsPrevisao = source.IsPrevisao;
            r.NumeroDocumento = source.NumeroDocumento;
            r.Origem = source.Origem;
            r.TimeStamp = source.TimeStamp;
            r.Valor = source.Valor;
            // A new list and a new PartidaContabil for each posting mean that changes to the
            // copy's postings do not reach the source.
            r.Partidas = new List<PartidaContabil>();

            foreach (PartidaContabil partida in source.Partidas)
            {
                PartidaContabil p = new PartidaContabil();

                p.Caption = partida.Caption;
                p.CaptionDaContaContabil = partida.CaptionDaContaContabil;
                p.ClassificacaoDaContaContabil = partida.ClassificacaoDaContaContabil;
                p.CodigoReduzidoDaContaContabil = partida.CodigoReduzidoDaContaContabil;
                p.Id = partida.Id;
                p.IdCentroDeCusto = partida.IdCentroDeCusto;
                p.IdClienteFornecedor = partida.IdClienteFornecedor;
                p.IdContaContabil = partida.IdContaContabil;
                p.IdLancamento = partida.IdLancamento;
                p.IdEmpresa = partida.IdEmpresa;
                p.DataReferencia = partida.DataReferencia;
                p.IsPrevisao = partida.IsPrevisao;
                p.IdUnidadeDeNegocio = partida.IdUnidadeDeNegocio;
                p.IsSummary = partida.IsSummary;
                p.Natureza = partida.Natureza;
                p.NomeDaContaContabil = partida.NomeDaContaContabil;
                p.NomeDoCentroDeCustos = partida.NomeDoCentroDeCustos;
                p.NomeDaUnidadeDeNegocio = partida.NomeDaUnidadeDeNegocio;
                p.Quantidade = partida.Quantidade;
                p.TimeStamp = partida.TimeStamp;
                p.Valor = partida.Valor;
                p.ValorCredito = partida.ValorCredito;
                p.ValorDebito = partida.ValorDebito;

                r.Partidas.Add(p);
            }

            return r;
        }
    }
}
