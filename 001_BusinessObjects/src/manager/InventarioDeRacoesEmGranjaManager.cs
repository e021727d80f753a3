/*
 * Handles monthly feed inventories at farms. It builds each inventory's item list from stock data:
 * opening balance, the month's receipts, other exits and feed consumption, plus formula
 * percentages. Salva checks that the agricultural year is active and, for a new inventory, copies
 * the farm's storage location. It then saves the inventory, removes the month's earlier
 * consumption movements and accounting entries, posts new stock exits from the entered
 * consumption, records them in one accounting entry, commits the shared context from
 * WorkingUnit.GetDb() and reloads. Exclui reverses this by deleting the movements, then the
 * entries, then the inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.manager
{
    public class InventarioDeRacoesEmGranjaManager
    {
        public List<InventarioDeRacoesEmGranja> Lista(int ano, int mes)
        {
            return new InventarioDeRacoesEmGranjaDAO().Lista(ano, mes);
        }

        /// <summary>
        /// Items are not read back as stored rows; listaItens rebuilds them from stock balances and
        /// movements, so the figures reflect what stock currently holds for that month.
        /// </summary>
        public InventarioDeRacoesEmGranja Consulta(int idInventario)
        {
            var inventario = new InventarioDeRacoesEmGranjaDAO().Consulta(idInventario);
            inventario.Itens = listaItens(inventario);
            return inventario;
        }

        public InventarioDeRacoesEmGranja Salva(InventarioDeRacoesEmGranja inventario)
        {
            var db = WorkingUnit.GetDb();
            // An inactive agricultural year stops the save before anything is written.
            var anoAgricola = new AnoAgricolaRepository().ConsultaAno(inventario.IdAnoAgricola);
            if (!anoAgricola.Ativo)
                throw new Exception("Ano encerrado!");
            var granja = new GranjaManager().Consulta(inventario.IdGranja);
            // Only a new inventory (Id 0) takes the farm's storage location; an existing one keeps
            // the location it was saved with.
            if (inventario.Id == 0)
            {
                if (!granja.IdLocalDeArmazenagem.HasValue)
                    throw new Exception(
                        "Para realizar esta operação é necessário definir o local de armazenagem no cadastro da granja!");
                inventario.IdLocalDeArmazenagem = granja.IdLocalDeArmazenagem.Value;
            }
            inventario = new InventarioDeRacoesEmGranjaDAO().Salva(inventario);
            // ListaConsumos filters by the items in inventario.Itens, so only earlier consumption
            // movements for items listed on the incoming inventory are found and deleted here.
            var consumos = ListaConsumos(inventario);
            BasicDAO<MovimentoDeEstoque>.Delete(db, consumos);
            // Earlier entries of origin ConsumoDeRacao for this inventory are removed so that
            // saving again replaces the posting instead of adding a second one.
            new LancamentoContabilRepository().Exclui("ConsumoDeRacao", new List<int> {inventario.Id});
            var empresaID = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_EMPRESA");
            if (empresaID == 0)
                throw new Exception("Para habilitar o sistema a realizar este tipo de operação é necessário informar o código da empresa responsável pela fábrica de rações na tela de parâmetros do sistema do menu de administração!");
            // The new exits come from each item's Consumo on the inventory passed in, not from the
            // stored movements that were just deleted.
            consumos = baixaEstoques(inventario, empresaID);
            // When every item has zero consumption no movement is created, and Contabiliza is
            // skipped, so no accounting entry exists for the inventory.
            if (consumos.Any())
                Contabiliza(inventario, consumos, granja, empresaID);
            db.SubmitChanges();
            inventario = Consulta(inventario.Id);
            return Consulta(inventario.Id);
        }

        /// <summary>
        /// Items are loaded first because ListaConsumos needs them to pick which consumption
        /// movements belong to this inventory.
        /// </summary>
        public void Exclui(InventarioDeRacoesEmGranja inventario)
        {
            inventario.Itens = listaItens(inventario);
            var db = WorkingUnit.GetDb();
            var consumos = ListaConsumos(inventario);
            db.GetTable<MovimentoDeEstoque>().DeleteAllOnSubmit(consumos);
            db.SubmitChanges();
            var lancamentos = new LancamentoContabilDAO().Lista("ConsumoDeRacao", inventario.Id);
            foreach (var lancamento in lancamentos)
            {
                // Each entry's reference date goes through LancamentoContabilValidator before that
                // entry is deleted. By then the stock movements above have already been submitted.
                new LancamentoContabilValidator().Valida(lancamento.DataReferencia);
                GenericDAO<LancamentoContabil>.Delete(lancamento);
            }
            DAO<InventarioDeRacoesEmGranja>.Delete(inventario);
        }

        public List<MesEAno> ListaMeses()
        {
            return new InventarioDeRacoesEmGranjaDAO().ListaMeses();
        }

        /// <summary>
        /// Builds unsaved inventories (Id 0) for the given month, one per farm. Each has its
        /// computed items, so the caller can fill in consumption.
        /// </summary>
        public List<InventarioDeRacoesEmGranja> ListaInventariosVazios(List<Granja> granjas, int ano, int mes)
        {
            var retorno = new List<InventarioDeRacoesEmGranja>();
            foreach (var granja in granjas)
            {
                // A farm without a storage location has no stock to list and is left out of the
                // result.
                if (!granja.IdLocalDeArmazenagem.HasValue)
                    continue;
                var inventario = new InventarioDeRacoesEmGranja();
                inventario.IdGranja = granja.Id;
                inventario.IdLocalDeArmazenagem = granja.IdLocalDeArmazenagem.Value;
                inventario.NomeDaGranja = granja.Nome;
                inventario.Mes = mes;
                inventario.Ano = ano;
                inventario.Itens = listaItens(inventario);
                retorno.Add(inventario);
            }
            return retorno;
        }

        public List<MovimentoDeEstoque> ListaConsumos(InventarioDeRacoesEmGranja inventario)
        {
            // The window runs from day 1 of the inventory month to the last day of that month. For
            // Mes 3 it covers day 1 to day 31 of March.
            var dataInicial = new DateTime(inventario.Ano, inventario.Mes, 1);
            var dataFinal = MyDate.UltimoDiaDoMes(inventario.Mes, inventario.Ano);
            var itensDoInventario = inventario.Itens.Select(item => item.IdItemDeEstoque).ToList();
            return new MovimentoDeEstoqueDAO().Lista("ConsumoDeRacao", inventario.IdLocalDeArmazenagem, itensDoInventario,
                                                     dataInicial, dataFinal);
        }

        /// <summary>
        /// The caller must have the inventory saved, because its Id becomes the entry's origin and
        /// document number. The consumos must already carry their values. One credit on the farm
        /// feed-stock account balances one debit per cost account of the items' stock groups.
        /// </summary>
        public void Contabiliza(InventarioDeRacoesEmGranja inventario, List<MovimentoDeEstoque> consumos,
                                Granja granja, int idEmpresa)
        {
            // The farm must list cost centers, and exactly one of them may have a business unit.
            // SingleOrDefault throws when more than one has one, and null from it, meaning none,
            // is rejected below.
            if (granja.CentrosDeCustosAssociados.Count == 0)
                throw new Exception(
                    "Para realizar esta operação é necessário informar os centros de custos associados à granja no cadastro de granjas!");
            var centroDeCusto =
                granja.CentrosDeCustosAssociados.Where(c => c.IdUnidadeDeNegocio.HasValue).SingleOrDefault();
            if (centroDeCusto == null)
                throw new Exception(
                    "Para realizar esta operação é necessário que pelo menos um centro de custos constante no cadastro da granja esteja vinculado a uma unidade de negócio!");
            var idCodigoReduzidoDaContaDeEstoqueNaGranja =
                new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_CONTA_ESTOQUE_GRANJA");
            // A parameter value of 0 means the stock account was never configured.
            if (idCodigoReduzidoDaContaDeEstoqueNaGranja == 0)
                throw new Exception(
                    "Falta definir a conta contábil de estoque de rações nas granjas. Para definí-la, utilize a tela de parâmetros do sistema do menu de administração!");
            var contaDeEstoqueNaGranja =
                new ContaContabilRepository().ConsultaContaPeloCodigoReduzido(idCodigoReduzidoDaContaDeEstoqueNaGranja);
            if (contaDeEstoqueNaGranja == null)
                throw new Exception(
                    "A conta contábil de estoque de rações nas granjas, cujo código reduzido foi definido na tela de parâmetros do sistema, não consta no plano de contas. É necessário cadastrá-la ou corrigir o código reduzido na tela de parâmetros!");
            var lancamento = new LancamentoContabil();
            lancamento.DataReferencia = MyDate.UltimoDiaDoMes(inventario.Mes, inventario.Ano);
            lancamento.Historico = string.Format("Consumo de rações e concentrados na granja {0} no mês {1}",
                                                 granja.Nome, inventario.DescricaoDoMesEAno);
            lancamento.IdAnoAgricola = inventario.IdAnoAgricola;
            lancamento.IdEmpresa = idEmpresa;
            lancamento.IdOrigem = inventario.Id;
            lancamento.IsPrevisao = false;
            lancamento.IsTransferenciaDeSaldo = false;
            lancamento.NumeroDocumento = string.Format("Inventário {0}", inventario.Id);
            lancamento.Origem = "ConsumoDeRacao";
            lancamento.Valor = consumos.Select(consumo => consumo.Valor).Sum();
            lancamento.Partidas = new List<PartidaContabil>();
            new LancamentoContabilValidator().Valida(lancamento.DataReferencia);
            // The entry is saved before its partidas are built, because each partida copies
            // lancamento.Id.
            GenericDAO<LancamentoContabil>.Save(WorkingUnit.GetDb(), lancamento);
            PartidaContabil partida;
            partida = new PartidaContabil();
            partida.IdLancamento = lancamento.Id;
            partida.IdEmpresa = lancamento.IdEmpresa;
            partida.DataReferencia = lancamento.DataReferencia;
            partida.IsPrevisao = lancamento.IsPrevisao;
            // The credit side has no cost center or business unit. Only the debits carry the
            // farm's cost center.
            partida.IdCentroDeCusto = null;
            partida.IdClienteFornecedor = 0;
            partida.IdContaContabil = contaDeEstoqueNaGranja.Id;
            partida.IdUnidadeDeNegocio = null;
            partida.Natureza = "CREDITO";
            lancamento.Partidas.Add(partida);
            // The credit equals the total value of all consumos, which matches lancamento.Valor
            // and the sum of the debits built below. Its Quantidade is not accumulated.
            partida.Valor = consumos.Select(c => c.Valor).Sum();
            // Debits are grouped by the cost account of each item's stock group. Take consumos of
            // 100 and 50 whose groups use account X, and 30 on account Y. They give debits X 150
            // and Y 30 against a credit of 180.
            foreach (var consumo in consumos)
            {
                var racao = new ItemDeEstoqueRepository().ConsultaItem(consumo.IdItem);
                var grupoDeEstoque = new GrupoDeEstoqueRepository().ConsultaGrupo(racao.IdGrupo);
                // A stock group without a cost account stops the posting. The entry header was
                // already saved on the shared context at that point.
                if (!grupoDeEstoque.IdCustoDespesa.HasValue)
                    throw new Exception(
                        string.Format(
                            "Para realizar estar operação é necessário definir a conta de custos no cadastro do grupo de estoque {0}!",
                            grupoDeEstoque.Nome));
                // The DEBITO filter keeps the credit partida from being matched, even when the
                // stock account equals a group's cost account.
                partida =
                    lancamento.Partidas.Where(
                        p => p.Natureza == "DEBITO" && p.IdContaContabil == grupoDeEstoque.IdCustoDespesa.Value)
                        .SingleOrDefault();
                if (partida == null)
                {
                    partida = new PartidaContabil();
                    partida.IdLancamento = lancamento.Id;
                    partida.IdEmpresa = lancamento.IdEmpresa;
                    partida.DataReferencia = lancamento.DataReferencia;
                    partida.IsPrevisao = lancamento.IsPrevisao;
                    partida.IdCentroDeCusto = centroDeCusto.IdCentroDeCusto;
                    partida.IdClienteFornecedor = 0;
                    partida.IdContaContabil = grupoDeEstoque.IdCustoDespesa.Value;
                    partida.IdUnidadeDeNegocio = centroDeCusto.IdUnidadeDeNegocio.Value;
                    partida.Natureza = "DEBITO";
                    lancamento.Partidas.Add(partida);
                }
                partida.Quantidade += consumo.Quantidade;
                partida.Valor += consumo.Valor;
            }
            // All partidas, the credit and the debits, are saved together once the loop has
            // totalled them.
            new PartidaContabilDAO().Salva(WorkingUnit.GetDb(), lancamento.Partidas);
        }

        /// <summary>
        /// Items come from the three stock groups set in the system parameters. Each group
        /// parameter must be non-zero or the method throws.
        /// </summary>
        private List<InventarioDeRacoesEmGranja.Item> listaItens(InventarioDeRacoesEmGranja inventario)
        {
            var idGrupoDeRacoes = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_GRUPO_DE_ESTOQUE_RACOES");
            if (idGrupoDeRacoes == 0)
                throw new Exception("Para habilitar o sistema a realizar este tipo de operação é necessário informar o código do grupo de estoque de rações na tela de parâmetros do sistema do menu de administração!");
            var idGrupoDeIngredientes = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_GRUPO_DE_ESTOQUE_INGREDIENTES");
            if (idGrupoDeIngredientes == 0)
                throw new Exception("Para habilitar o sistema a realizar este tipo de operação é necessário informar o código do grupo de estoque de ingredientes para rações na tela de parâmetros do sistema do menu de administração!");
            var idGrupoDeMilhoUmido = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_GRUPO_DE_ESTOQUE_MILHO_UMIDO");
            if (idGrupoDeMilhoUmido == 0)
                throw new Exception("Para habilitar o sistema a realizar este tipo de operação é necessário informar o código do grupo de estoque de milho úmido na tela de parâmetros do sistema do menu de administração!");
            var grupos = new List<int> {idGrupoDeRacoes, idGrupoDeIngredientes, idGrupoDeMilhoUmido};
            var racoes = new ItemDeEstoqueRepository().ListaItensDosGrupos(grupos);
            var retorno = new List<InventarioDeRacoesEmGranja.Item>();
            foreach (var racao in racoes)
            {
                var item = new InventarioDeRacoesEmGranja.Item();
                item.IdGrupoDeEstoque = racao.IdGrupo;
                item.IdItemDeEstoque = racao.Id;
                item.IdUnidadeDeMedida = racao.IdUnidade;
                item.NomeDoItemDeEstoque = racao.Nome;
                retorno.Add(item);
            }
            // The opening balance is taken at the end of the previous month. January rolls back to
            // December of the previous year: Mes 1 of year N gives month 12 of year N-1.
            int mesAnterior, anoAnterior;
            if (inventario.Mes == 1)
            {
                mesAnterior = 12;
                anoAnterior = inventario.Ano - 1;
            }
            else
            {
                mesAnterior = inventario.Mes - 1;
                anoAnterior = inventario.Ano;
            }
            var fimDoMesAnterior = MyDate.UltimoDiaDoMes(mesAnterior, anoAnterior);
            var saldos = new SaldoDeEstoqueRepository().ListaSaldos(inventario.IdLocalDeArmazenagem, fimDoMesAnterior);
            foreach (var item in retorno)
            {
                // Balances are looked up by location and item with a null third key part, so only
                // a balance stored under that exact key is matched. Items without one keep
                // SaldoAnterior at its default.
                var chave = new SaldoDeEstoqueBO.ChaveLocalItem(inventario.IdLocalDeArmazenagem, item.IdItemDeEstoque, null);
                if (saldos.ContainsKey(chave))
                    item.SaldoAnterior = saldos[chave].Quantidade;
            }
            var dataInicial = new DateTime(inventario.Ano, inventario.Mes, 1);
            var dataFinal = MyDate.UltimoDiaDoMes(inventario.Mes, inventario.Ano);
            var idsDeRacoes = racoes.Select(racao => racao.Id).ToList();
            // One query fetches every movement of these items at the location for the month, and
            // each item's totals are then filtered from that list in memory.
            var movimentos = new MovimentoDeEstoqueDAO().Lista(inventario.IdLocalDeArmazenagem, idsDeRacoes, dataInicial, dataFinal);
            foreach (var item in retorno)
            {
                // Entries sums all ENTRADA movements, whatever their origin.
                item.Entradas =
                    movimentos.Where(
                        movimento => movimento.Natureza == "ENTRADA" && movimento.IdItem == item.IdItemDeEstoque).
                        Select(movimento => movimento.Quantidade).Sum();
                // Exits are split by origin: those not from ConsumoDeRacao count as other exits,
                // and feed-consumption exits count as consumption.
                item.OutrasSaidas =
                    movimentos.Where(
                        movimento =>
                        movimento.Natureza == "SAIDA" && movimento.Origem != "ConsumoDeRacao" &&
                        movimento.IdItem == item.IdItemDeEstoque).Select(movimento => movimento.Quantidade).Sum();
                item.Consumo =
                    movimentos.Where(
                        movimento =>
                        movimento.Natureza == "SAIDA" && movimento.Origem == "ConsumoDeRacao" &&
                        movimento.IdItem == item.IdItemDeEstoque).Select(movimento => movimento.Quantidade).Sum();
                // Closing balance is opening plus receipts minus both kinds of exit. For example,
                // 100 + 40 - 10 - 30 gives 100.
                item.SaldoAtual = item.SaldoAnterior + item.Entradas - item.OutrasSaidas - item.Consumo;
            }
            // Items with no opening balance and no movement in the month are dropped. Their
            // closing balance would also be 0.
            var naoNulos = new List<InventarioDeRacoesEmGranja.Item>();
            foreach (var item in retorno)
                if (item.SaldoAnterior != 0 || item.Entradas != 0 || item.OutrasSaidas != 0 || item.Consumo != 0)
                    naoNulos.Add(item);
            var formulas = new FormulaDeRacaoDAO().ListaFormulasVigentes(dataFinal);
            foreach (var item in naoNulos)
            {
                // A formula in force at month end is preferred, taking the lowest Id when several
                // match. Otherwise the product's formula with the highest Id is used, whether or
                // not it is in force.
                var formula =
                    formulas.Where(f => f.IdProduto == item.IdItemDeEstoque).OrderBy(f => f.Id).FirstOrDefault();
                if (formula == null)
                {
                    formula = new FormulaDeRacaoDAO().ListaFormulasDoProduto(item.IdItemDeEstoque).OrderByDescending(
                        f => f.Id).FirstOrDefault();
                    // Without any formula the item keeps default percentages but stays in the
                    // list.
                    if (formula == null)
                        continue;
                }
                item.PercentagemMilhoSeco = formula.PercentagemMilhoSeco;
                item.PercentagemMilhoUmido = formula.PercentagemMilhoUmido;
            }
            return naoNulos;
        }

        /// <summary>
        /// Creates one SAIDA movement per item with non-zero consumption, dated the last day of the
        /// inventory month. The movements are inserted and submitted on the shared context and then
        /// returned for Contabiliza.
        /// </summary>
        private List<MovimentoDeEstoque> baixaEstoques(InventarioDeRacoesEmGranja inventario, int idEmpresa)
        {
            var db = WorkingUnit.GetDb();
            var movimentos = new List<MovimentoDeEstoque>();
            foreach (var item in inventario.Itens)
            {
                if (item.Consumo == 0) continue;
                // The average cost comes from the item's current balance at the location, read
                // before this movement is inserted.
                var saldo =
                    new SaldoDeEstoqueRepository().ConsultaSaldoAtual(inventario.IdLocalDeArmazenagem,
                                                                      item.IdItemDeEstoque, null);
                MovimentoDeEstoque movimento;
                movimento = new MovimentoDeEstoque();
                movimento.CustoMedio = saldo.CustoMedio;
                movimento.DataEHora = DateTime.Now;
                movimento.DataReferencia = MyDate.UltimoDiaDoMes(inventario.Mes, inventario.Ano);
                movimento.Historico = string.Format("Consumo de {0} kg de {1} na granja {2} no mês {3}",
                                                    item.Consumo.Formatted(), item.NomeDoItemDeEstoque,
                                                    inventario.NomeDaGranja, inventario.DescricaoDoMesEAno);
                movimento.IdAnoAgricola = inventario.IdAnoAgricola;
                movimento.IdEmpresa = idEmpresa;
                movimento.IdItem = item.IdItemDeEstoque;
                movimento.IdLocal = inventario.IdLocalDeArmazenagem;
                movimento.IdOrigem = inventario.Id;
                movimento.IdUnidadeDeMedida = item.IdUnidadeDeMedida;
                // Volume unit, multiple 1 and one volume mean that quantity is expressed directly
                // in the item's own unit of measure.
                movimento.IdUnidadeDeVolume = item.IdUnidadeDeMedida;
                movimento.IdUsuario = inventario.IdUsuario;
                movimento.Multiplo = 1;
                movimento.Natureza = "SAIDA";
                movimento.NomeDoItem = item.NomeDoItemDeEstoque;
                movimento.NumeroDeVolumes = 1;
                movimento.NumeroDocumento = string.Format("Inventário {0}", inventario.Id);
                movimento.Origem = "ConsumoDeRacao";
                movimento.Quantidade = item.Consumo;
                // Consuming exactly the whole balance takes the balance's stored value, so
                // rounding leaves no leftover value at zero quantity. Otherwise the value is
                // quantity times average cost, rounded to 2 decimals: 30 × 1.234 gives 37.02.
                if (movimento.Quantidade == saldo.Quantidade)
                    movimento.Valor = saldo.Valor;
                else
                    movimento.Valor = Math.Round(movimento.Quantidade*movimento.CustoMedio, 2);
                movimentos.Add(movimento);
                db.GetTable<MovimentoDeEstoque>().InsertOnSubmit(movimento);
            }
            // The movements are submitted first, and then SaldoDeEstoqueRepository.Valida checks
            // them against the resulting stock.
            db.SubmitChanges();
            new SaldoDeEstoqueRepository().Valida(movimentos);
            return movimentos;
        }
    }
}
