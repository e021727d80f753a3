/*
 * Builds FolhaDePagamento payroll objects and their lines in three ways: as a blank sheet
 * pre-filled with tribute lines from active events, from imported LancamentoFolhaCordilheira
 * accounting entries matched against the chart of accounts, or by copying stored view rows back
 * into a domain object. Each builder sets up the header, creates all five BindingList collections
 * empty and then fills only the ones its source provides. Sheets built from entries or views then
 * call the sheet's own calculation methods, so those lists must be complete before the calls. The
 * smaller builders make one blank Item, Provento or Desconto for the caller to add.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Domain.dto;
using Domain.bo;
using Domain.view;

namespace Domain.factory {
    /// <summary>
    /// Holds no state, so one instance can serve any number of calls.
    /// </summary>
    public class FolhaDePagamentoFactory {
        /// <summary>
        /// Starts a new sheet for manual entry: ContemProventos is true and the only pre-filled
        /// lines are tributes, one per matching event.
        /// </summary>
        public FolhaDePagamento Cria(EmpresaBO empresa, AnoAgricolaBO anoAgricola, IEnumerable<EventoDeFolhaDePagamentoDTO> eventos) {
            var folha = new FolhaDePagamento();
            // Reference date is the first day of the current month, e.g. any day in a given March
            // gives March 1 of that year, while the posting date stays today.
            folha.DataDeReferencia = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 01);
            folha.DataDeLancamento = DateTime.Today;
            folha.IdEmpresa = empresa.Id;
            folha.Empresa = empresa;
            folha.IdAnoAgricola = anoAgricola.Id;
            folha.NomeDoAnoAgricola = anoAgricola.AnoFormatado;
            folha.ContemProventos = true;

            // All five collections are created here even if some stay empty, so callers can add to
            // or bind any of them without a null check.
            folha.Proventos = new BindingList<FolhaDePagamento.Provento>();
            folha.Descontos = new BindingList<FolhaDePagamento.Desconto>();
            folha.Tributos = new BindingList<FolhaDePagamento.Tributo>();
            folha.Itens = new BindingList<FolhaDePagamento.Item>();
            folha.Compromissos = new BindingList<FolhaDePagamento.Compromisso>();

            // Keeps only events with Situacao true and the Tipo given here; ToList materialises
            // the filter once before the loop.
            var tributos = eventos.Where(e => e.Situacao && e.Tipo == "Tributo ").ToList();
            foreach(var evento in tributos) {
                var tributo = new FolhaDePagamento.Tributo();
                tributo.Categoria = evento.Categoria;
                tributo.Codigo = evento.Codigo;
                tributo.CodigoReduzidoDaContaCredito = evento.CodigoReduzidoDaContaContabilACreditar;
                tributo.CodigoReduzidoDaContaDebito = evento.CodigoReduzidoDaContaContabilADebitar;
                // Both account ids are read with Value, so every selected event must have its
                // debit and credit accounts set, or an InvalidOperationException stops the whole
                // build.
                tributo.IdContaCredito = evento.IdContaContabilACreditar.Value;
                tributo.IdContaDebito = evento.IdContaContabilADebitar.Value;
                tributo.IdEvento = evento.Id;
                tributo.Nome = evento.Nome;
                tributo.NomeDaContaCredito = evento.NomeDaContaContabilACreditar;
                tributo.NomeDaContaDebito = evento.NomeDaContaContabilADebitar;
                folha.Tributos.Add(tributo);
            }

            return folha;
        }

        /// <summary>
        /// Builds a sheet from imported entries, with ContemProventos false; lines come from the
        /// entries and commitments are derived afterwards from the parameters and events.
        /// </summary>
        public FolhaDePagamento Cria(EmpresaBO empresa, AnoAgricolaBO anoAgricola, List<LancamentoFolhaCordilheira> lancamentos, IEnumerable<ContaContabilDTO> contasContabeis, List<ParametroDeFolhaDePagamento> parametros, IEnumerable<EventoDeFolhaDePagamentoDTO> eventos) {
            // An empty entry list is rejected up front, which also keeps First() below from
            // failing.
            if(!lancamentos.Any()) {
                throw new Exception("Nenhum lançamento foi encontrado!");
            }

            var folha = new FolhaDePagamento();
            folha.DataDeReferencia = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 01);
            // The posting date is taken from the first entry only; later entries' dates are not
            // checked.
            folha.DataDeLancamento = lancamentos.First().Data;
            folha.IdEmpresa = empresa.Id;
            folha.Empresa = empresa;
            folha.IdAnoAgricola = anoAgricola.Id;
            folha.NomeDoAnoAgricola = anoAgricola.AnoFormatado;
            folha.ContemProventos = false;

            folha.Proventos = new BindingList<FolhaDePagamento.Provento>();
            folha.Descontos = new BindingList<FolhaDePagamento.Desconto>();
            folha.Tributos = new BindingList<FolhaDePagamento.Tributo>();
            folha.Itens = new BindingList<FolhaDePagamento.Item>();
            folha.Compromissos = new BindingList<FolhaDePagamento.Compromisso>();

            // Only accounts at the deepest level (highest Grau) that are active are indexed, e.g.
            // with levels 1 to 5 only active level-5 accounts can be matched. Max throws if
            // contasContabeis is empty, and ToDictionary throws if two such accounts share a
            // CodigoReduzido.
            var grau = contasContabeis.Max(c => c.Grau);
            var contasPorReduzido = contasContabeis.Where(c => c.Grau == grau && c.Ativa).ToDictionary(c => c.CodigoReduzido, c => c);

            foreach(var lancamento in lancamentos) {
                var item = new FolhaDePagamento.Item();
                // The debit code wins when it is above zero; otherwise the credit code is used,
                // even if it is zero.
                item.CodigoReduzido = lancamento.Debito > 0 ? lancamento.Debito : lancamento.Credito;

                // An unmatched code gets a new empty ContaContabilDTO, so the item keeps that
                // DTO's default Id and the name becomes the code followed by " - " and whatever
                // Nome the empty DTO holds.
                var conta = contasPorReduzido.ContainsKey(item.CodigoReduzido) ? contasPorReduzido[item.CodigoReduzido] : new ContaContabilDTO();
                item.IdContaContabil = conta.Id;
                item.NomeDaContaContabil = string.Format("{0} - {1}", item.CodigoReduzido, conta.Nome);
                item.ValorDebito = lancamento.ValorDebito;
                item.ValorCredito = lancamento.ValorCredito;
                // A null or zero debit value sends the line to the credit side: ValorDebito 0 and
                // ValorCredito 150 give Valor 150 and Natureza "CREDITO". In that case
                // ValorCredito must not be null, or Value throws.
                item.Valor = lancamento.ValorDebito.HasValue && lancamento.ValorDebito.Value != 0 ? lancamento.ValorDebito.Value : lancamento.ValorCredito.Value;
                item.Natureza = lancamento.ValorDebito.HasValue && lancamento.ValorDebito.Value != 0 ? "DEBITO" : "CREDITO";

                folha.Itens.Add(item);
            }

            // Commitments are calculated only after every item has been added, and the item total
            // is calculated after that.
            folha.CalculaCompromissos(parametros, eventos);

            folha.CalculaTotalDosItens();
            
            return folha;
        }

        /// <summary>
        /// Rebuilds a saved sheet from its header view and child view rows, copying ids and
        /// TimeStamp values so the result still refers to the stored records.
        /// </summary>
        public FolhaDePagamento Cria(FolhaDePagamentoView folha, IEnumerable<ProventoEmFolhaDePagamentoView> proventos, IEnumerable<DescontoEmFolhaDePagamentoView> descontos, IEnumerable<TributoEmFolhaDePagamentoView> tributos, IEnumerable<ItemDeFolhaDePagamentoView> itens, IEnumerable<CompromissoDeFolhaDePagamentoView> compromissos) {
            var bo = new FolhaDePagamento();
            bo.Id = folha.Id;
            bo.TimeStamp = folha.TimeStamp;
            bo.IdEmpresa = folha.IdEmpresa;
            bo.IdAnoAgricola = folha.IdAnoAgricola;
            bo.IdCentroDeCusto = folha.IdCentroDeCusto;
            bo.IdUnidadeDeNegocio = folha.IdUnidadeDeNegocio;
            bo.DataDeReferencia = folha.DataDeReferencia;
            bo.DataDeLancamento = folha.DataDeLancamento;
            bo.Historico = folha.Historico;
            bo.ContemProventos = folha.ContemProventos;
            bo.MatriculaCEI = folha.MatriculaCEI;
            bo.IdFuncionario = folha.IdFuncionario;
            bo.NomeDoFuncionario = folha.NomeDoFuncionario;
            bo.ValorLiquidoSalarioMensal = folha.ValorLiquidoSalarioMensal;
            bo.ValorLiquidoDecimoTerceiro = folha.ValorLiquidoDecimoTerceiro;
            bo.ValorLiquidoFerias = folha.ValorLiquidoFerias;
            bo.ValorLiquidoProLabore = folha.ValorLiquidoProLabore;
            bo.ValorLiquidoAutonomos = folha.ValorLiquidoAutonomos;
            bo.ValorLiquidoAdiantamentoSalario = folha.ValorLiquidoAdiantamentoSalario;
            bo.ValorLiquidoAdiantamentoDecimoTerceiro = folha.ValorLiquidoAdiantamentoDecimoTerceiro;
            bo.ValorLiquidoAdiantamentoFerias = folha.ValorLiquidoAdiantamentoFerias;
            bo.ValorLiquidoRescisao = folha.ValorLiquidoRescisao;
            bo.ValorTotalLiquido = folha.ValorTotalLiquido;
            bo.NomeDoAnoAgricola = folha.NomeDoAnoAgricola;
            bo.NomeDoCentroDeCusto = folha.NomeDoCentroDeCusto;

            bo.Proventos = new BindingList<FolhaDePagamento.Provento>();
            bo.Descontos = new BindingList<FolhaDePagamento.Desconto>();
            bo.Tributos = new BindingList<FolhaDePagamento.Tributo>();
            bo.Itens = new BindingList<FolhaDePagamento.Item>();
            bo.Compromissos = new BindingList<FolhaDePagamento.Compromisso>();

            foreach(var provento in proventos) {
                var item = new FolhaDePagamento.Provento { Codigo = provento.Codigo, Id = provento.Id, IdEvento = provento.IdEvento, IdFolha = provento.IdFolha, Nome = provento.Nome, 
                                                    Categoria = provento.Categoria, TimeStamp = provento.TimeStamp, Valor = provento.Valor, CodigoReduzidoDaContaContabil = provento.CodigoReduzidoDaContaContabil,
                                                    IdContaContabil = provento.IdContaContabil, NomeDaContaContabil = provento.NomeDaContaContabil };
                bo.Proventos.Add(item);
            }

            foreach(var desconto in descontos) {
                var item = new FolhaDePagamento.Desconto { Codigo = desconto.Codigo, Id = desconto.Id, IdEvento = desconto.IdEvento, IdFolha = desconto.IdFolha, Nome = desconto.Nome,
                                                    Categoria = desconto.Categoria, TimeStamp = desconto.TimeStamp, Valor = desconto.Valor, CodigoReduzidoDaContaContabil = desconto.CodigoReduzidoDaContaContabil,
                                                    IdContaContabil = desconto.IdContaContabil, NomeDaContaContabil = desconto.NomeDaContaContabil };
                bo.Descontos.Add(item);
            }

            foreach(var tributo in tributos) {
                var item = new FolhaDePagamento.Tributo { Codigo = tributo.Codigo, Id= tributo.Id, IdEvento = tributo.IdEvento, IdFolha = tributo.IdFolha, Nome = tributo.Nome,
                                                    Categoria = tributo.Categoria, TimeStamp = tributo.TimeStamp, Valor = tributo.Valor, CodigoReduzidoDaContaDebito = tributo.CodigoReduzidoDaContaDebito,
                                                    IdContaDebito = tributo.IdContaDebito, NomeDaContaDebito = tributo.NomeDaContaDebito, CodigoReduzidoDaContaCredito = tributo.CodigoReduzidoDaContaCredito,
                                                    IdContaCredito = tributo.IdContaCredito, NomeDaContaCredito = tributo.NomeDaContaCredito };
                bo.Tributos.Add(item);
            }

            // Each item's debit or credit value is rebuilt from Natureza: "DEBITO" fills
            // ValorDebito, "CREDITO" fills ValorCredito, and any other value leaves both null
            // while Valor is still copied.
            foreach(var i in itens) {
                // The account name is shown as "code - name", matching the format used for items
                // built from imported entries.
                var item = new FolhaDePagamento.Item { CodigoReduzido = i.CodigoReduzido, Id = i.Id, TimeStamp = i.TimeStamp, IdContaContabil = i.IdContaContabil, 
                                                    NomeDaContaContabil = string.Format("{0} - {1}", i.CodigoReduzido, i.NomeDaContaContabil), Natureza = i.Natureza, Valor = i.Valor,
                                                    ValorDebito = i.Natureza == "DEBITO" ? (decimal?)i.Valor : null, ValorCredito = i.Natureza == "CREDITO" ? (decimal?)i.Valor : null };
                bo.Itens.Add(item);
            }

            foreach(var compromisso in compromissos) {
                // Commitments get the same "code - name" display format as items.
                var item = new FolhaDePagamento.Compromisso { Id = compromisso.Id, TimeStamp = compromisso.TimeStamp, IdFolha = compromisso.IdFolha, IdContaContabil = compromisso.IdContaContabil, IdFornecedor = compromisso.IdFornecedor, IdContaAPagar = compromisso.IdContaAPagar,
                                                    CodigoReduzido = compromisso.CodigoReduzido, NomeDaContaContabil = string.Format("{0} - {1}", compromisso.CodigoReduzido, compromisso.NomeDaContaContabil), Vencimento = compromisso.Vencimento, Valor = compromisso.Valor }; 
                bo.Compromissos.Add(item);
            }

            // The four totals are recomputed from the lists just filled, not copied from the view.
            bo.CalculaTotalDosProventos();
            bo.CalculaTotalDosDescontos();
            bo.CalculaTotalDosItens();
            bo.CalculaTotalDosCompromissos();

            return bo;
        }

        /// <summary>
        /// Makes one empty accounting line whose side is chosen by natureza; the amount is left for
        /// the caller to fill in.
        /// </summary>
        public FolhaDePagamento.Item Cria(string natureza, int codigoReduzidoDaContaContabil, int idContaContabil, string nomeDaContaContabil) {
            var item = new FolhaDePagamento.Item();

            item.CodigoReduzido = codigoReduzidoDaContaContabil;
            item.IdContaContabil = idContaContabil;
            item.Natureza = natureza;
            item.NomeDaContaContabil = string.Format("{0} - {1}", codigoReduzidoDaContaContabil, nomeDaContaContabil);

            // Only the exact string "DEBITO" sets a zero debit; any other natureza, including
            // null, sets a zero credit and leaves ValorDebito unset.
            if(natureza == "DEBITO") {
                item.ValorDebito = 0;
            }
            else {
                item.ValorCredito = 0;
            }

            return item;            
        }

        /// <summary>
        /// Turns a "Provento" event into an earnings line posted to the event's debit account, with
        /// no amount set.
        /// </summary>
        public FolhaDePagamento.Provento CriaProvento(EventoDeFolhaDePagamentoDTO evento) {
            // Any other Tipo is rejected with a message naming the event's code and name.
            if(evento.Tipo != "Provento") {
                throw new Exception(string.Format("O evento {0} - {1} não é um vencimento!", evento.Codigo, evento.Nome));
            }

            return new FolhaDePagamento.Provento {
                IdEvento = evento.Id,
                Codigo = evento.Codigo,
                Nome = evento.Nome,
                Categoria = evento.Categoria,
                IdContaContabil = evento.IdContaContabilADebitar.Value,
                CodigoReduzidoDaContaContabil = evento.CodigoReduzidoDaContaContabilADebitar,
                NomeDaContaContabil = evento.NomeDaContaContabilADebitar
            };
        }

        /// <summary>
        /// Turns a "Desconto" event into a deduction line that, unlike earnings, uses the event's
        /// credit account; no amount is set.
        /// </summary>
        public FolhaDePagamento.Desconto CriaDesconto(EventoDeFolhaDePagamentoDTO evento) {
            if(evento.Tipo != "Desconto") {
                throw new Exception(string.Format("O evento {0} - {1} não é um desconto!", evento.Codigo, evento.Nome));
            }

            return new FolhaDePagamento.Desconto {
                IdEvento = evento.Id,
                Codigo = evento.Codigo,
                Nome = evento.Nome,
                Categoria = evento.Categoria,
                IdContaContabil = evento.IdContaContabilACreditar.Value,
                CodigoReduzidoDaContaContabil = evento.CodigoReduzidoDaContaContabilACreditar,
                NomeDaContaContabil = evento.NomeDaContaContabilACreditar
            };
        }
    }
}
