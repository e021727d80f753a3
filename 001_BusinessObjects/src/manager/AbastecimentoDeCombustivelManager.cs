/*
 * Saves a fuel-refuelling record and keeps one linked stock exit movement and its accounting
 * posting in step with it. Salva prices the record from the current stock balance, inserts or
 * updates it, then builds or rebuilds the movement through montaMovimentoDeEstoque, validates
 * stock and posts the movement to accounting. Both methods share the data context returned by
 * WorkingUnit.GetDb(). The record is submitted before its movement is filled, because the movement
 * copies the record's Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra;
using RENRAVO.Infra.TypeExtension;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.entity;

namespace BusinessObjects.manager
{
    public partial class AbastecimentoDeCombustivelManager
    {
        #region Métodos Públicos

        public AbastecimentoDeCombustivel Salva(AbastecimentoDeCombustivel abastecimento)
        {
            AppDataContext db = WorkingUnit.GetDb();
            MovimentoDeEstoque movimento;

            var saldo = new SaldoDeEstoqueRepository().ConsultaSaldoAtual(abastecimento.IdLocalDeArmazenagem, abastecimento.IdItemDeEstoque, null);
            // When the refuel takes the whole balance, the balance value is used as is, so no
            // rounding remainder is left in stock; otherwise quantity times average cost is
            // rounded to 2 places, e.g. 40 litres at 5.125 gives 205.00.
            abastecimento.ValorTotal = abastecimento.Quantidade == saldo.Quantidade ? saldo.Valor : Math.Round(abastecimento.Quantidade * saldo.CustoMedio,2);
            abastecimento.CustoMedio = saldo.CustoMedio;

            // An Id of 0 marks a record not yet stored.
            if (abastecimento.Id == 0)
            {
                db.GetTable<AbastecimentoDeCombustivel>().InsertOnSubmit(abastecimento);
                // Submitted before the movement is built, since montaMovimentoDeEstoque reads
                // abastecimento.Id into IdOrigem and NumeroDocumento.
                db.SubmitChanges();

                movimento = new MovimentoDeEstoque();

                this.montaMovimentoDeEstoque(db, movimento, abastecimento);

                db.GetTable<MovimentoDeEstoque>().InsertOnSubmit(movimento);
                db.SubmitChanges();

                // Stock is validated only after the movement has been saved.
                new SaldoDeEstoqueRepository().Valida(movimento);
            }
            else
            {
                // Attaching with true marks the whole record as modified, so every column is
                // written.
                db.GetTable<AbastecimentoDeCombustivel>().Attach(abastecimento, true);
                db.SubmitChanges();

                // The movement is matched by origin name and record id; SingleOrDefault throws if
                // more than one matches.
                movimento = db.GetTable<MovimentoDeEstoque>().Where(m => m.Origem == "AbastecimentoDeCombustivel" && m.IdOrigem == abastecimento.Id).SingleOrDefault();

                if (movimento == null)
                    throw new Exception("Registro do movimento de estoque não encontrado!");

                this.montaMovimentoDeEstoque(db, movimento, abastecimento);

                // No insert is needed here: the movement came from this context, so the changes
                // made by montaMovimentoDeEstoque are tracked and saved.
                db.SubmitChanges();

                new SaldoDeEstoqueRepository().Valida(movimento);
            }

            // Resolve Movimento de Contabilização
            new LancamentoContabilManager().Contabiliza(movimento);

            return abastecimento;
        }

        /// <summary>
        /// Looks up the vehicle or machine, the fuel item and its stock group, throwing if any is
        /// missing before the movement is changed, then overwrites the movement's fields with the
        /// record's values as a SAIDA movement.
        /// </summary>
        private void montaMovimentoDeEstoque(AppDataContext db, MovimentoDeEstoque movimento, AbastecimentoDeCombustivel abastecimento)
        {
            var item = db.ItensDeImobilizado.Cast<ItemDeImobilizado>().Where(i => i.Id == abastecimento.IdItemDeImobilizado).SingleOrDefault();

            if (item == null)
                throw new Exception("Cadastro do veículo/máquina não encontrado!");

            var combustivel = new ItemDeEstoqueRepository().ConsultaItem(abastecimento.IdItemDeEstoque);

            if (combustivel == null)
                throw new Exception("Cadastro do combustível não encontrado!");

            var grupo = new GrupoDeEstoqueRepository().ConsultaGrupo(combustivel.IdGrupo);

            if (grupo == null)
                throw new Exception("Cadastro do grupo de estoque do combustível não encontrado!");

            movimento.CustoMedio = abastecimento.CustoMedio;
            movimento.DataEHora = abastecimento.DataEHora;
            movimento.DataReferencia = abastecimento.DataReferencia;
            movimento.Historico = string.Format("ABASTECIMENTO DE {0}", abastecimento.NomeDoItemDeImobilizado);
            movimento.HistoricoContabil = string.Format("ABASTECIMENTO DE {0} COM {1} LITROS DE {2}", abastecimento.NomeDoItemDeImobilizado, abastecimento.Quantidade.Formatted("###,##0.##"), abastecimento.NomeDoItemDeEstoque);
            movimento.IdAnoAgricola = abastecimento.IdAnoAgricola;
            // The fuel's stock group supplies the contra-entry account.
            movimento.IdContaContabilContraPartida = grupo.IdContaContabil;
            movimento.IdEmpresa = item.IdEmpresa;
            movimento.IdItem = abastecimento.IdItemDeEstoque;
            movimento.IdLocal = abastecimento.IdLocalDeArmazenagem;
            movimento.IdOrigem = abastecimento.Id;
            movimento.IdUnidadeDeMedida = combustivel.IdUnidade;
            movimento.IdUnidadeDeVolume = combustivel.IdUnidade;
            movimento.IdUsuario = abastecimento.IdUsuario;
            movimento.IsPrevisao = false;
            movimento.Multiplo = 1;
            movimento.Natureza = "SAIDA";
            movimento.NomeDoItem = combustivel.Nome;
            movimento.NumeroDeVolumes = abastecimento.Quantidade;
            movimento.NumeroDocumento = Convert.ToString(abastecimento.Id);
            movimento.Origem = "AbastecimentoDeCombustivel";
            movimento.OrigemDaTransacao = OrigemDaTransacao.AbastecimentoDeVeiculo;
            movimento.Quantidade = abastecimento.Quantidade;
            movimento.Valor = abastecimento.ValorTotal;
            // The entry list is replaced, not extended, so rebuilding a movement leaves it with
            // one debit entry for the full value.
            movimento.Partidas = new List<PartidaContabil>();

            PartidaContabil p = new PartidaContabil();

            p.IdCentroDeCusto = abastecimento.IdCentroDeCusto;
            p.IdClienteFornecedor = 0;
            p.IdContaContabil = abastecimento.IdContaDebito;
            p.IdUnidadeDeNegocio = null;
            p.Natureza = "DEBITO";
            p.Quantidade = abastecimento.Quantidade;
            p.Valor = abastecimento.ValorTotal;

            movimento.Partidas.Add(p);
        }

        #endregion
    }
}
