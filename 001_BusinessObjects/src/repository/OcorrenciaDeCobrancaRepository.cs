/*
 * Reads and stores ArquivoDeRetornoDeCobranca file rows and the OcorrenciaDeCobranca rows that
 * belong to them, through the shared data context Db. Read methods build a query over these tables
 * and pass it to montaOcorrencias, which turns it into business objects. Saving runs in a fixed
 * order: the file row is inserted and submitted first so its Id can be copied back onto the DTO,
 * then every detail is inserted as an occurrence tied to that Id. Foreign key errors found in
 * exception messages are turned into readable messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Domain.dto;
using Domain.bo;
using Domain.entity;
using Domain.adapter;

using BusinessObjects.dataContext;

namespace BusinessObjects.repository
{
    public partial class OcorrenciaDeCobrancaRepository : RepositoryBase
    {
        /// <summary>
        /// Occurrences are joined to their file on IdArquivo, so the date filter uses the file's
        /// DataDaGravacao. Both bounds are inclusive, and a null bound removes that side of the
        /// filter. For example, a null dataInicial with a set dataFinal returns occurrences from
        /// every file recorded up to dataFinal.
        /// </summary>
        public List<OcorrenciaDeCobrancaBO> ListaOcorrencias(DateTime? dataInicial,DateTime? dataFinal)
        {
            var os = from a in Db.GetTable<ArquivoDeRetornoDeCobranca>()
                      join o in Db.GetTable<OcorrenciaDeCobranca>() on a.Id equals o.IdArquivo
                      where (dataInicial==null || a.DataDaGravacao >= dataInicial) &&
                            (dataFinal == null || a.DataDaGravacao <= dataFinal)
                      select o;
            return montaOcorrencias(os);
        }


        public OcorrenciaDeCobrancaBO ConsultaOcorrencia(int idOcorrencia)
        {
            var os = from o in from o in Db.GetTable<OcorrenciaDeCobranca>()
                               select o
                     where o.Id.Equals(idOcorrencia)
                     select o;
            // FirstOrDefault gives the default value, null for a class, when no occurrence has
            // this Id.
            return montaOcorrencias(os).FirstOrDefault();
        }

        public void SalvaArquivo(ArquivoDeRetornoDeCobrancaDTO arquivo)
        {
            // This call must come first, because it sets arquivo.Id, and salvaOcorrencias uses
            // that Id for each detail.
            salvaArquivo(arquivo);
            salvaOcorrencias(arquivo);
        }

        /// <summary>
        /// Looks for a stored file with the same IdContaCorrente and an exact Nome.
        /// </summary>
        public bool ExisteArquivo(int idContaCorrente,string nome)
        {
            var ret = from arquivo in Db.GetTable<ArquivoDeRetornoDeCobranca>()
                      where arquivo.IdContaCorrente.Equals(idContaCorrente)
                      && arquivo.Nome.Equals(nome)
                      select arquivo;
            return ret.Any();
        }

        /// <summary>
        /// Same check as above, but matches on Sequencia instead of Nome.
        /// </summary>
        public bool ExisteArquivo(int idContaCorrente, int sequencia)
        {
            var ret = from arquivo in Db.GetTable<ArquivoDeRetornoDeCobranca>()
                      where arquivo.IdContaCorrente == idContaCorrente &&
                            arquivo.Sequencia == sequencia
                      select arquivo;
            return ret.Any();
        }

        private void salvaArquivo(ArquivoDeRetornoDeCobrancaDTO arquivo)
        {
            try
            {
                var entity = new ArquivoDeRetornoDeCobranca();
                var adapter = new OcorrenciaDeCobrancaAdapter();

                adapter.Adapta(arquivo, entity);

                Db.GetTable<ArquivoDeRetornoDeCobranca>().InsertOnSubmit(entity);
                Db.SubmitChanges();

                // The Id is read only after SubmitChanges, so the DTO carries the Id of the stored
                // row.
                arquivo.Id = entity.Id;
            }
            catch (Exception ex)
            {
                // Constraint names are matched case-insensitively inside the message. Any other
                // error is rethrown unchanged by the bare throw.
                if (ex.Message.ToUpper().Contains("ARQUIVODERETORNODECOBRANCA_FK01")) throw new Exception("Conta corrente não encontrada!");
                if (ex.Message.ToUpper().Contains("ARQUIVODERETORNODECOBRANCA_FK02")) throw new Exception("Usuário não encontrado!");
                throw;
            }
        }

        private void salvaOcorrencias(ArquivoDeRetornoDeCobrancaDTO arquivo)
        {
            try
            {
                var adapter = new OcorrenciaDeCobrancaAdapter();

                foreach (ArquivoDeRetornoDeCobrancaDTO.Detalhe detalhe in arquivo.Detalhes)
                {
                    var entity = new OcorrenciaDeCobranca();
                    adapter.Adapta(arquivo.Id, detalhe, entity);
                    Db.GetTable<OcorrenciaDeCobranca>().InsertOnSubmit(entity);
                }
                // All details are queued first and then sent in one SubmitChanges. If Detalhes is
                // empty, nothing is queued.
                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                if (ex.Message.ToUpper().Contains("OCORRENCIADECOBRANCABANCARIA_FK01")) throw new Exception("Arquivo inexistente!");
                throw;
            }
        }
    }
}
