/*
 * Turns feed-production batches into accounting entries, and adjusts a saved entry when its stock
 * movement's value changes. Contabiliza checks the posting date and resolves the company and
 * current agricultural year from system parameters. It then loads all stock items and groups once
 * into dictionaries, has the factory build one entry per batch, and saves them in a single call.
 * AjustaLancamento cuts an entry down to one debit and one matching credit and shifts both by the
 * change in movement value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.repository;

namespace BusinessObjects.service
{
    public class ContabilizadorDeBateladasDeRacao
    {
        public void Contabiliza(List<Domain.entity.BateladaDeRacao> bateladas)
        {
            // An empty list throws here from First. The validator is run only against the first
            // batch's production date.
            new LancamentoContabilValidator().Valida(bateladas.First().DataDeProducao);
            var parametroRepo = new ParametroDeSistemaRepository();
            var idEmpresa = parametroRepo.ValorDeParametroAsInt("RACOES_ID_EMPRESA");
            if (idEmpresa == 0)
            {
                throw new Exception("O parâmetro de sistema que define a empresa responsável pela fábrica de rações não foi encontrado!");
            }
            var empresa = new EmpresaRepository().ConsultaEmpresa(idEmpresa);
            if (empresa == null)
            {
                throw new Exception("A empresa responsável pela fábrica de rações definida na tela de parâmetros não consta no cadastro!");
            }
            var idAno = parametroRepo.ValorDeParametroAsInt("ID_ANO_AGRICOLA_ATUAL");
            if (idAno == 0)
            {
                throw new Exception("O parâmetro de sistema que define o ano atual para a contabilidade não foi encontrado!");
            }
            var ano = new AnoAgricolaRepository().ConsultaAno(idAno);
            if (ano == null)
            {
                throw new Exception("O ano atual para a contabilidade definido na tela de parâmetros não consta no cadastro!");
            }
            // Loading every item and group up front lets the factory resolve each batch without
            // per-batch queries. ToDictionary throws if two records share an Id.
            var items = new ItemDeEstoqueRepository().ListaItens().ToDictionary(i => i.Id);
            var grupos = new GrupoDeEstoqueRepository().ListaGrupos().ToDictionary(g => g.Id);
            var lancamentos = new List<Domain.bo.LancamentoContabilBO>();
            foreach (var batelada in bateladas)
            {
                var lancamento = new Domain.factory.LancamentoContabilFactory().Cria(batelada, idEmpresa, idAno, items, grupos);
                lancamentos.Add(lancamento);
            }
            // Nothing is saved until every batch has become an entry, so a factory failure leaves
            // no partial set from this call.
            new LancamentoContabilRepository().Salva(lancamentos);
        }

        public void AjustaLancamento(Domain.bo.LancamentoContabilBO lancamento, Domain.entity.MovimentoDeEstoque movimento, decimal valorOriginal)
        {
            var item = new ItemDeEstoqueRepository().ConsultaItem(movimento.IdItem);
            var grupo = new GrupoDeEstoqueRepository().ConsultaGrupo(item.IdGrupo);
            var partidaDebito = lancamento.Partidas.Where(p => p.ValorDebito != null).FirstOrDefault();
            // Seleciona a partida em crédito. Porém, o lançamento pode ter mais de uma partida em crédito, então esta seleção pode não ser tão simples assim.
            var partidasCredito = lancamento.Partidas.Where(p => p.ValorCredito != null).ToList();
            Domain.bo.LancamentoContabilBO.Partida partidaCredito;
            if (partidasCredito.Count == 1)
            {
                // Se só tem uma partida em crédito, então esta é a partida em crédito!
                partidaCredito = partidasCredito.First();
            }
            else
            {
                // Se tem mais de uma partida em crédito, então sai procurando uma partida que "case" com o grupo do item
                partidaCredito = partidasCredito.Where(p => p.IdContaContabil == grupo.IdContaContabil
                    && p.Quantidade == movimento.Quantidade && p.ValorCredito == valorOriginal).FirstOrDefault();
                if (partidaCredito == null)
                {
                    // Se não achou, dá uma segunda chance (quantidade pode não ter sido preenchida no movimento original)
                    partidaCredito = partidasCredito.Where(p => p.IdContaContabil == grupo.IdContaContabil && p.ValorCredito == valorOriginal).FirstOrDefault();
                }
            }

            // The partidas list is replaced, so any other credit partidas are removed from the
            // entry and only the selected debit and credit remain.
            lancamento.Partidas = new System.ComponentModel.BindingList<Domain.bo.LancamentoContabilBO.Partida>();
            lancamento.Partidas.Add(partidaDebito);
            lancamento.Partidas.Add(partidaCredito);

            // Example: an original value of 100 and a new movement value of 120 give a difference
            // of 20, so debit, credit and entry total each rise by 20 and the sides stay balanced.
            // A lower new value gives a negative difference and lowers all three.
            var diferencaDoMovimento = movimento.Valor - valorOriginal;
            partidaDebito.ValorDebito += diferencaDoMovimento;
            partidaCredito.ValorCredito += diferencaDoMovimento;
            lancamento.Valor += diferencaDoMovimento;
        }

    }
}
