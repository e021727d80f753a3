using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Stock cards: the movements of one item (and lot) at one storage location, with the running
    /// quantity, value and average cost, opened by the balance before the period and closed by a
    /// final balance row.
    /// </summary>
    public class FichaDeEstoqueRepository : RepositoryBase
    {
        /// <summary>
        /// The item, location and lot combinations that have movements at the locations the user
        /// may access.
        /// </summary>
        public List<FichaDeEstoqueProxy> ListaFichasProxy(int idUsuario)
        {
            var idsLocaisPermitidos = Db.GetTable<PermissaoDeLocalDeArmazenagem>().Where(p => p.IdUsuario == idUsuario).Select(p => p.IdLocalDeArmazenagem);

            var query = (from movimento in Db.GetTable<MovimentoDeEstoque>()
                         where idsLocaisPermitidos.Contains(movimento.IdLocal)
                         select new { movimento.IdItem, movimento.IdLocal, movimento.NumeroDoLote }).Distinct();

            return query.ToList().Select(f => new FichaDeEstoqueProxy
            {
                IdItemDeEstoque = f.IdItem,
                IdLocalDeArmazenagem = f.IdLocal,
                NumeroDoLote = f.NumeroDoLote
            }).ToList();
        }

        /// <summary>
        /// The card of the period (either bound may be missing). A null or empty lot takes every
        /// lot. With carregaMovimentos each row holds its tracked stock movement (and refuelling,
        /// for refuelling exits), so the card can be recalculated and saved with SalvaFicha.
        /// </summary>
        public FichaDeEstoque ConsultaFicha(DateTime? dataInicial, DateTime? dataFinal, int idLocalDeArmazenagem, int idItemDeEstoque, string numeroDoLote, bool carregaMovimentos)
        {
            var local = Db.GetTable<LocalDeArmazenagem>().Where(l => l.Id == idLocalDeArmazenagem).Select(l => new { l.Id, l.Nome }).FirstOrDefault();
            var item = (from i in Db.GetTable<ItemDeEstoque>()
                        where i.Id == idItemDeEstoque
                        select new
                        {
                            i.Id,
                            i.Nome,
                            Abreviatura = Db.GetTable<UnidadeDeMedida>().Where(u => u.Id == i.IdUnidade).Select(u => u.Abreviatura).FirstOrDefault()
                        }).FirstOrDefault();

            var ficha = new FichaDeEstoque
            {
                Periodo = new FichaDeEstoque.TPeriodo { DataInicial = dataInicial, DataFinal = dataFinal },
                LocalDeArmazenagem = new FichaDeEstoque.TLocalDeArmazenagem { Id = idLocalDeArmazenagem, Nome = local == null ? null : local.Nome },
                ItemDeEstoque = new FichaDeEstoque.TItemDeEstoque { Id = idItemDeEstoque, Nome = item == null ? null : item.Nome, AbreviaturaDaUnidade = item == null ? null : item.Abreviatura },
                NumeroDoLote = numeroDoLote,
                Detalhes = new List<FichaDeEstoque.Detalhe>()
            };

            // Opening balance: everything before the first day of the period.
            var saldoInicial = dataInicial == null
                ? new SaldoDeEstoqueBO()
                : new SaldoDeEstoqueRepository().ConsultaSaldoAnterior(idLocalDeArmazenagem, idItemDeEstoque, numeroDoLote, dataInicial.Value.Date);

            ficha.Detalhes.Add(new FichaDeEstoque.Detalhe
            {
                DataReferencia = dataInicial,
                Historico = "SALDO INICIAL",
                IsSaldoInicial = true,
                QuantidadeSaldo = saldoInicial.Quantidade,
                ValorSaldo = saldoInicial.Valor,
                CustoMedio = saldoInicial.Quantidade == 0 ? 0 : Math.Round(saldoInicial.Valor / saldoInicial.Quantidade, 4)
            });

            var movimentos = Db.GetTable<MovimentoDeEstoque>()
                .Where(m => m.IdLocal == idLocalDeArmazenagem && m.IdItem == idItemDeEstoque
                            && ((numeroDoLote == null || numeroDoLote.Length == 0) || m.NumeroDoLote == numeroDoLote)
                            && (dataInicial == null || m.DataReferencia >= dataInicial.Value.Date)
                            && (dataFinal == null || m.DataReferencia <= dataFinal.Value))
                .OrderBy(m => m.DataReferencia).ThenBy(m => m.DataEHora).ThenBy(m => m.Id)
                .ToList();

            var idsUsuarios = movimentos.Select(m => m.IdUsuario).Distinct().ToList();
            var usuarios = Db.GetTable<Usuario>().Where(u => idsUsuarios.Contains(u.Id)).ToDictionary(u => u.Id, u => u.Nome);

            var idsAbastecimentos = movimentos.Where(m => m.Origem == "AbastecimentoDeCombustivel").Select(m => m.IdOrigem).Distinct().ToList();
            var abastecimentos = carregaMovimentos && idsAbastecimentos.Any()
                ? Db.GetTable<AbastecimentoDeCombustivel>().Where(a => idsAbastecimentos.Contains(a.Id)).ToDictionary(a => a.Id)
                : new Dictionary<int, AbastecimentoDeCombustivel>();

            foreach (var movimento in movimentos)
            {
                var entrada = movimento.Natureza == "ENTRADA";

                ficha.Detalhes.Add(new FichaDeEstoque.Detalhe
                {
                    IdMovimento = movimento.Id,
                    Origem = movimento.Origem,
                    IdOrigem = movimento.IdOrigem,
                    DataReferencia = movimento.DataReferencia,
                    Historico = movimento.Historico,
                    NumeroDocumento = movimento.NumeroDocumento,
                    NomeDoUsuario = usuarios.ContainsKey(movimento.IdUsuario) ? usuarios[movimento.IdUsuario] : null,
                    QuantidadeEntrada = entrada ? movimento.Quantidade : (decimal?)null,
                    QuantidadeSaida = entrada ? (decimal?)null : movimento.Quantidade,
                    ValorEntrada = entrada ? movimento.Valor : (decimal?)null,
                    ValorSaida = entrada ? (decimal?)null : movimento.Valor,
                    ValorOriginalSaida = entrada ? (decimal?)null : movimento.Valor,
                    Movimento = carregaMovimentos ? movimento : null,
                    Abastecimento = abastecimentos.ContainsKey(movimento.IdOrigem) && movimento.Origem == "AbastecimentoDeCombustivel" ? abastecimentos[movimento.IdOrigem] : null
                });
            }

            ficha.Detalhes.Add(new FichaDeEstoque.Detalhe
            {
                DataReferencia = dataFinal,
                Historico = "SALDO FINAL",
                IsSaldoFinal = true
            });

            ficha.CalculaSaldos();

            return ficha;
        }

        /// <summary>
        /// Writes the recalculated values of the card back to its tracked movements: the value of
        /// each exit (and of each return, an entry) and the average cost after it. Refuellings
        /// changed on the card are saved with them.
        /// </summary>
        public void SalvaFicha(FichaDeEstoque ficha)
        {
            foreach (var detalhe in ficha.Detalhes)
            {
                if (detalhe.Movimento == null)
                    continue;

                if (detalhe.Movimento.Natureza == "SAIDA")
                    detalhe.Movimento.Valor = detalhe.ValorSaida ?? 0;
                else if (detalhe.IsDevolucao)
                    detalhe.Movimento.Valor = detalhe.ValorEntrada ?? 0;

                detalhe.Movimento.CustoMedio = detalhe.CustoMedio ?? 0;
            }

            Db.SubmitChanges();
        }
    }
}
