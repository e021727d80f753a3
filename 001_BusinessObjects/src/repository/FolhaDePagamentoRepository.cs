/*
 * Loads and saves payroll sheets with their child rows (earnings, deductions, taxes, items and
 * commitments) through the GetTable/InsertOnSubmit/SubmitChanges table API on Db. It also keeps
 * the payable bills tied to each sheet's commitments in step with their amounts. Consulta builds a
 * business object from the sheet view plus ordered child views through the factory. Salva writes
 * the sheet first so a new sheet gets its Id, then reconciles each child collection by Id (0 means
 * new, positive means stored), and links commitments to bills before saving the commitment rows.
 * Exclui takes the sheet's amounts off its bills before deleting the sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using Domain.factory;
using Domain.proxy;
using Domain.view;
using BusinessObjects.dao;

namespace BusinessObjects.repository
{
    public class FolhaDePagamentoRepository : RepositoryBase
    {
        /// <summary>
        /// Copies business-object fields onto entities; the one instance is reused for the sheet
        /// and every child type.
        /// </summary>
        private readonly FolhaDePagamentoAdapter adapter = new FolhaDePagamentoAdapter();
        private readonly FolhaDePagamentoFactory factory = new FolhaDePagamentoFactory();

        /// <summary>
        /// Returns each reference date once; dates are compared as full DateTime values, so two
        /// sheets on the same day with different times are listed separately.
        /// </summary>
        public List<DateTime> ListaDatasDeReferencia()
        {
            var query = from folha in Db.GetTable<FolhaDePagamentoEntity>() orderby folha.DataDeReferencia select folha.DataDeReferencia;
            return query.Distinct().ToList();
        }

        /// <summary>
        /// Matches the reference date exactly and projects only summary columns into proxies, so no
        /// child rows are loaded for the listing.
        /// </summary>
        public List<FolhaDePagamentoProxy> Lista(DateTime dataDeReferencia)
        {
            var query =
                from folha in Db.GetTable<FolhaDePagamentoView>() where folha.DataDeReferencia == dataDeReferencia
                select new FolhaDePagamentoProxy
                {
                    Id = folha.Id,
                    IdEmpresa = folha.IdEmpresa,
                    DataDeReferencia = folha.DataDeReferencia,
                    Historico = folha.Historico,
                    NomeDoCentroDeCusto = folha.NomeDoCentroDeCusto,
                    ValorTotalLiquido = folha.ValorTotalLiquido
                };

            return query.ToList();
        }

        /// <summary>
        /// Filters only on the bill's Id, so it returns every commitment row linked to that bill,
        /// whichever sheet it belongs to.
        /// </summary>
        public List<CompromissoDeFolhaDePagamentoEntity> ListaCompromissos(ContaAPagar contaAPagar)
        {
            var query = from compromisso in Db.GetTable<CompromissoDeFolhaDePagamentoEntity>() where compromisso.IdContaAPagar == contaAPagar.Id select compromisso;
            return query.ToList();
        }

        /// <summary>
        /// Returns null when no sheet has this Id. Otherwise it hands the sheet row and five child
        /// queries to the factory, each filtered by IdFolha and ordered by Id. The child queries
        /// are not materialized here, so they run when the factory enumerates them.
        /// </summary>
        public Domain.bo.FolhaDePagamento Consulta(int id)
        {
            var queryWhereFolha = Db.GetTable<FolhaDePagamentoView>().Where(f => f.Id == id);
            if(!queryWhereFolha.Any()) return null;

            var queryWhereItens = Db.GetTable<ItemDeFolhaDePagamentoView>().Where(item => item.IdFolha == id).OrderBy(item => item.Id);
            var queryWhereCompromissos = Db.GetTable<CompromissoDeFolhaDePagamentoView>().Where(compromisso => compromisso.IdFolha == id).OrderBy(compromisso => compromisso.Id);

            var queryWhereProventos = Db.GetTable<ProventoEmFolhaDePagamentoView>().Where(provento => provento.IdFolha == id).OrderBy(provento => provento.Id);
            var queryWhereDescontos = Db.GetTable<DescontoEmFolhaDePagamentoView>().Where(desconto => desconto.IdFolha == id).OrderBy(desconto => desconto.Id);
            var queryWhereTributos = Db.GetTable<TributoEmFolhaDePagamentoView>().Where(tributo => tributo.IdFolha == id).OrderBy(tributo => tributo.Id);            

            var folha = factory.Cria(
                queryWhereFolha.FirstOrDefault(),
                queryWhereProventos, queryWhereDescontos, queryWhereTributos, queryWhereItens, queryWhereCompromissos
            );

            return folha;
        }

        /// <summary>
        /// The order of steps matters. salvaFolha assigns the Id of a new sheet, which every child
        /// step uses as IdFolha. salvaContasAPagar runs before salvaCompromissos because it sets
        /// each commitment's IdContaAPagar before the commitment is passed to the adapter.
        /// </summary>
        public void Salva(Domain.bo.FolhaDePagamento folha)
        {
            salvaFolha(folha);

            salvaProventos(folha);
            salvaDescontos(folha);
            salvaTributos(folha);
            salvaItens(folha);

            salvaContasAPagar(folha);
            salvaCompromissos(folha);
        }

        /// <summary>
        /// Bills are adjusted first, while the commitment rows that point to them can still be read
        /// by IdFolha.
        /// </summary>
        public void Exclui(Domain.bo.FolhaDePagamento folha)
        {
            excluiContasAPagar(folha);
            excluiFolha(folha);
        }

        private void salvaFolha(Domain.bo.FolhaDePagamento folha)
        {
            // Id 0 marks a sheet not yet stored; after the insert is submitted, the generated key
            // is copied back so the later steps can use it.
            if(folha.Id == 0)
            {
                var folhaEntity = new FolhaDePagamentoEntity();
                adapter.Adapta(folha, folhaEntity);

                Db.GetTable<FolhaDePagamentoEntity>().InsertOnSubmit(folhaEntity);
                Db.SubmitChanges();

                folha.Id = folhaEntity.Id;
            }
            else
            {
                // For a stored sheet, loads its entity and overwrites its fields; throws when no
                // row has that Id.
                var folhaEntity = Db.GetTable<FolhaDePagamentoEntity>().Cast<FolhaDePagamentoEntity>().FirstOrDefault(f => f.Id == folha.Id);
                if (folhaEntity == null) throw new Exception("Folha não encontrada!");

                adapter.Adapta(folha, folhaEntity);
                Db.SubmitChanges();
            }
        }

        /// <summary>
        /// Reconciles earnings in three passes: Id 0 rows are queued for insert, positive Ids
        /// update the stored row or throw if it is missing, and stored rows whose Id is not kept
        /// are deleted. Example: stored {5,6,7} and business object {0,5,7} inserts one row,
        /// updates 5 and 7, and deletes 6.
        /// </summary>
        private void salvaProventos(Domain.bo.FolhaDePagamento folha)
        {
            var novosProventos = folha.Proventos.Where(p => p.Id == 0);
            foreach (var p in novosProventos)
            {
                var pe = new ProventoEmFolhaDePagamentoEntity { IdFolha = folha.Id };
                adapter.Adapta(p, pe);
                Db.GetTable<ProventoEmFolhaDePagamentoEntity>().InsertOnSubmit(pe);
            }

            // This query runs while the inserts are only queued, so the dictionary holds only rows
            // already in the database. The pending new rows have no Id yet and so are never picked
            // for deletion.
            var proventosExistentes = Db.GetTable<ProventoEmFolhaDePagamentoEntity>().Where(p=> p.IdFolha == folha.Id).ToDictionary(i => i.Id);
            var proventosMantidos = folha.Proventos.Where(p => p.Id > 0);
            foreach (var p in proventosMantidos)
            {
                if (!proventosExistentes.ContainsKey(p.Id)) throw new Exception(string.Format("Provento {0} não encontrado!", p.Id));

                var pe = proventosExistentes[p.Id];
                adapter.Adapta(p, pe);
            }

            // Kept Ids are exactly the positive Ids on the business object; any stored row outside
            // this list is removed.
            var idsMantidos = folha.Proventos.Where(c => c.Id > 0).Select(c => c.Id).ToList();
            var paraExcluir = proventosExistentes.Values.Where(e => !idsMantidos.Contains(e.Id)).ToList();

            if(paraExcluir.Any())
            {
                Db.GetTable<ProventoEmFolhaDePagamentoEntity>().DeleteAllOnSubmit(paraExcluir);
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Same three-pass reconciliation as salvaProventos, applied to deductions.
        /// </summary>
        private void salvaDescontos(Domain.bo.FolhaDePagamento folha)
        {
            var novosDescontos = folha.Descontos.Where(d => d.Id == 0);
            foreach (var d in novosDescontos)
            {
                var de = new DescontoEmFolhaDePagamentoEntity { IdFolha = folha.Id };
                adapter.Adapta(d, de);
                Db.GetTable<DescontoEmFolhaDePagamentoEntity>().InsertOnSubmit(de);
            }

            var descontosExistentes = Db.GetTable<DescontoEmFolhaDePagamentoEntity>().Where(d => d.IdFolha == folha.Id).ToDictionary(i => i.Id);
            var descontosMantidos = folha.Descontos.Where(d => d.Id > 0);
            foreach (var d in descontosMantidos)
            {
                if (!descontosExistentes.ContainsKey(d.Id)) throw new Exception(string.Format("Desconto {0} não encontrado!", d.Id));

                var de = descontosExistentes[d.Id];
                adapter.Adapta(d, de);
            }

            var idsMantidos = folha.Descontos.Where(c => c.Id > 0).Select(c => c.Id).ToList();
            var paraExcluir = descontosExistentes.Values.Where(e => !idsMantidos.Contains(e.Id)).ToList();

            if (paraExcluir.Any())
            {
                Db.GetTable<DescontoEmFolhaDePagamentoEntity>().DeleteAllOnSubmit(paraExcluir);
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Inserts new taxes and updates kept ones by Id. Unlike the other child collections,
        /// stored tax rows absent from the business object are left in place.
        /// </summary>
        private void salvaTributos(Domain.bo.FolhaDePagamento folha)
        {
            var novosTributos = folha.Tributos.Where(t => t.Id == 0);
            foreach (var t in novosTributos)
            {
                var te = new TributoEmFolhaDePagamentoEntity { IdFolha = folha.Id };
                adapter.Adapta(t, te);
                Db.GetTable<TributoEmFolhaDePagamentoEntity>().InsertOnSubmit(te);
            }

            var tributosEntity = Db.GetTable<TributoEmFolhaDePagamentoEntity>().Where(t => t.IdFolha == folha.Id).ToDictionary(i => i.Id);
            var tributosMantidos = folha.Tributos.Where(t => t.Id > 0);
            foreach (var t in tributosMantidos)
            {
                if (!tributosEntity.ContainsKey(t.Id)) throw new Exception(string.Format("Tributo {0} não encontrado!", t.Id));

                var te = tributosEntity[t.Id];
                adapter.Adapta(t, te);
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Same three-pass reconciliation as salvaProventos, applied to items.
        /// </summary>
        private void salvaItens(Domain.bo.FolhaDePagamento folha)
        {
            var novosItens = folha.Itens.Where(i => i.Id == 0);
            foreach (var i in novosItens)
            {
                var ie = new ItemDeFolhaDePagamentoEntity { IdFolha = folha.Id };
                adapter.Adapta(i, ie);
                Db.GetTable<ItemDeFolhaDePagamentoEntity>().InsertOnSubmit(ie);
            }

            var itensExistentes = Db.GetTable<ItemDeFolhaDePagamentoEntity>().Where(i => i.IdFolha ==folha.Id).ToDictionary(i => i.Id);
            var itensMantidos = folha.Itens.Where(i => i.Id > 0);
            foreach (var i in itensMantidos)
            {
                if(!itensExistentes.ContainsKey(i.Id)) throw new Exception(string.Format("Item {0} não encontrado!", i.Id));

                var ie = itensExistentes[i.Id];
                adapter.Adapta(i, ie);
            }

            var idsMantidos = folha.Itens.Where(c => c.Id > 0).Select(c => c.Id).ToList();
            var paraExcluir = itensExistentes.Values.Where(e => !idsMantidos.Contains(e.Id)).ToList();

            if (paraExcluir.Any())
            {
                Db.GetTable<ItemDeFolhaDePagamentoEntity>().DeleteAllOnSubmit(paraExcluir);
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Rebuilds the link between commitments and payable bills. It first takes back the amounts
        /// that this sheet's stored commitments had booked. Then it assigns each current commitment
        /// to a bill and adds the amount back: a bill that already held this sheet's amounts, else
        /// a matching open payroll bill, else a new one. Example: a bill at 1000 holding a stored
        /// 300 commitment drops to 700; if that commitment is now 350, it rises to 1050.
        /// </summary>
        private void salvaContasAPagar(Domain.bo.FolhaDePagamento folha)
        {
            // Only stored commitments with a bill link are read, since these are the amounts
            // currently booked against bills.
            var compromissos = Db.GetTable<CompromissoDeFolhaDePagamentoEntity>().Where(c => c.IdFolha == folha.Id && c.IdContaAPagar != null).ToList();
            var idsContasAPagarExistentes = compromissos.Select(c => c.IdContaAPagar.Value).Distinct().ToList();
            var contasAPagarExistentes = (from c1 in new ContaAPagarDAO().Lista(idsContasAPagarExistentes) select c1).ToList();

            foreach(var compromisso in compromissos)
            {
                var contaAPagar = contasAPagarExistentes.Where(c => c.Id == compromisso.IdContaAPagar.Value).FirstOrDefault();
                // A link to a bill the DAO did not return is skipped, leaving nothing to subtract
                // for it.
                if(contaAPagar != null)
                {
                    contaAPagar.ValorPrincipal -= compromisso.Valor;
                    contaAPagar.Valor -= compromisso.Valor;
                }
            }

            // When this system parameter is on and the sheet has a business unit, candidate bills
            // are limited to the unit's parent unit.
            var classificarTitulosPorUnidade = new ParametroDeSistemaRepository().ValorDeParametroAsBool("CLASSIFICAR_TITULOS_POR_UNIDADE_DE_NEGOCIO");
            UnidadeDeNegocioBO unidadeDeNegocio = null;
            var idsFornecedores = folha.Compromissos.Select(c => c.IdFornecedor).Distinct().ToList();

            // Candidate bills share the company, belong to one of the commitments' suppliers, have
            // origin "Folha Pgto", and carry the sheet's CEI registration as document number; both
            // being null also counts as a match.
            var queryContas = Db.GetTable<ContaAPagar>().Select(c => c);
            queryContas = queryContas.Where(c => c.IdEmpresa == folha.IdEmpresa);
            queryContas = queryContas.Where(c => idsFornecedores.Contains(c.IdFornecedor));
            queryContas = queryContas.Where(c => c.Origem == "Folha Pgto");
            queryContas = queryContas.Where(c => (c.NumeroDocumento == folha.MatriculaCEI || (c.NumeroDocumento == null && folha.MatriculaCEI == null)));

            if(classificarTitulosPorUnidade)
            {
                if(folha.IdUnidadeDeNegocio != null)
                {
                    unidadeDeNegocio = new UnidadeDeNegocioRepository().ConsultaUnidade(folha.IdUnidadeDeNegocio.Value);
                    queryContas = queryContas.Where(c => c.IdUnidadeDeNegocio == unidadeDeNegocio.IdUnidadeMae);
                }
            }

            var contasAPagarParaPesquisa = queryContas.ToList();

            foreach(var compromisso in folha.Compromissos)
            {
                var fornecedor = new ClienteFornecedorRepository().ConsultaClienteFornecedor(compromisso.IdFornecedor);
                if(fornecedor == null) throw new Exception("Fornecedor não cadastrado!");

                ContaAPagar contaAPagar;
                // Bills already tied to this sheet are searched first. With unit classification on
                // and a unit set, the bill's unit must also equal the sheet's unit.
                if(classificarTitulosPorUnidade && folha.IdUnidadeDeNegocio != null)
                {
                    contaAPagar = contasAPagarExistentes.FirstOrDefault(c => c.IdFornecedor == compromisso.IdFornecedor && c.DataVencimento == compromisso.Vencimento.Value && c.IdUnidadeDeNegocio == folha.IdUnidadeDeNegocio);
                }
                else
                {
                    contaAPagar = contasAPagarExistentes.FirstOrDefault(c => c.IdFornecedor == compromisso.IdFornecedor && c.DataVencimento == compromisso.Vencimento.Value);
                }
                
                if(contaAPagar == null)
                {
                    // Falls back to the candidate payroll bills, matching only on supplier and due
                    // date.
                    contaAPagar = contasAPagarParaPesquisa.FirstOrDefault(c => c.IdFornecedor == compromisso.IdFornecedor && c.DataVencimento == compromisso.Vencimento.Value);
                }

                // A new bill is added to contasAPagarExistentes, so a later commitment with the
                // same supplier and due date reuses it instead of creating a second bill.
                if (contaAPagar == null)
                {
                    contaAPagar = new ContaAPagarFactory().Cria(folha, compromisso, fornecedor.FormaDeCobranca);
                    contasAPagarExistentes.Add(contaAPagar);
                    Db.GetTable<ContaAPagar>().InsertOnSubmit(contaAPagar);
                }

                contaAPagar.IdFornecedor = compromisso.IdFornecedor;
                // Whatever bill was chosen, its unit is set to the loaded parent unit, or cleared
                // when no unit was loaded.
                contaAPagar.IdUnidadeDeNegocio = unidadeDeNegocio != null ? unidadeDeNegocio.IdUnidadeMae : null;

                compromisso.ContaAPagar = contaAPagar;
                contaAPagar.ValorPrincipal += compromisso.Valor;
                contaAPagar.Valor += compromisso.Valor;
            }

            // Submitting here gives new bills their generated Ids before the loop below reads
            // them.
            Db.SubmitChanges();

            foreach (var compromisso in folha.Compromissos)
            {
                // Every commitment takes the Id of the bill it was matched to above.
                compromisso.IdContaAPagar = compromisso.ContaAPagar.Id;
            }

            // Removes bills left with no principal and nothing paid. This includes bills whose old
            // commitments moved elsewhere. Example: a bill at 300 whose only 300 commitment
            // changed due date ends at 0 and is deleted, while the new due date gets its own bill.
            var contasZeradas = contasAPagarExistentes.Where(c => c.ValorPrincipal <= 0 && c.ValorPago == 0).ToList();
            if(contasZeradas.Any())
            {
                Db.GetTable<ContaAPagar>().DeleteAllOnSubmit(contasZeradas);
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Same reconciliation pattern for commitment rows, with the sheet Id passed to the
        /// adapter. Entities queued for insert are also kept in a list, so their generated Ids can
        /// be written back after the submit.
        /// </summary>
        private void salvaCompromissos(Domain.bo.FolhaDePagamento folha)
        {
            var novasContasAAdicionar = new List<CompromissoDeFolhaDePagamentoEntity>();
            var novosCompromissos = folha.Compromissos.Where(c => c.Id == 0);
            foreach (var compromisso in novosCompromissos)
            {
                var entity = new CompromissoDeFolhaDePagamentoEntity();
                adapter.Adapta(folha.Id, compromisso, entity);

                novasContasAAdicionar.Add(entity);
                Db.GetTable<CompromissoDeFolhaDePagamentoEntity>().InsertOnSubmit(entity);
            }

            // Runs after the inserts are queued but before they are submitted, so the new rows are
            // not in this dictionary and cannot be deleted below.
            var compromissosExistentes = Db.GetTable<CompromissoDeFolhaDePagamentoEntity>().Where(c => c.IdFolha == folha.Id).ToDictionary(i => i.Id);
            var compromissosMantidos = folha.Compromissos.Where(c => c.Id > 0);
            foreach (var compromisso in compromissosMantidos)
            {
                if (!compromissosExistentes.ContainsKey(compromisso.Id)) throw new Exception(string.Format("Conta a pagar {0} não encontrada!", compromisso.Id));

                var compromissoEntity = compromissosExistentes[compromisso.Id];
                adapter.Adapta(folha.Id, compromisso, compromissoEntity);
            }

            var idsMantidos = folha.Compromissos.Where(c => c.Id > 0).Select(c => c.Id).ToList();
            var compromissosParaExcluir = compromissosExistentes.Values.Where(e => !idsMantidos.Contains(e.Id)).ToList();

            if (compromissosParaExcluir.Any())
            {
                Db.GetTable<CompromissoDeFolhaDePagamentoEntity>().DeleteAllOnSubmit(compromissosParaExcluir);
            }

            Db.SubmitChanges();

            // The index advances only for commitments with Id 0, the same filter and order used to
            // fill novasContasAAdicionar. Example: commitments with Ids {0, 8, 0} take the first
            // and second new entities' Ids.
            var indiceNovo = 0;
            foreach (var compromisso in folha.Compromissos)
            {
                if (compromisso.Id == 0)
                {
                    // Newly inserted entities are matched back to their commitments by the order
                    // in which they were inserted.
                    var novoCompromissoEntity = novasContasAAdicionar.ElementAtOrDefault(indiceNovo++);
                    if (novoCompromissoEntity != null)
                    {
                        compromisso.Id = novoCompromissoEntity.Id;
                    }
                }   
            }
        }
        
        /// <summary>
        /// Throws when the sheet row no longer exists; otherwise deletes that single row.
        /// </summary>
        private void excluiFolha(Domain.bo.FolhaDePagamento folha)
        {
            var query = Db.GetTable<FolhaDePagamentoEntity>().Cast<FolhaDePagamentoEntity>().Where(f => f.Id == folha.Id);
            var folhaEntity = query.FirstOrDefault();

            if (folhaEntity == null) throw new Exception("Folha não encontrada!");

            Db.GetTable<FolhaDePagamentoEntity>().DeleteOnSubmit(folhaEntity);
            Db.SubmitChanges();
        }

        /// <summary>
        /// Subtracts this sheet's commitment amounts from their bills, as at the start of
        /// salvaContasAPagar, then deletes bills left with principal at or below zero and nothing
        /// paid. Example: a 500 bill with one 500 commitment from this sheet drops to 0 and is
        /// deleted, while one also carrying 200 from another sheet stays at 200.
        /// </summary>
        private void excluiContasAPagar(Domain.bo.FolhaDePagamento folha)
        {
            var compromissos = Db.GetTable<CompromissoDeFolhaDePagamentoEntity>().Where(c => c.IdFolha == folha.Id && c.IdContaAPagar != null).ToList();
            var idsContasAPagar = compromissos.Select(c => c.IdContaAPagar.Value).Distinct().ToList();
            var contasAPagar = (from c1 in new ContaAPagarDAO().Lista(idsContasAPagar) select c1).ToDictionary(c => c.Id);

            foreach (var compromisso in compromissos)
            {
                if (contasAPagar.ContainsKey(compromisso.IdContaAPagar.Value))
                {
                    var conta = contasAPagar[compromisso.IdContaAPagar.Value];
                    conta.ValorPrincipal -= compromisso.Valor;
                    conta.Valor -= compromisso.Valor;
                }
            }

            var contasAPagarExcluir = contasAPagar.Values.Where(c => c.ValorPrincipal <= 0 && c.ValorPago == 0).ToList();
            // Returns early when no bill qualifies for deletion.
            if (!contasAPagarExcluir.Any()) return;

            Db.GetTable<ContaAPagar>().DeleteAllOnSubmit(contasAPagarExcluir);
            Db.SubmitChanges();
        }
    }
}
