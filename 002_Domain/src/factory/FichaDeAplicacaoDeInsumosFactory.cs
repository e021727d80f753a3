/*
 * Builds input-application sheets (FichaDeAplicacaoDeInsumos) from a supplier invoice for one
 * storage location, with the invoice given either as a business object or as a DTO. Both Cria
 * overloads fill the header from the invoice's entry date and accounting entry. They keep only the
 * invoice items stored at that location and check each item's cost account and unit against the
 * supplied unit list. They then add one Aplicacao per item, with its quantity converted to the
 * basic unit. CriaAplicacao builds a separate Aplicacao from a crop field, carrying area, cost
 * centre and business unit but no item or quantity data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Domain.bo;
using Domain.proxy;
using Domain.dto;
namespace Domain.factory{
    public class FichaDeAplicacaoDeInsumosFactory {
        public FichaDeAplicacaoDeInsumos Cria(NotaFiscalDeFornecedorBO nota,LocalDeArmazenagemBO localDeArmazenagem,IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida){
            FichaDeAplicacaoDeInsumos Ret = new FichaDeAplicacaoDeInsumos();
            Ret.Aplicacoes = new BindingList<FichaDeAplicacaoDeInsumos.Aplicacao>();
            // The update date is today and the application date is the invoice entry date, both
            // with the time of day dropped.
            Ret.DataAtualizacao = DateTime.Today.Date;
            Ret.DataDaAplicacao = nota.DataDeEntrada.Date;
            Ret.IdAnoAgricola = nota.LancamentoContabil.IdAnoAgricola;
            Ret.IdLocalDeArmazenagem = localDeArmazenagem.Id;
            Ret.NomeDoAnoAgricola = nota.LancamentoContabil.NomeDoAnoAgricola;
            Ret.NomeDoLocalDeArmazenagem = localDeArmazenagem.Nome;
            // Items with no storage location or another location are left out; the query is lazy
            // and runs again for Any and for the loop.
            IEnumerable<NotaFiscalDeFornecedorBO.Item> itens = nota.Itens
                .Where(i => i.IdLocalDeArmazenagem == localDeArmazenagem.Id && i.IdLocalDeArmazenagem != null);
            if(itens.Any() == false)
                throw new Exception("Operação possível apenas com notas fiscais de entrada em estoque!");
            // Units are indexed by Id; ToDictionary throws ArgumentException if the list holds the
            // same Id twice.
            Dictionary<int, UnidadeDeMedidaBO> dicUnidades = unidadesDeMedida.ToDictionary(u => u.Id);
            foreach(NotaFiscalDeFornecedorBO.Item i in itens){
                // Checked first for each item, so an item whose group has no cost account stops
                // the whole sheet and the Aplicacoes built so far are never returned.
                if (i.ItemDeEstoque.Grupo.IdCustoDespesa == null)
                    throw new Exception(
                        string.Format("Grupo de estoque {0} sem conta de custo definida!",i.ItemDeEstoque.Nome));
                // When the item's unit has no basic unit it counts as its own basic unit; the
                // basic unit must be in the supplied list, and its abbreviation labels the
                // converted quantity.
                int idUnidadeBasica = i.UnidadeDeMedida.IdUnidadeBasica ?? i.UnidadeDeMedida.Id;
                if(dicUnidades.ContainsKey(idUnidadeBasica) == false)
                    throw new Exception(
                        string.Format("Unidade de medida do produto {0} não cadastrada!",i.ItemDeEstoque.Nome));
                UnidadeDeMedidaBO u = dicUnidades[idUnidadeBasica];
                FichaDeAplicacaoDeInsumos.Aplicacao a = new FichaDeAplicacaoDeInsumos.Aplicacao();
                Ret.Aplicacoes.Add(a);
                a.AbreviaturaDaUnidadeDeMedida = u.Abreviatura;
                a.IdContaContabilCusto = i.ItemDeEstoque.Grupo.IdCustoDespesa.Value;
                a.IdContaContabilEstoque = i.ItemDeEstoque.Grupo.IdContaContabil;
                // IdEmpresa and IdItem are read with Value, which throws InvalidOperationException
                // when null.
                a.IdEmpresa = nota.IdEmpresa.Value;
                a.IdItemDeEstoque = i.IdItem.Value;
                a.IdUnidadeDeMedida = i.UnidadeDeMedida.Id;
                a.NomeDoItemDeEstoque = i.ItemDeEstoque.Nome;
                // Example: 10 of a unit with Multiplo 60 gives QuantidadeTotal 600 in the basic
                // unit, while IdUnidadeDeMedida keeps the item's own unit.
                a.QuantidadeTotal = i.Quantidade * i.UnidadeDeMedida.Multiplo;
                a.Valor = i.Valor;
            }
            return Ret;
        }
        public FichaDeAplicacaoDeInsumos Cria(NotaFiscalDeCompraDTO nota, LocalDeArmazenagemBO localDeArmazenagem, IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            FichaDeAplicacaoDeInsumos Ret = new FichaDeAplicacaoDeInsumos();
            Ret.Aplicacoes = new BindingList<FichaDeAplicacaoDeInsumos.Aplicacao>();
            Ret.DataAtualizacao = DateTime.Today.Date;
            Ret.DataDaAplicacao = nota.DataDeEntrada.Date;
            Ret.IdAnoAgricola = nota.LancamentoContabil.IdAnoAgricola;
            Ret.IdLocalDeArmazenagem = localDeArmazenagem.Id;
            Ret.NomeDoAnoAgricola = nota.LancamentoContabil.NomeDoAnoAgricola;
            Ret.NomeDoLocalDeArmazenagem = localDeArmazenagem.Nome;
            IEnumerable<NotaFiscalDeCompraDTO.Item> itens = nota.Itens
                .Where(i => i.IdLocalDeArmazenagem == localDeArmazenagem.Id && i.IdLocalDeArmazenagem != null);
            if (itens.Any() == false)
                throw new Exception("Operação possível apenas com notas fiscais de entrada em estoque!");
            Dictionary<int, UnidadeDeMedidaBO> dicUnidades = unidadesDeMedida.ToDictionary(u => u.Id);
            foreach (NotaFiscalDeCompraDTO.Item i in itens)
            {
                if (i.IdContaCustoDespesa == null)
                    throw new Exception(
                        string.Format("Grupo de estoque {0} sem conta de custo definida!", i.NomeDoItemDeEstoque));
                // The DTO item carries only a unit Id, so it must be present and in the supplied
                // list before its Multiplo and basic unit can be read; the first overload takes
                // these from the item's own unit object.
                if(i.IdUnidade == null)
                    throw new Exception(
                        string.Format("Unidade de medida do produto {0} não informada!", i.NomeDoItemDeEstoque));
                if(dicUnidades.ContainsKey((int)i.IdUnidade) == false)
                    throw new Exception(
                        string.Format("Unidade de medida do produto {0} não cadastrada!", i.NomeDoItemDeEstoque));
                UnidadeDeMedidaBO unidade = dicUnidades[(int)i.IdUnidade];
                int idUnidadeBasica = unidade.IdUnidadeBasica ?? unidade.Id;
                if (dicUnidades.ContainsKey(idUnidadeBasica) == false)
                    throw new Exception(
                        string.Format("Unidade de medida do produto {0} não cadastrada!", i.NomeDoItemDeEstoque));
                UnidadeDeMedidaBO u = dicUnidades[idUnidadeBasica];
                FichaDeAplicacaoDeInsumos.Aplicacao a = new FichaDeAplicacaoDeInsumos.Aplicacao();
                Ret.Aplicacoes.Add(a);
                a.AbreviaturaDaUnidadeDeMedida = u.Abreviatura;
                // Cost and stock accounts come straight from the DTO item rather than from the
                // item's stock group.
                a.IdContaContabilCusto = (int)i.IdContaCustoDespesa;
                a.IdContaContabilEstoque = (int)i.IdContaEstoque;
                a.IdEmpresa = (int)nota.IdEmpresa;
                a.IdItemDeEstoque = (int)i.IdItem;
                a.IdUnidadeDeMedida = unidade.Id;
                a.NomeDoItemDeEstoque = i.NomeDoItemDeEstoque;
                a.QuantidadeTotal = i.Quantidade * unidade.Multiplo;
                a.Valor = i.Valor;
            }
            return Ret;
        }
        /// <summary>
        /// Example: talhão code T1, crop Soja and variety V2 give the description "T1 Soja V2".
        /// </summary>
        public FichaDeAplicacaoDeInsumos.Aplicacao CriaAplicacao(LavouraProxy lavoura){
            return new FichaDeAplicacaoDeInsumos.Aplicacao() {
                Area = lavoura.Area,
                CodigoDoTalhao = lavoura.CodigoDoTalhao,
                DescricaoDaLavoura = string.Format("{0} {1} {2}",lavoura.CodigoDoTalhao,lavoura.NomeDaCultura,lavoura.NomeDaVariedade),
                IdCentroDeCusto = lavoura.IdCentroDeCusto,
                IdEmpresa = lavoura.IdEmpresa,
                IdLavoura = lavoura.Id,
                IdUnidadeDeNegocio = lavoura.IdUnidadeDeNegocio
            };
        }
    }
}
