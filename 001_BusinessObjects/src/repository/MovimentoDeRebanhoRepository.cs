/*
 * Reads and writes herd movements through a LINQ to SQL style context (`Db`): a movement header,
 * its per-animal items, and links to supplier or outgoing invoices. The read side is built from
 * reusable IQueryable properties that the public methods narrow with extra filters before running
 * them. The grouped movement query only returns movements of companies the current user may see,
 * while the animal-count and stock queries do not apply that filter. `SalvaMovimento` and
 * `SalvaItens` only stage inserts, updates and deletes on `Db` and do not submit them, so the
 * caller must submit afterwards. The delete and invoice-link methods submit at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.interfaces;
using Domain.view;
using System.Linq.Expressions;

namespace BusinessObjects.repository
{
    public partial class MovimentoDeRebanhoRepository : RepositoryBase, IMovimentoDeRebanhoRepository
    {
        /// <summary>
        /// Each read creates a new `EmpresaRepository` and fetches the allowed company ids again.
        /// </summary>
        private List<int> IdsEmpresasPermitidas
        {
            get { return new EmpresaRepository().ListaIdsDasEmpresasPermitidas(); }
        }

        /// <summary>
        /// Joins each animal-movement row to its animal and to its race. The group join followed by
        /// `FirstOrDefault` acts as a left join, so an item is still produced when the animal has
        /// no matching race row.
        /// </summary>
        private IQueryable<MovimentoDeRebanhoDTO.Item> QueryItemDeMovimentoDeRebanhoDTO
        {
            get
            {
                return from movimento in Db.GetTable<MovimentoDeAnimalEntity>()
                       join animal in Db.GetTable<AnimalEntity>()
                           on movimento.IdAnimal equals animal.Id
                       join raca in Db.GetTable<RacaAnimalEntity>()
                           on animal.IdRaca equals raca.Id
                           into ravlist
                       select new MovimentoDeRebanhoDTO.Item
                           {
                               Codigo = animal.Codigo,
                               Categoria = animal.Categoria,
                               Id = movimento.Id,
                               Idade = movimento.Idade,
                               IdAnimal = movimento.IdAnimal,
                               IdMovimento = movimento.IdMovimento,
                               IdRaca = animal.IdRaca,
                               NomeDaRaca = ravlist.FirstOrDefault().Nome,
                               Peso = movimento.Peso,
                               Procedencia = animal.Procedencia,
                               Valor = movimento.Valor
                           };
            }
        }

        /// <summary>
        /// Projects the consolidated per-animal view into DTOs. `Peso` and `DataDaPesagem` come
        /// from the animal's latest weighing, and `Valor` comes from its entry value.
        /// </summary>
        private IQueryable<AnimaisDTO.Animal> QueryAnimaisDTO
        {
            get
            {
                return from animal in Db.GetTable<ViewMovimentoConsolidadoDeAnimal>()
                       select new AnimaisDTO.Animal
                           {
                               Categoria = animal.CategoriaDoAnimal,
                               Codigo = animal.CodigoDoAnimal,
                               DataDaEntrada = animal.DataDaEntrada,
                               DataDaSaida = animal.DataDaSaida,
                               DataDaPesagem = animal.DataDaUltimaPesagem,
                               Id = animal.IdAnimal,
                               IdLocal = animal.IdLocal,
                               IdRaca = animal.IdRaca,
                               NomeDaRaca = animal.NomeDaRaca,
                               Peso = animal.UltimoPeso,
                               Valor = animal.ValorDeEntrada
                           };
            }
        }

        /// <summary>
        /// Collapses the detail rows of `ViewMovimentoDeAnimal` into one row per distinct header,
        /// summing counts, weights and values. For example, three rows of one movement with
        /// `PesoEntrada` 300, 320 and 310 and one animal each give `NumeroDeAnimaisEntrada` 3 and
        /// `PesoEntrada` 930. Rows whose header fields differ in any key column, such as the GTA
        /// number, end up as separate results.
        /// </summary>
        public IQueryable<MovimentosDeRebanhoDTO.Movimento> QueryMovimentosDeRebanhoDTO
        {
            get
            {
                return (from movimento in Db.GetTable<ViewMovimentoDeAnimal>().Where(movimento => IdsEmpresasPermitidas.Contains(movimento.IdEmpresa))
                        group movimento by new
                            {
                                movimento.Data,
                                movimento.IdMovimentoDeRebanho,
                                movimento.IdLocal,
                                movimento.NomeDoLocal,
                                movimento.IdTipoDeMovimento,
                                movimento.Natureza,
                                movimento.NumeroDaGTA,
                                movimento.IdEmpresaGTA,
                                movimento.NomeDaEmpresaGTA,
                                movimento.NumeroDocumento,
                                movimento.IdTransferencia,
                                movimento.IdNotaDeFornecedor,
                                movimento.NumeroNotaDeFornecedor,
                                movimento.IdNotaDeSaida,
                                movimento.NumeroNotaDeSaida,
                                movimento.NomeDoClienteFornecedor
                            } into grupo
                        select new MovimentosDeRebanhoDTO.Movimento
                            {
                                Data = grupo.Key.Data,
                                IdEmpresaGTA = grupo.Key.IdEmpresaGTA,
                                IdMovimento = grupo.Key.IdMovimentoDeRebanho,
                                IdLocal = grupo.Key.IdLocal,
                                NomeDoLocal = grupo.Key.NomeDoLocal,
                                IdTipoDeMovimento = grupo.Key.IdTipoDeMovimento,
                                Natureza = grupo.Key.Natureza,
                                IdTransferencia = grupo.Key.IdTransferencia,
                                NumeroDaGTA = grupo.Key.NumeroDaGTA,
                                NomeDaEmpresaGTA = grupo.Key.NomeDaEmpresaGTA,
                                NumeroDocumento = grupo.Key.NumeroDocumento,
                                IdNotaDeFornecedor = grupo.Key.IdNotaDeFornecedor,
                                NumeroNotaDeFornecedor = grupo.Key.NumeroNotaDeFornecedor,
                                IdNotaDeSaida = grupo.Key.IdNotaDeSaida,
                                NumeroNotaDeSaida = grupo.Key.NumeroNotaDeSaida,
                                NomeDoClienteFornecedor = grupo.Key.NomeDoClienteFornecedor,
                                NumeroDeAnimaisEntrada = grupo.Sum(m => m.NumeroDeAnimaisEntrada),
                                NumeroDeAnimaisSaida = grupo.Sum(m => m.NumeroDeAnimaisSaida),
                                PesoEntrada = grupo.Sum(m => m.PesoEntrada),
                                PesoSaida = grupo.Sum(m => m.PesoSaida),
                                ValorEntrada = grupo.Sum(m => m.ValorEntrada),
                                ValorSaida = grupo.Sum(m => m.ValorSaida)
                            });
            }
        }

        public MovimentoDeRebanhoDTO ConsultaMovimento(int idMovimento)
        {
            // The header comes from `QueryMovimentoDeRebanhoDTO`, and its items are then loaded by
            // a second query on the same movement id and attached to it.
            var movimento = QueryMovimentoDeRebanhoDTO.FirstOrDefault(m => m.Id == idMovimento);
            movimento.Itens = QueryItemDeMovimentoDeRebanhoDTO.Where(m => m.IdMovimento == idMovimento).ToList();
            return movimento;
        }

        public List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosVinculadosANotaDeFornecedor(int idNotaDeFornecedor)
        {
            // The null check comes before `.Value`, so movements with no supplier invoice are
            // simply excluded.
            var movimentos = QueryMovimentosDeRebanhoDTO.Where(m => m.IdNotaDeFornecedor != null && m.IdNotaDeFornecedor.Value == idNotaDeFornecedor).ToList();
            return movimentos;
        }

        public List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosNaoVinculadosANotaDeFornecedor()
        {
            // The exact string "Entrada" is compared, so any other spelling or casing of the
            // nature is not matched.
            var movimentos = QueryMovimentosDeRebanhoDTO.Where(m => m.Natureza == "Entrada" && m.IdNotaDeFornecedor == null).ToList();
            return movimentos;
        }

        public List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosVinculadosANotaDeSaida(int idNotaDeSaida)
        {
            // Same shape as the supplier-invoice lookup, using the outgoing-invoice link instead.
            var movimentos = QueryMovimentosDeRebanhoDTO.Where(m => m.IdNotaDeSaida != null && m.IdNotaDeSaida.Value == idNotaDeSaida).ToList();
            return movimentos;
        }

        public List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosNaoVinculadosANotaDeSaida()
        {
            // The exact string "Saída" (with its accent) is compared, mirroring the "Entrada"
            // filter used for unlinked supplier movements.
            var movimentos = QueryMovimentosDeRebanhoDTO.Where(m => m.Natureza == "Saída" && m.IdNotaDeSaida == null).ToList();
            return movimentos;
        }

        /// <summary>
        /// Gives the animal balance of a location up to and including the given date: the sum of
        /// entries minus exits per row. For example, rows (10 in, 0 out) and (0 in, 3 out) give 7.
        /// </summary>
        public int ConsultaNumeroDeAnimais(int idLocal, DateTime data)
        {
            // Rows with a null entry or exit count are skipped entirely, not treated as zero.
            IQueryable<int> numeroDeAnimais =
                from movimento in Db.GetTable<ViewMovimentoDeAnimal>()
                where
                    movimento.IdLocal == idLocal
                    && movimento.Data <= data
                    && movimento.NumeroDeAnimaisEntrada != null
                    && movimento.NumeroDeAnimaisSaida != null
                select movimento.NumeroDeAnimaisEntrada.Value - movimento.NumeroDeAnimaisSaida.Value;

            // Summing an empty set of non-nullable ints in LINQ to SQL yields a database NULL that
            // cannot become an int and throws. The catch turns that, and any other failure, into
            // 0.
            try
            {
                return numeroDeAnimais.Sum();
            }
            catch
            {
                return 0;
            }

        }

        /// <summary>
        /// Returns one pair (animal id, number of movement items) for each requested animal that
        /// has at least one item. Animals with no items are absent rather than paired with 0. For
        /// example, if animal 5 appears in three items, the result includes (5, 3).
        /// </summary>
        public List<KeyValuePair<int, int>> ListaContagemDeMovimentosPorAnimal(IEnumerable<int> idsAnimais)
        {
            var query = from movimento in Db.GetTable<MovimentoDeAnimalEntity>()
                        where idsAnimais.Contains(movimento.IdAnimal)
                        group movimento by movimento.IdAnimal into grupo
                        select new KeyValuePair<int, int>(grupo.Key, grupo.Count());
            return query.ToList();
        }

        /// <summary>
        /// An animal counts as in stock at a date if it is at that location, entered on or before
        /// the date, and has either no exit or an exit strictly after the date. So an animal that
        /// left on the date itself is excluded.
        /// </summary>
        public AnimaisDTO ListaAnimaisEmEstoque(int idLocal, DateTime data)
        {
            var query = QueryAnimaisDTO;
            query = query.Where(a => a.IdLocal == idLocal);
            query = query.Where(a => a.DataDaEntrada <= data);
            query = query.Where(a => a.DataDaSaida == null || a.DataDaSaida > data);

            return new AnimaisDTO
                       {
                           Animais = query.ToList()
                       };
        }

        /// <summary>
        /// An `Id` of 0 means a new header, which is queued for insert. Any other id must already
        /// exist, or an exception is thrown. Nothing is submitted here.
        /// </summary>
        public void SalvaMovimento(MovimentoDeRebanhoBO movimento)
        {
            MovimentoDeRebanhoEntity entity;

            if (movimento.Id == 0)
            {
                entity = new MovimentoDeRebanhoEntity();
                Db.GetTable<MovimentoDeRebanhoEntity>().InsertOnSubmit(entity);
            }
            else
            {
                entity = Db.GetTable<MovimentoDeRebanhoEntity>().Cast<MovimentoDeRebanhoEntity>().Where(m => m.Id == movimento.Id).FirstOrDefault();
                if (entity == null)
                {
                    throw new Exception("Movimento não encontrado!");
                }
            }

            // Copies the business object's values onto the tracked entity. Because the entity is
            // already attached to `Db`, these changes will be written when the caller submits.
            new MovimentoDeRebanhoAdapter().Adapta(movimento, entity);

            // Subscribes the business object to the entity's change notifications, so it is
            // informed of later changes to the entity.
            entity.PropertyChanged += movimento.BasicEntity_PropertyChanged;
        }

        /// <summary>
        /// Synchronises the stored items of a movement with the business object's items, matching
        /// them by animal id. For example, stored animals {1,2,3} and new items {2,3,4} update 2
        /// and 3, insert 4 and delete 1. All changes stay pending until the caller submits.
        /// </summary>
        public void SalvaItens(MovimentoDeRebanhoBO movimento)
        {
            // `ToDictionary` throws if two stored items of this movement share the same animal id.
            Dictionary<int, MovimentoDeAnimalEntity> itens = Db.GetTable<MovimentoDeAnimalEntity>().Where(p => p.IdMovimento == movimento.Id).ToDictionary(i => i.IdAnimal);

            List<MovimentoDeAnimalEntity> novosItens = new List<MovimentoDeAnimalEntity>();
            MovimentoDeAnimalEntity entity;
            foreach (MovimentoDeRebanhoBO.Item item in movimento.Itens)
            {
                // Stamps each item with the header id before adapting it, so inserted or updated
                // rows point at this movement.
                item.IdMovimento = movimento.Id;

                if (itens.ContainsKey(item.IdAnimal))
                {
                    entity = itens[item.IdAnimal];
                    // Removing the matched entry leaves only stored items that have no
                    // counterpart, and those are deleted below. If the same animal appears twice
                    // in the new items, its second occurrence finds no entry and is inserted as a
                    // new row.
                    itens.Remove(item.IdAnimal);
                }
                else
                {
                    entity = new MovimentoDeAnimalEntity();
                    Db.GetTable<MovimentoDeAnimalEntity>().InsertOnSubmit(entity);

                }

                new MovimentoDeRebanhoAdapter().Adapta(item, entity);

                entity.PropertyChanged += item.BasicEntity_PropertyChanged;

                novosItens.Add(entity);
            }

            // Any entries still left in the dictionary belong to animals no longer in the
            // movement.
            if (itens.Any())
            {
                Db.GetTable<MovimentoDeAnimalEntity>().DeleteAllOnSubmit(itens.Values);
            }
        }

        /// <summary>
        /// Loads every requested header, fails if any is missing, and otherwise deletes them all
        /// and submits immediately.
        /// </summary>
        public void ExcluiMovimentos(IEnumerable<int> idsMovimentos)
        {
            MovimentoDeRebanhoEntity[] movimentos = Db.GetTable<MovimentoDeRebanhoEntity>().Cast<MovimentoDeRebanhoEntity>().Where(m => idsMovimentos.Contains(m.Id)).ToList().ToArray();

            // The difference is between the number of ids passed and the number of rows found.
            // Because repeated ids count each time, {4, 4} with one matching row gives 1 and
            // throws.
            int total = idsMovimentos.Count() - movimentos.Count();
            if (total > 0)
            {
                throw new Exception(String.Format("{0} movimento(s) não encontrado(s)!", total));
            }

            Db.GetTable<MovimentoDeRebanhoEntity>().DeleteAllOnSubmit(movimentos);
            Db.SubmitChanges();
        }

        /// <summary>
        /// Sets the supplier-invoice link on an existing header and submits straight away. An
        /// unknown movement id throws before anything is changed.
        /// </summary>
        public void VinculaMovimentoANotaDeFornecedor(int idMovimento, int idNotaDeFornecedor)
        {
            var movimento = Db.GetTable<MovimentoDeRebanhoEntity>().Cast<MovimentoDeRebanhoEntity>().Where(m => m.Id == idMovimento).FirstOrDefault();
            if (movimento == null)
            {
                throw new Exception("Movimento não encontrado!");
            }
            movimento.IdNotaDeFornecedor = idNotaDeFornecedor;

            Db.SubmitChanges();
        }

        /// <summary>
        /// Clears the supplier-invoice link, which makes the movement show up again in
        /// `ListaMovimentosNaoVinculadosANotaDeFornecedor` if its nature is "Entrada".
        /// </summary>
        public void DesvinculaMovimentoDeNotaDeFornecedor(int idMovimento)
        {
            var movimento = Db.GetTable<MovimentoDeRebanhoEntity>().Cast<MovimentoDeRebanhoEntity>().Where(m => m.Id == idMovimento).FirstOrDefault();
            if (movimento == null)
            {
                throw new Exception("Movimento não encontrado!");
            }
            movimento.IdNotaDeFornecedor = null;

            Db.SubmitChanges();
        }

        /// <summary>
        /// Sets the outgoing-invoice link and submits immediately. It throws if the movement does
        /// not exist.
        /// </summary>
        public void VinculaMovimentoANotaDeSaida(int idMovimento, int idNotaDeSaida)
        {
            var movimento = Db.GetTable<MovimentoDeRebanhoEntity>().Cast<MovimentoDeRebanhoEntity>().Where(m => m.Id == idMovimento).FirstOrDefault();
            if (movimento == null)
            {
                throw new Exception("Movimento não encontrado!");
            }
            movimento.IdNotaDeSaida = idNotaDeSaida;

            Db.SubmitChanges();
        }

        /// <summary>
        /// Clears the outgoing-invoice link. Afterwards, a "Saída" movement is listed again as
        /// unlinked to an outgoing invoice.
        /// </summary>
        public void DesvinculaMovimentoDeNotaDeSaida(int idMovimento)
        {
            var movimento = Db.GetTable<MovimentoDeRebanhoEntity>().Cast<MovimentoDeRebanhoEntity>().Where(m => m.Id == idMovimento).FirstOrDefault();
            if (movimento == null)
            {
                throw new Exception("Movimento não encontrado!");
            }
            movimento.IdNotaDeSaida = null;

            Db.SubmitChanges();
        }
    }
}
