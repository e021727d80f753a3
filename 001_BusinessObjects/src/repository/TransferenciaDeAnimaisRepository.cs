/*
 * Reads and writes animal transfer records through the data context in Db, projecting joined
 * entities into DTOs. QueryItensDeTransferenciaDTO joins movements, animals and breeds into line
 * items, and ConsultaTransferencia attaches the items of a transfer's origin movement to the
 * transfer found through QueryTransferenciaDTO. SalvaTransferencia only stages an insert or
 * updates a tracked entity and leaves the write to a later SubmitChanges, while
 * ExcluiTransferencias submits its deletions at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.interfaces;
using Domain.dto;
using Domain.entity;
using Domain.adapter;
using Domain.bo;

namespace BusinessObjects.repository
{
    public partial class TransferenciaDeAnimaisRepository : RepositoryBase, ITransferenciaDeAnimaisRepository
    {
        /// <summary>
        /// Inner joins mean a movement whose animal or breed row is absent yields no item. The
        /// query stays IQueryable, so callers' Where clauses run in the same query. Id is the
        /// movement row's own id, while IdMovimento is the movement it belongs to.
        /// </summary>
        private IQueryable<TransferenciaDeAnimaisDTO.Item> QueryItensDeTransferenciaDTO
        {
            get
            {
                var movimentos = Db.GetTable<MovimentoDeAnimalEntity>();
                var animais = Db.GetTable<AnimalEntity>();
                var racas = Db.GetTable<RacaAnimalEntity>();

                var itensDeTransferencia =
                    from movimento in movimentos
                    join animal in animais on movimento.IdAnimal equals animal.Id
                    join raca in racas on animal.IdRaca equals raca.Id
                    select new TransferenciaDeAnimaisDTO.Item
                    {
                        Codigo = animal.Codigo,
                        Categoria = animal.Categoria,
                        Id = movimento.Id,
                        Idade = movimento.Idade,
                        IdAnimal = movimento.IdAnimal,
                        IdMovimento = movimento.IdMovimento,
                        IdRaca = animal.IdRaca,
                        NomeDaRaca = raca.Nome,
                        Peso = movimento.Peso,
                        Procedencia = animal.Procedencia,
                        Valor = movimento.Valor
                    }
                ;

                return itensDeTransferencia;
            }
        }

        public TransferenciaDeAnimaisDTO ConsultaTransferencia(int idTransferencia)
        {
            // Returns null when no transfer has this id, without querying items.
            TransferenciaDeAnimaisDTO transferencia = QueryTransferenciaDTO.FirstOrDefault(t => t.Id == idTransferencia);

            if (transferencia == null)
            {
                return null;
            }

            // Only the origin movement's rows are loaded as items.
            transferencia.Itens = QueryItensDeTransferenciaDTO.Where(i => i.IdMovimento == transferencia.IdMovimentoDeOrigem).ToList();

            return transferencia;
        }

        public List<TransferenciaDeAnimaisDTO> ListaTransferenciasRelacionadasAosMovimentos(IEnumerable<int> idsMovimentos)
        {
            var transferencias =
                from t in QueryTransferenciaDTO
                where idsMovimentos.Contains(t.IdMovimentoDeOrigem) || idsMovimentos.Contains(t.IdMovimentoDeDestino)
                select t;

            return transferencias.ToList();
        }

        public void SalvaTransferencia(TransferenciaDeAnimaisBO transferencia)
        {
            TransferenciaDeAnimaisEntity t;

            // Id 0 marks a new record, which is queued for insert before the adapter fills it.
            // Nothing is written until SubmitChanges runs elsewhere.
            if (transferencia.Id == 0)
            {
                t = new TransferenciaDeAnimaisEntity();
                Db.GetTable<TransferenciaDeAnimaisEntity>().InsertOnSubmit(t);
            }
            else
            {
                t = Db.GetTable<TransferenciaDeAnimaisEntity>().Cast<TransferenciaDeAnimaisEntity>().FirstOrDefault(m => m.Id == transferencia.Id);

                if (t == null)
                {
                    throw new Exception("Registro da transferência não encontrado!");
                }
            }

            new TransferenciaDeAnimaisAdapter().Adapta(transferencia, t);

            // Subscribed after the adapter runs, so the BO's handler only sees entity changes made
            // from then on.
            t.PropertyChanged += transferencia.BasicEntity_PropertyChanged;
        }

        public void ExcluiTransferencias(IEnumerable<int> idsTransferencias)
        {
            // Empty input returns before any query or submit.
            if (!idsTransferencias.Any())
            {
                return;
            }

            List<TransferenciaDeAnimaisEntity> transferenciaEntities =
                Db.GetTable<TransferenciaDeAnimaisEntity>().Cast<TransferenciaDeAnimaisEntity>()
                .Where(m => idsTransferencias.Contains(m.Id))
                .ToList()
            ;

            // With ids {4, 9} and only row 4 present, this gives 2 - 1 = 1 and throws. Duplicate
            // ids count separately, so {4, 4} with row 4 present also gives 1.
            int naoEncontradas = idsTransferencias.Count() - transferenciaEntities.Count;

            if (naoEncontradas > 0)
            {
                throw new Exception(string.Format("{0} transferencias(s) não encontrada(s)!", naoEncontradas));
            }

            // Reached only when every id matched, so nothing is deleted if any is missing.
            // SubmitChanges also writes any other changes pending on Db.
            Db.GetTable<TransferenciaDeAnimaisEntity>().DeleteAllOnSubmit(transferenciaEntities);
            Db.SubmitChanges();
        }
    }
}
