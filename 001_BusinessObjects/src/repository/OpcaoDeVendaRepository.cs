/*
 * Lists, reads, saves and deletes sale options. Lista restricts the options to idAnoAgricola and
 * to the companies EmpresaRepository permits, runs that query, then filters the options by status
 * in memory through carregaOpcoes. Salva and Exclui write through Db and turn foreign-key failures
 * found in exception messages into readable errors.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.entity;
using Domain.adapter;
using System.Linq;

namespace BusinessObjects.repository
{
    public partial class OpcaoDeVendaRepository : RepositoryBase
    {
        /// <summary>
        /// Each flag admits options in that state; an option with none of the three states set is
        /// always returned.
        /// </summary>
        public List<OpcaoDeVendaBO> Lista(bool aExercer, bool exercida, bool cancelada, int idAnoAgricola)
        {
            List<Int32> idsEmpresasPermitidas = new EmpresaRepository().ListaIdsDasEmpresasPermitidas();
            IQueryable<OpcaoDeVendaBO> queryOpcoes = recuperaOpcoes(idAnoAgricola, idsEmpresasPermitidas);
            List<OpcaoDeVendaBO> retorno = carregaOpcoes(queryOpcoes, aExercer, exercida, cancelada);
            return retorno;
        }

        public OpcaoDeVendaBO Consulta(Int32 idOpcao)
        {
            // Returns null when no option has that Id.
            return recuperaOpcao(idOpcao).FirstOrDefault();
        }

        public void Salva(OpcaoDeVendaBO opcao)
        {
            try
            {
                // An Id of 0 means insert; the Id and TimeStamp are copied back after
                // SubmitChanges, so a later save of the same object takes the update branch.
                if (opcao.Id == 0)
                {
                    OpcaoDeVendaEntity entity = new OpcaoDeVendaEntity();
                    new OpcaoDeVendaAdapter().Adapta(opcao, entity);

                    Db.GetTable<OpcaoDeVendaEntity>().InsertOnSubmit(entity);
                    Db.SubmitChanges();

                    opcao.Id = entity.Id;
                    opcao.TimeStamp = entity.TimeStamp;
                }
                else
                {
                    OpcaoDeVendaEntity entity = Db.GetTable<OpcaoDeVendaEntity>().Cast<OpcaoDeVendaEntity>().Where(o => o.Id == opcao.Id).FirstOrDefault();

                    if (entity == null)
                        throw new Exception("Opção não encontrada!");

                    new OpcaoDeVendaAdapter().Adapta(opcao, entity);

                    Db.SubmitChanges();
                    opcao.TimeStamp = entity.TimeStamp;
                }
            }
            catch (Exception ex)
            {
                // Each OPCAODEVENDA_FK0n name found in the error is mapped to the referenced
                // record that is missing. Unmatched errors, including the not-found error, are
                // rethrown with their original stack.
                if (ex.Message.ToUpper().Contains("OPCAODEVENDA_FK01"))
                    throw new Exception("Ano não encontrado!");

                if (ex.Message.ToUpper().Contains("OPCAODEVENDA_FK02"))
                    throw new Exception("Item de estoque não encontrado!");

                if (ex.Message.ToUpper().Contains("OPCAODEVENDA_FK03"))
                    throw new Exception("Empresa não encontrada!");

                if (ex.Message.ToUpper().Contains("OPCAODEVENDA_FK04"))
                    throw new Exception("Cliente não encontrado!");

                if (ex.Message.ToUpper().Contains("OPCAODEVENDA_FK05"))
                    throw new Exception("Unidade de negócio não encontrada!");

                if (ex.Message.ToUpper().Contains("OPCAODEVENDA_FK06"))
                    throw new Exception("Moeda não encontrada!");

                throw;
            }
        }

        public void Exclui(Int32 idOpcao)
        {
            try
            {
                OpcaoDeVendaEntity entity = Db.GetTable<OpcaoDeVendaEntity>().Cast<OpcaoDeVendaEntity>().Where(o => o.Id == idOpcao).FirstOrDefault();

                if (entity == null)
                    throw new Exception("Opção não encontrada!");

                Db.GetTable<OpcaoDeVendaEntity>().DeleteOnSubmit(entity);
                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // Any foreign-key failure on delete is reported as the option still being
                // referenced by other records; the not-found error passes through unchanged.
                if (ex.Message.ToUpper().Contains("_FK"))
                    throw new Exception("Há outros cadastros que dependem desse item. Exclusão não permitida!");
                else
                    throw;
            }
        }

        private List<OpcaoDeVendaBO> carregaOpcoes(IQueryable<OpcaoDeVendaBO> queryOpcoes, Boolean aExercer, Boolean exercida, Boolean cancelada)
        {
            // The query runs before any filtering, so the status checks below are applied in
            // memory to every fetched option.
            List<OpcaoDeVendaBO> opcoes = queryOpcoes.ToList();
            List<OpcaoDeVendaBO> retorno = new List<OpcaoDeVendaBO>();

            foreach (OpcaoDeVendaBO opcao in opcoes)
            {
                // An option is kept unless it has a state whose flag is false. For example, with
                // aExercer true and both exercida and cancelada false, an option with Exercida set
                // is dropped, while one with only AExercer set is kept.
                if (!opcao.AExercer || aExercer)
                    if (!opcao.Exercida || exercida)
                        if (!opcao.Cancelada || cancelada)
                            retorno.Add(opcao);
            }

            return retorno;
        }
    }
}
