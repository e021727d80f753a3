/*
 * Manages feed batches: it lists them with their destinations, saves them with their destinations
 * and formula-based ingredients, records production, and posts or reverses the stock and
 * accounting entries that production creates. Production runs in steps that the caller orders.
 * RegistraProducao copies the planned quantity into the produced quantity, and AtualizaEstoque
 * then turns each batch's ingredients into stock outflows plus one product inflow valued at their
 * summed cost. EstornaProducao undoes this: it zeroes the produced quantity, mirrors the batch's
 * stored movements with opposite directions, and books one grouped accounting entry from the
 * mirrored movements. Several methods write through the data context that WorkingUnit.GetDb
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.dao;
using RENRAVO.Infra.TypeExtension;
using Domain.type;
using Domain.bo;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using BusinessObjects.service;

namespace BusinessObjects.manager
{
    public class BateladaDeRacaoManager
    {
        public List<BateladaDeRacao> Lista(DateTime data)
        {
            List<BateladaDeRacao> bateladas = new BateladaDeRacaoDAO().ListaBateladasDaData(data);
            // Destinations are loaded once for the whole date and grouped by batch id, so there is
            // no query per batch; a batch with no destinations gets an empty sequence from the
            // lookup.
            ILookup<int, DestinoDeBatelada> destinos = new DestinoDeBateladaDAO().ListaDestinos(data).ToLookup(d => d.IdBatelada);
            string[] nomesDasGranjas;

            foreach (BateladaDeRacao batelada in bateladas)
            {
                batelada.Destinos = destinos[batelada.Id].ToList();
                // Farm names are sorted and de-duplicated, so destinations to farms B, A and B
                // give the array [A, B] for the joined text.
                nomesDasGranjas = batelada.Destinos.Where(destino => destino.IdBatelada == batelada.Id).OrderBy(destino => destino.NomeDaGranja).Select(destino => destino.NomeDaGranja).Distinct().ToArray();
                batelada.NomesDasGranjas = MyString.FromArray(nomesDasGranjas, ", ");
            }

            return bateladas;
        }

        public BateladaDeRacao Salva(BateladaDeRacao batelada)
        {
            List<DestinoDeBatelada> destinosSalvos = new List<DestinoDeBatelada>();
            // Newness is read from the incoming Id before the DAO save replaces the batch
            // instance.
            bool isNew = batelada.Id == 0;
            batelada = new BateladaDeRacaoDAO().Salva(batelada);

            if (isNew)
            {
                // Only a new batch gets ingredients copied from its product's current formula;
                // edits keep the stored ingredients.
                geraIngredientes(batelada);
            }

            // Destinations marked Deleted are removed and left out of the returned list; every
            // other one is linked to the saved batch id and replaced by the instance the save
            // returns.
            foreach (DestinoDeBatelada destino in batelada.Destinos)
            {
                if (destino.State == State.Deleted)
                {
                    DestinoDeBateladaDAO.Delete(destino);
                }
                else
                {
                    destino.IdBatelada = batelada.Id;
                    destinosSalvos.Add(DestinoDeBateladaDAO.Save(destino));
                }
            } 

            batelada.Destinos = destinosSalvos;

            return batelada;
        }

        public void Exclui(BateladaDeRacao batelada)
        {
            BateladaDeRacaoDAO.Delete(batelada);
        }

        public List<IngredienteDeBatelada> ListaIngredientes(int idBatelada)
        {
            return new IngredienteDeBateladaDAO().Lista(idBatelada);
        }

        public List<IngredienteDeBatelada> SalvaIngredientes(List<IngredienteDeBatelada> ingredientes)
        {
            // Expects a non-empty list whose items all belong to one batch: the batch id comes
            // from the first item, and an empty list fails on the null FirstOrDefault result. The
            // stored ingredients are deleted wholesale and the list is written anew.
            List<IngredienteDeBatelada> ingredientesBanco = new IngredienteDeBateladaDAO().Lista(ingredientes.FirstOrDefault().IdBatelada);
            IngredienteDeBateladaDAO.Delete(ingredientesBanco);

            foreach(var ingrediente in ingredientes)
            {
                // Ids are cleared because the rows they pointed to were just deleted, which
                // includes items that were loaded from the database.
                ingrediente.Id = 0;
            }

            // Rows flagged IsSummary are not saved; only the remaining rows are saved and
            // returned.
            return IngredienteDeBateladaDAO.Save(ingredientes.Where(c => !c.IsSummary).ToList());
        }

        public BateladaDeRacao EstornaProducao(BateladaDeRacao batelada, int idUsuario)
        {
            // The produced quantity is zeroed and saved before the stock reversal, so texts built
            // later use QuantidadeAProduzir.
            batelada.QuantidadeProduzida = 0;
            batelada = new BateladaDeRacaoDAO().Salva(batelada);
            // The reversing movements returned here are the input to the accounting entry, so this
            // call must come first.
            List<MovimentoDeEstoque> movimentosDeEstoque = atualizaEstoqueEstorno(batelada, idUsuario);
            contabilizaEstornoDaProducao(batelada, movimentosDeEstoque);

            return batelada;
        }

        public void RegistraProducao(List<BateladaDeRacao> bateladas)
        {
            AppDataContext db = WorkingUnit.GetDb();

            foreach (BateladaDeRacao b in bateladas)
            {
                // Production is recorded as exactly the planned quantity; all batches are attached
                // as modified and written in one SubmitChanges.
                b.QuantidadeProduzida = b.QuantidadeAProduzir;
                db.GetTable<BateladaDeRacao>().Attach(b, true);
            }

            db.SubmitChanges();
        }

        public void AtualizaEstoque(List<BateladaDeRacao> bateladas, int idUsuario)
        {
            AppDataContext db = WorkingUnit.GetDb();
            List<MovimentoDeEstoque> movimentos = new List<MovimentoDeEstoque>();

            // A zero location id is rejected before any movement is built, and so is an id that is
            // not in the register.
            int idLocal = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_LOCAL_DE_ARMAZENAGEM");

            if (idLocal == 0)
            {
                throw new Exception("Falta definir o local de armazenagem de rações e matérias primas. Para definí-lo, utilize a tela de parâmetros do sistema do menu de administração!");
            }

            LocalDeArmazenagemBO local = new LocalDeArmazenagemRepository().ConsultaLocal(idLocal);

            if (local == null || local.Id == 0)
            {
                throw new Exception("O local de armazenagem de rações e matérias primas definido na tela de parâmetros não consta no cadastro!");
            }

            List<int> idsBateladas = bateladas.Select(b => b.Id).ToList();
            // Ingredients and current balances are each fetched once for all batches; balances are
            // looked up by product id for the configured location.
            ILookup<int, IngredienteDeBatelada> ingredientes = new IngredienteDeBateladaDAO().Lista(idsBateladas).ToLookup(i => i.IdBatelada);
            Dictionary<int, SaldoDeEstoqueBO> saldosAtuais = new SaldoDeEstoqueRepository().ListaSaldosAtuais(idLocal);
            decimal valor;
            MovimentoDeEstoque movimento;
            ItemDeEstoqueBO item;
            UnidadeDeMedidaBO unidade;
            SaldoDeEstoqueBO saldoDoItem;

            foreach (BateladaDeRacao batelada in bateladas)
            {
                valor = 0;
                batelada.MovimentosDeEstoque = new List<MovimentoDeEstoque>();

                foreach (IngredienteDeBatelada ingrediente in ingredientes[batelada.Id])
                {
                    // Item and unit are looked up once per ingredient; a missing one throws and
                    // stops the processing of every batch in the call.
                    item = new ItemDeEstoqueRepository().ConsultaItem(ingrediente.IdProduto);

                    if (item == null)
                    {
                        throw new Exception("Cadastro da matéria prima não encontrado!");
                    }

                    unidade = new UnidadeDeMedidaRepository().ConsultaUnidade(item.IdUnidade);

                    if (unidade == null)
                    {
                        throw new Exception("Unidade de medida não encontrada!");
                    }

                    // A product with no balance in this location gets a new, empty balance object
                    // instead of failing.
                    saldoDoItem = saldosAtuais.ContainsKey(ingrediente.IdProduto) ? saldosAtuais[ingrediente.IdProduto] : new SaldoDeEstoqueBO();

                    movimento = new MovimentoDeEstoque();
                    movimento.IdItem = ingrediente.IdProduto;
                    movimento.NomeDoItem = ingrediente.NomeDoProduto;
                    movimento.IdLocal = local.Id;
                    movimento.IdUsuario = idUsuario;
                    movimento.DataEHora = DateTime.Now;
                    movimento.Natureza = "SAIDA";
                    movimento.NumeroDocumento = string.Format("Batelada {0}", batelada.NumeroDaBatelada.ToString());
                    movimento.DataReferencia = batelada.DataDeProducao;
                    movimento.NumeroDeVolumes = 1;
                    // Ingredient quantity is per 1000 of the batch: producing 2000 kg with an
                    // ingredient quantity of 150 gives 2000 × 0.15 = 300, rounded to 2 decimals.
                    movimento.Quantidade = Math.Round(batelada.QuantidadeProduzida * (ingrediente.Quantidade / 1000), 2);
                    // When the outflow takes the whole balance, the balance's own value is used so
                    // no rounding residue is left behind; otherwise it is quantity × average cost,
                    // for example 300 × 1.2345 = 370.35.
                    movimento.Valor = movimento.Quantidade == saldoDoItem.Quantidade ? saldoDoItem.Valor : Math.Round(movimento.Quantidade * saldoDoItem.CustoMedio, 2);
                    movimento.CustoMedio = saldoDoItem.CustoMedio;
                    movimento.Historico = string.Format("Produção de {0} Kg de {1} em {2}", batelada.QuantidadeProduzida, batelada.NomeDoItemDeEstoque, batelada.DataDeProducao.ToString("dd/MM/yyyy"));
                    movimento.Origem = "ProducaoDeRacao";
                    movimento.IdOrigem = batelada.Id;
                    movimento.IdUnidadeDeVolume = item.IdUnidade;
                    // Uses the unit's basic unit when it has one, otherwise the item's own unit;
                    // the product inflow below follows the same rule.
                    movimento.IdUnidadeDeMedida = !unidade.IdUnidadeBasica.HasValue ? item.IdUnidade : unidade.IdUnidadeBasica.Value;
                    movimento.Multiplo = unidade.Multiplo;
                    valor += movimento.Valor;

                    batelada.MovimentosDeEstoque.Add(movimento);
                    // Only ingredient outflows go into movimentos, the list that Valida checks at
                    // the end; the product inflow is not added to it.
                    movimentos.Add(movimento);

                    db.GetTable<MovimentoDeEstoque>().InsertOnSubmit(movimento);
                }

                // The product inflow is built after its ingredients so it can carry their summed
                // value.
                item = new ItemDeEstoqueRepository().ConsultaItem(batelada.idItemDeEstoque);

                if (item == null)
                {
                    throw new Exception("Cadastro do produto não encontrado!");
                }

                unidade = new UnidadeDeMedidaRepository().ConsultaUnidade(item.IdUnidade);

                if (unidade == null)
                {
                    throw new Exception("Unidade de medida não encontrada!");
                }

                movimento = new MovimentoDeEstoque();
                movimento.IdItem = batelada.idItemDeEstoque;
                movimento.IdLocal = local.Id;
                movimento.IdUsuario = idUsuario;
                movimento.DataEHora = DateTime.Now;
                movimento.Natureza = "ENTRADA";
                movimento.NomeDoItem = item.Nome;
                movimento.NumeroDocumento = string.Format("Batelada {0}", batelada.NumeroDaBatelada.ToString());
                movimento.DataReferencia = batelada.DataDeProducao;
                movimento.Quantidade = batelada.QuantidadeProduzida;
                movimento.NumeroDeVolumes = 1;
                movimento.Valor = valor;
                // The inflow carries the produced quantity and the summed ingredient cost: a value
                // of 741.00 over 2000 kg gives an average cost of 0.3705, and a zero quantity
                // gives 0 instead of dividing.
                movimento.CustoMedio = movimento.Quantidade > 0 ? Math.Round(movimento.Valor / movimento.Quantidade, 4) : 0;
                movimento.Historico = string.Format("Produção de {0} Kg de {1} em {2}", batelada.QuantidadeProduzida, batelada.NomeDoItemDeEstoque, batelada.DataDeProducao.ToString("dd/MM/yyyy"));
                movimento.Origem = "ProducaoDeRacao";
                movimento.IdOrigem = batelada.Id;
                movimento.IdUnidadeDeVolume = item.IdUnidade;
                movimento.IdUnidadeDeMedida = !unidade.IdUnidadeBasica.HasValue ? item.IdUnidade : unidade.IdUnidadeBasica.Value;
                movimento.Multiplo = unidade.Multiplo;

                batelada.MovimentosDeEstoque.Add(movimento);
                db.GetTable<MovimentoDeEstoque>().InsertOnSubmit(movimento);
            }

            // All movements are submitted together after every batch is built, so a missing item
            // or unit throws before anything from this call reaches SubmitChanges.
            db.SubmitChanges();

            new SaldoDeEstoqueRepository().Valida(movimentos);
        }

        private void contabilizaEstornoDaProducao(BateladaDeRacao batelada, List<MovimentoDeEstoque> movimentosDeEstoque)
        {
            AppDataContext db = WorkingUnit.GetDb();
            MovimentoDeEstoque movimentoDoItem = null;

            LancamentoContabilValidator validator = new LancamentoContabilValidator();
            // The accounting date check runs first, before any parameter is read or anything is
            // saved.
            validator.Valida(batelada.DataDeProducao);

            int idEmpresa = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_EMPRESA");

            if (idEmpresa == 0)
            {
                throw new Exception("O parâmetro de sistema que define a empresa responsável pela fábrica de rações não foi encontrado!");
            }

            EmpresaBO empresa = new EmpresaRepository().ConsultaEmpresa(idEmpresa);

            if (empresa == null)
            {
                throw new Exception("A empresa responsável pela fábrica de rações definida na tela de parâmetros não consta no cadastro!");
            }

            int idAno = new ParametroDeSistemaRepository().ValorDeParametroAsInt("ID_ANO_AGRICOLA_ATUAL");

            if (idAno == 0)
            {
                throw new Exception("O parâmetro de sistema que define o ano atual para a contabilidade não foi encontrado!");
            }

            AnoAgricolaBO ano = new AnoAgricolaRepository().ConsultaAno(idAno);

            if (ano == null)
            {
                throw new Exception("O ano atual para a contabilidade definido na tela de parâmetros não consta no cadastro!");
            }

            // Picks the movement for the batch's own product, whose value becomes the entry total;
            // if none matches, movimentoDoItem stays null and reading its Valor below throws.
            foreach (MovimentoDeEstoque m in movimentosDeEstoque)
            {
                if (m.IdItem == batelada.idItemDeEstoque)
                {
                    movimentoDoItem = m;
                    break;
                }
            }

            LancamentoContabil lancamento = new LancamentoContabil();
            lancamento.IdEmpresa = empresa.Id;
            lancamento.IdAnoAgricola = ano.Id;
            lancamento.DataReferencia = batelada.DataDeProducao;
            // QuantidadeAProduzir is used because EstornaProducao has already zeroed the produced
            // quantity.
            lancamento.Historico = string.Format("Estorno da produção de {0} Kg de {1} em {2}", batelada.QuantidadeAProduzir, batelada.NomeDoItemDeEstoque, batelada.DataDeProducao.ToString("dd/MM/yyyy"));
            lancamento.Valor = movimentoDoItem.Valor;
            lancamento.NumeroDocumento = string.Format("Batelada {0}", batelada.NumeroDaBatelada);
            lancamento.Origem = "BateladaDeRacao";
            lancamento.IdOrigem = batelada.Id;
            lancamento.IsPrevisao = false;
            lancamento.IsTransferenciaDeSaldo = false;

            // The entry is saved before its lines are built, and each line copies lancamento.Id.
            GenericDAO<LancamentoContabil>.Save(db, lancamento);

            string natureza;
            ItemDeEstoqueBO itemDeEstoque;
            GrupoDeEstoqueBO grupoDeEstoque;
            PartidaContabil partidaContabil;

            foreach (MovimentoDeEstoque movimento in movimentosDeEstoque)
            {
                // Inflows become debits and outflows become credits. Lines are merged per
                // direction and per account of the item's stock group, so two ingredients whose
                // groups share an account, both returning as ENTRADA, add their values and
                // quantities into one DEBITO line.
                natureza = movimento.Natureza == "ENTRADA" ? "DEBITO" : "CREDITO";
                itemDeEstoque = new ItemDeEstoqueRepository().ConsultaItem(movimento.IdItem);
                grupoDeEstoque = new GrupoDeEstoqueRepository().ConsultaGrupo(itemDeEstoque.IdGrupo);

                partidaContabil = lancamento.Partidas.Where(p => p.Natureza == natureza && p.IdContaContabil == grupoDeEstoque.IdContaContabil).SingleOrDefault();

                if (partidaContabil == null)
                {
                    partidaContabil = new PartidaContabil();
                    partidaContabil.IdLancamento = lancamento.Id;
                    partidaContabil.IdEmpresa = lancamento.IdEmpresa;
                    partidaContabil.DataReferencia = lancamento.DataReferencia;
                    partidaContabil.IsPrevisao = lancamento.IsPrevisao;
                    partidaContabil.IdContaContabil = grupoDeEstoque.IdContaContabil;
                    partidaContabil.IdCentroDeCusto = null;
                    partidaContabil.IdUnidadeDeNegocio = null;
                    partidaContabil.Natureza = natureza;
                    partidaContabil.IdClienteFornecedor = 0;

                    lancamento.Partidas.Add(partidaContabil);
                }

                partidaContabil.Valor += movimento.Valor;
                partidaContabil.Quantidade += movimento.Quantidade;
            }

            new PartidaContabilDAO().Salva(db, lancamento.Partidas);
        }

        private List<MovimentoDeEstoque> atualizaEstoqueEstorno(BateladaDeRacao batelada, int idUsuario)
        {
            List<MovimentoDeEstoque> movimentosDeEstoque = new MovimentoDeEstoqueDAO().Lista("ProducaoDeRacao", batelada.Id);
            List<MovimentoDeEstoque> movimentosDeEstorno = new List<MovimentoDeEstoque>();
            MovimentoDeEstoque movimento;

            foreach (MovimentoDeEstoque m in movimentosDeEstoque)
            {
                // Each original movement is unlinked from the batch by clearing IdOrigem, and it
                // is saved that way below.
                m.IdOrigem = 0;

                movimento = new MovimentoDeEstoque();
                movimento.IdItem = m.IdItem;
                movimento.NomeDoItem = m.NomeDoItem;
                movimento.IdLocal = m.IdLocal;
                movimento.IdUsuario = idUsuario;
                movimento.DataEHora = DateTime.Now;
                // The mirror flips the direction and copies quantity, value and cost, so
                // ingredients come back as ENTRADA and the product leaves as SAIDA.
                movimento.Natureza = m.Natureza == "ENTRADA" ? "SAIDA" : "ENTRADA";
                movimento.NumeroDocumento = "";
                movimento.DataReferencia = batelada.DataDeProducao;
                movimento.Quantidade = m.Quantidade;
                movimento.NumeroDeVolumes = m.NumeroDeVolumes;
                movimento.Valor = m.Valor;
                movimento.CustoMedio = m.CustoMedio;
                // Unlike the original history text, this one is dated with today rather than with
                // the production date.
                movimento.Historico = string.Format("Estorno da produção de {0} Kg de {1} em {2}", batelada.QuantidadeAProduzir, batelada.NomeDoItemDeEstoque, DateTime.Today.ToString("dd/MM/yyyy"));
                movimento.Origem = "EstornoProducaoDeRacao";
                movimento.IdOrigem = batelada.Id;
                movimento.IdUnidadeDeVolume = m.IdUnidadeDeVolume;
                movimento.IdUnidadeDeMedida = m.IdUnidadeDeMedida;
                movimento.Multiplo = m.Multiplo;

                movimentosDeEstorno.Add(movimento);
            }

            new MovimentoDeEstoqueDAO().Salva(movimentosDeEstoque);
            new MovimentoDeEstoqueDAO().Salva(movimentosDeEstorno);

            // Only the reversed outflows, which are the product leaving stock, are passed to
            // Valida.
            List<MovimentoDeEstoque> movimentosDevem = movimentosDeEstorno.Where(m => m.Natureza == "SAIDA").ToList();
            new SaldoDeEstoqueRepository().Valida(movimentosDevem);

            return movimentosDeEstorno;
        }

        private void geraIngredientes(BateladaDeRacao batelada)
        {
            // Existing ingredients are deleted before the formula lookup, so when no active
            // formula exists the exception is thrown after the delete has already happened.
            List<IngredienteDeBatelada> ingredientes = new IngredienteDeBateladaDAO().Lista(batelada.Id);
            IngredienteDeBateladaDAO.Delete(ingredientes);

            FormulaDeRacao formula = new FormulaDeRacaoManager().ConsultaFormulaVigente(batelada.idItemDeEstoque);

            if (formula == null)
            {
                throw new Exception("Não é possível concluir a operação porque há um ou mais produtos que não possuem fórmula ativa no cadastro.");
            }

            ingredientes.Clear();
            IngredienteDeBatelada ingrediente;

            foreach (ItemDeFormulaDeRacao item in formula.Itens)
            {
                ingrediente = new IngredienteDeBatelada();
                ingrediente.IdBatelada = batelada.Id;
                ingrediente.IdProduto = item.IdProduto;
                // The formula quantity is copied unchanged; AtualizaEstoque reads it as an amount
                // per 1000 of the produced quantity.
                ingrediente.Quantidade = item.Quantidade;

                ingredientes.Add(ingrediente);
            }

            IngredienteDeBateladaDAO.Save(ingredientes);
        }
    }
}
