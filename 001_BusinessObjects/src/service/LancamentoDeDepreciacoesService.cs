/*
 * Posts depreciation for a set of assets. It first removes any depreciation movements already
 * recorded for the same reference date and items, together with their accounting entries. It then
 * inserts one new movement per item, and builds, validates and saves one accounting entry per
 * item, linked to that movement. The data context is taken once per service instance and used for
 * the inserts.
 */
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.dto;
using System.Linq;
using Domain.bo;
using System.Collections.Generic;
using Domain.entity;
using Domain.vo;
using Domain.factory;

namespace BusinessObjects.service
{
    public class LancamentoDeDepreciacoesService
    {
        private readonly AppDataContext Db = WorkingUnit.GetDb();
        public void LancaDepreciacoes(LancamentoDeDepreciacoesDTO lancamento)
        {
            var idsItens = lancamento.Itens.Select(i => i.IdItem).ToList();
            var movimentosAntigos = new MovimentoDeImobilizadoRepository().ListaMovimentos(TipoDeMovimentoDeImobilizadoVO.Depreciacao.Id, lancamento.DataDeReferencia, idsItens);
            if (movimentosAntigos.Any())
            {
                var idsMovimentos = movimentosAntigos.Select(m => m.Id).ToList();
                var dataMinima = movimentosAntigos.Min(m => m.DataDoMovimento);
                // The earliest date among the old movements is validated before anything is
                // deleted.
                new LancamentoContabilValidator().Valida(dataMinima);
                new MovimentoDeImobilizadoRepository().ExcluirMovimentos(idsMovimentos);
                new LancamentoContabilRepository().Exclui("Depreciação", idsMovimentos);
            }
            var factory = new MovimentoDeImobilizadoFactory();
            var tabela = Db.GetTable<MovimentoDeImobilizadoEntity>();
            var movimentosPorItem = new Dictionary<int, MovimentoDeImobilizadoEntity>();
            MovimentoDeImobilizadoEntity movimento;
            foreach (var item in lancamento.Itens)
            {
                movimento = factory.CriaMovimento(item, lancamento.DataDeReferencia, lancamento.DataDoLancamento, Db.IdUsuario);
                tabela.InsertOnSubmit(movimento);
                // A repeated IdItem throws here, before SubmitChanges, so no movement from this
                // call gets submitted.
                movimentosPorItem.Add(movimento.IdItem, movimento);
            }
            // Movements are submitted before the entries are built, and each entry takes its
            // IdMovimento from the submitted movement.
            Db.SubmitChanges();
            new LancamentoContabilValidator().Valida(lancamento.DataDoLancamento);
            var anoRepo = new AnoAgricolaRepository();
            var ano = anoRepo.ConsultaOuCriaAno(lancamento.DataDeReferencia);
            var lancamentos = new List<LancamentoContabilBO>();
            var lancamentosFactory = new LancamentoContabilFactory();
            var lancamentoContabilValidator = new LancamentoContabilValidator();
            LancamentoContabilBO lancamentoAsset;
            foreach (var item in lancamento.Itens)
            {
                if (!movimentosPorItem.ContainsKey(item.IdItem)) continue;
                item.IdMovimento = movimentosPorItem[item.IdItem].Id;
                lancamentoAsset = lancamentosFactory.Cria(item, lancamento.FrequenciaDeDepreciacao, lancamento.DataDeReferencia, lancamento.DataDoLancamento, ano.Id);
                // Each entry is validated as it is built. One failure stops the loop before Salva,
                // while the movements already submitted stay in place.
                lancamentoContabilValidator.Valida(lancamentoAsset);
                lancamentos.Add(lancamentoAsset);
            }
            var lancamentoContabilRepository = new LancamentoContabilRepository();
            lancamentoContabilRepository.Salva(lancamentos);
        }
    }
}
