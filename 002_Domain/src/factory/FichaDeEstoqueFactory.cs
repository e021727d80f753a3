/*
 * Assembles a stock card (FichaDeEstoque) for one item, unit, lot and storage location over a
 * period, and builds the lookup proxies used to open a card from a stock adjustment or transfer.
 * CriaFicha puts an opening-balance line first, appends the given movement lines and calls
 * CalculaSaldos. It then adds a TOTAL line built from the lines as they stand after that call, so
 * the order of these steps matters.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace Domain.factory{
    public class FichaDeEstoqueFactory {
        public FichaDeEstoque CriaFicha(
            Nullable<System.DateTime> dataInicial,
            Nullable<System.DateTime> dataFinal,
            LocalDeArmazenagemBO local,
            EnderecoDeEstoque endereco,
            ItemDeEstoqueBO item,
            GrupoDeEstoqueBO grupo,
            UnidadeDeMedidaBO unidade,
            string numeroDoLote,
            SaldoDeEstoqueBO saldoInicial,
            List<FichaDeEstoque.Detalhe> detalhes)
        {
            FichaDeEstoque Ret = new FichaDeEstoque();
            Ret.Periodo = new FichaDeEstoque.TPeriodo();
            Ret.Periodo.DataInicial = dataInicial;
            Ret.Periodo.DataFinal = dataFinal;
            Ret.LocalDeArmazenagem = new FichaDeEstoque.TLocalDeArmazenagem();
            Ret.LocalDeArmazenagem.Id = local.Id;
            // Example: location Galpão with section A and shelf 3 is named "Galpão - A - 3"; with
            // no address only the location name is used.
            Ret.LocalDeArmazenagem.Nome = 
                local.Nome + (endereco == null
                ?
                string.Empty
                    :
                " - " + endereco.Secao + " - " + endereco.Prateleira);
            Ret.ItemDeEstoque = new FichaDeEstoque.TItemDeEstoque();
            Ret.ItemDeEstoque.Id = item.Id;
            Ret.ItemDeEstoque.Nome = string.Format("{0} ({1})", item.Nome, unidade.Abreviatura);
            Ret.ItemDeEstoque.AbreviaturaDaUnidade = unidade.Abreviatura;
            Ret.NumeroDoLote = numeroDoLote;
            Ret.Detalhes = new List<FichaDeEstoque.Detalhe>();
            FichaDeEstoque.Detalhe d = new FichaDeEstoque.Detalhe();
            d.IsSaldoInicial = true;
            d.Historico = "SALDO INICIAL";
            // With no opening balance the first line shows zero quantity, value and average cost.
            d.QuantidadeSaldo = saldoInicial == null ? 0 : saldoInicial.Quantidade;
            d.ValorSaldo = saldoInicial == null ? 0 : saldoInicial.Valor;
            d.CustoMedio = saldoInicial == null ? 0 : saldoInicial.CustoMedio;
            Ret.Detalhes.Add(d);
            Ret.Detalhes.AddRange(detalhes);
            // Called after the opening line and movements are in place and before the TOTAL line
            // is added, so the total line takes no part in it.
            Ret.CalculaSaldos();
            d = new FichaDeEstoque.Detalhe();
            d.IsSaldoFinal = true;
            d.Historico = "TOTAL";
            d.QuantidadeEntrada = 0;
            d.QuantidadeSaida = 0;
            d.QuantidadeSaldo = 0;
            d.ValorEntrada = 0;
            d.ValorSaida = 0;
            d.ValorSaldo = 0;
            d.CustoMedio = 0;
            foreach(FichaDeEstoque.Detalhe e in Ret.Detalhes){
                // The opening line is left out of entry and exit totals, which cover only the
                // movements; null amounts are skipped so they cannot turn a running sum null.
                if (e.IsSaldoInicial == false)
                {
                    if(e.QuantidadeEntrada != null)
                        d.QuantidadeEntrada = d.QuantidadeEntrada + e.QuantidadeEntrada;
                    if(e.ValorEntrada != null)
                        d.ValorEntrada = d.ValorEntrada + e.ValorEntrada;
                    if(e.QuantidadeSaida != null)
                        d.QuantidadeSaida = d.QuantidadeSaida + e.QuantidadeSaida;
                    if(e.ValorSaida != null)
                        d.ValorSaida = d.ValorSaida + e.ValorSaida;
                }
                // The closing balance is the last line's balance, not a sum; with no
                // movements it is the opening balance.
                d.QuantidadeSaldo = e.QuantidadeSaldo;
                d.ValorSaldo = e.ValorSaldo;
            }
            // Example: closing value 1500 over quantity 300 gives average cost 5; a zero or
            // negative closing quantity keeps average cost at 0, avoiding a division by zero.
            if(d.QuantidadeSaldo > 0 && d.QuantidadeSaldo != null)
                d.CustoMedio = d.ValorSaldo / d.QuantidadeSaldo;
            Ret.Detalhes.Add(d);
            return Ret;
        }
        public FichaDeEstoqueProxy CriaProxy(AjusteDeEstoque ajuste){
            return new FichaDeEstoqueProxy() {
                IdItemDeEstoque = ajuste.Item.Id,
                IdLocalDeArmazenagem = ajuste.Local.Id,
                NumeroDoLote = ajuste.NumeroDoLote
            };
        }
        /// <summary>
        /// A transfer's proxy points at the destination location, so it opens the receiving side's
        /// card.
        /// </summary>
        public FichaDeEstoqueProxy CriaProxy(TransferenciaDeEstoqueBO transferencia){
            return new FichaDeEstoqueProxy() {
                IdItemDeEstoque = transferencia.IdItemDeEstoque,
                IdLocalDeArmazenagem = transferencia.IdLocalDeDestino,
                NumeroDoLote = transferencia.NumeroDoLote
            };
        }
    }
}
