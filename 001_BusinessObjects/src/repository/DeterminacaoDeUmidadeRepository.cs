/*
 * Reads, saves and deletes moisture-determination records through the data context Db. Each query
 * is projected into business objects by montaDeterminacoes. Each save maps the business object
 * onto an entity with DeterminacaoDeUmidadeAdapter, submits it, and copies the stored Id and
 * TimeStamp back onto the business object. The batch save only inserts records whose DataEHora is
 * not already stored, and it submits all of them at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using BusinessObjects.service;

namespace BusinessObjects.repository
{
    public partial class DeterminacaoDeUmidadeRepository : RepositoryBase
    {
        public List<DeterminacaoDeUmidadeBO> ListaDeterminacoes(DateTime dataInicial, DateTime dataFinal)
        {
            // Only the date parts are compared, and both ends are inclusive, so a dataFinal of the
            // 10th at 08:00 still matches a reading taken on the 10th at 23:59.
            var queryBase = Db.GetTable<DeterminacaoDeUmidadeEntity>().Where(d => d.DataEHora.Date >= dataInicial.Date && d.DataEHora.Date <= dataFinal.Date);
            return montaDeterminacoes(queryBase);
        }

        public DeterminacaoDeUmidadeBO ConsultaDeterminacao(int idDeterminacao)
        {
            var queryBase = Db.GetTable<DeterminacaoDeUmidadeEntity>().Cast<DeterminacaoDeUmidadeEntity>().Where(d => d.Id == idDeterminacao);
            // Returns null when no row has this Id.
            return montaDeterminacoes(queryBase).FirstOrDefault();
        }
        
        public void SalvaDeterminacao(DeterminacaoDeUmidadeBO determinacao)
        {
            try
            {
                // An Id of 0 marks a record that has not been stored yet; any other Id takes the
                // update branch.
                if (determinacao.Id == 0)
                {
                    DeterminacaoDeUmidadeEntity entity = new DeterminacaoDeUmidadeEntity();

                    new DeterminacaoDeUmidadeAdapter().Adapta(determinacao, entity);

                    Db.GetTable<DeterminacaoDeUmidadeEntity>().InsertOnSubmit(entity);
                    // Id and TimeStamp are read from the entity only after SubmitChanges, once the
                    // insert has been written.
                    Db.SubmitChanges();

                    determinacao.Id = entity.Id;
                    determinacao.TimeStamp = entity.TimeStamp;

                }
                else
                {
                    // The entity is fetched from the context, so the adapter's changes to it are
                    // written by the following SubmitChanges.
                    var entity = Db.GetTable<DeterminacaoDeUmidadeEntity>().Cast<DeterminacaoDeUmidadeEntity>().Where(d => d.Id == determinacao.Id).FirstOrDefault();

                    if (entity == null)
                    {
                        throw new Exception(string.Format("Determinação não encontrada!"));
                    }

                    new DeterminacaoDeUmidadeAdapter().Adapta(determinacao, entity);

                    Db.SubmitChanges();

                    // Copies the entity's TimeStamp back so the business object matches the entity
                    // after the update.
                    determinacao.TimeStamp = entity.TimeStamp;
                }
            }
            catch (Exception ex)
            {
                // A message containing the constraint name DETERMINACAODEUMIDADE_FK01, in any
                // letter case, is turned into a "Determinador não cadastrado!" error. Every other
                // exception, including the "not found" one above, is rethrown unchanged.
                if (ex.Message.ToUpper().Contains("DETERMINACAODEUMIDADE_FK01"))
                {
                    throw new Exception("Determinador não cadastrado!");
                } else
                {
                    throw;
                }
            }

        }
        
        public void SalvaDeterminacoes(IEnumerable<DeterminacaoDeUmidadeBO> determinacoes)
        {
            var datas = determinacoes.Select(d => d.DataEHora).ToList();
            // Existing rows are keyed by DataEHora, so ToDictionary throws if two stored rows
            // share the same timestamp.
            var determinacoesExistentes = Db.GetTable<DeterminacaoDeUmidadeEntity>().Where(d => datas.Contains(d.DataEHora)).ToDictionary(d => d.DataEHora);
            var determinacoesEntidadesInseridas = new Dictionary<DateTime, DeterminacaoDeUmidadeEntity>();

            foreach (var determinacao in determinacoes)
            {
                // A record whose DataEHora already exists is skipped, not updated. Two new input
                // records with the same DataEHora make the dictionary Add below throw.
                if (!determinacoesExistentes.ContainsKey(determinacao.DataEHora))
                {
                    DeterminacaoDeUmidadeEntity entity = new DeterminacaoDeUmidadeEntity();

                    new DeterminacaoDeUmidadeAdapter().Adapta(determinacao, entity);

                    Db.GetTable<DeterminacaoDeUmidadeEntity>().InsertOnSubmit(entity);

                    // guarda a referencia da determinação recém inserida.
                    determinacoesEntidadesInseridas.Add(entity.DataEHora, entity);

                    determinacao.Id = entity.Id;
                    determinacao.TimeStamp = entity.TimeStamp;
                }
            }

            // A single SubmitChanges writes every queued insert.
            Db.SubmitChanges();

            // Atualiza o TimeStamp as determinacoes inseridas (que foram criadas no banco, e portanto aqui elas não "conhecem" o timestamp)
            foreach (var determinacao in determinacoes)
            {
                // Matches each input record to its inserted entity by DataEHora and replaces the
                // Id and TimeStamp that were copied before the submit.
                if (determinacoesEntidadesInseridas.ContainsKey(determinacao.DataEHora))
                {
                    var entidade = determinacoesEntidadesInseridas[determinacao.DataEHora];
                    determinacao.Id = entidade.Id;
                    determinacao.TimeStamp = entidade.TimeStamp;
                }
            }

        }

        public void ExcluiDeterminacao(int idDeterminacao)
        {
            // Throws "Determinação não encontrada!" when no row has this Id, before anything is
            // queued for deletion.
            var entity = Db.GetTable<DeterminacaoDeUmidadeEntity>().Cast<DeterminacaoDeUmidadeEntity>().Where(d => d.Id == idDeterminacao).FirstOrDefault();

            if (entity == null)
            {
                throw new Exception("Determinação não encontrada!");
            }

            Db.GetTable<DeterminacaoDeUmidadeEntity>().DeleteOnSubmit(entity);

            Db.SubmitChanges();
        }
        

        private List<DeterminacaoDeUmidadeBO> montaDeterminacoes(IQueryable<DeterminacaoDeUmidadeEntity> queryBase)
        {
            // The projection is part of the query, and ToList runs it immediately, so the returned
            // list holds no link back to the context.
            var determinacoes = queryBase.Select(determinacao => new DeterminacaoDeUmidadeBO()
                {
                    Avariados = determinacao.Avariados,
                    DataEHora = determinacao.DataEHora,
                    Id = determinacao.Id,
                    Impurezas = determinacao.Impurezas,
                    NomeDoProduto = determinacao.NomeDoProduto,
                    NumeroDaAmostra = determinacao.NumeroDaAmostra,
                    NumeroDoLote = determinacao.NumeroDoLote,
                    PesoHectolitrico = determinacao.PesoHectolitrico,
                    PlacaDoVeiculo = determinacao.PlacaDoVeiculo,
                    Temperatura = determinacao.Temperatura,
                    TimeStamp = determinacao.TimeStamp,
                    Umidade = determinacao.Umidade
                    
                }).ToList();

            return determinacoes;
        }
    }
}
