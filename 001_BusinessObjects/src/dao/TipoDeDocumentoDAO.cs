using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using BusinessObjects.dataContext;

using Domain.entity;

namespace BusinessObjects.dao
{
    public class TipoDeDocumentoDAO : DAO<TipoDeDocumento>
    {
        /// <summary>
        /// Busca a lista de tipos de documentos do sistema ordenadas pelo nome.
        /// </summary>
        /// <returns>lista de tipos de documentos do sistema.</returns>
        public List<TipoDeDocumento> Lista()
        {
            var resultado = db.GetTable<TipoDeDocumento>()
                .Cast<TipoDeDocumento>()
                .OrderBy(tipo => tipo.Tipo);

            return resultado.ToList<TipoDeDocumento>();
        }

        /// <summary>
        /// Busca um tipo de documento pelo id.
        /// </summary>
        /// <param name="id">id do tipo de documento que será buscado.</param>
        /// <returns>tipo de documento encontrado ou null caso não exista.</returns>
        public TipoDeDocumento Consulta(int id) {
            IQueryable<TipoDeDocumento> resultado = db.GetTable<TipoDeDocumento>().Cast<TipoDeDocumento>()
                .Where(tipo => tipo.Id == id);

            return resultado.FirstOrDefault<TipoDeDocumento>();
        }

        /// <summary>
        /// <para>Salva novo ou atualiza o tipo de documento.</para>
        /// Uso: <code>TipoDeDocumento tipo = new TipoDeDocumento();
        /// 
        ///			tipo.Tipo = "Teste";
        ///		
        ///		TipoDeDocumentoDAO dao = new TipoDeDocumentoDAO();
        ///		dao.Salva(tipo);</code>  		
        /// </summary>
        /// <param name="tipo">tipo de documento a ser salvo.</param>
        /// <exception cref="Exception">erro caso salvar dados duplicados.</exception>
        public void Salva(TipoDeDocumento tipo)
        {
            try
            {
                // Id 0 marks a new record and no lookup is done; any other id must already exist,
                // otherwise the null check below rejects it.
                TipoDeDocumento _tipo = tipo.Id == 0 ? new TipoDeDocumento() : Get(tipo.Id);
                if (_tipo == null)
                {
                    throw new Exception("Tipo de documento não encontrado!");
                }
                // The stored timestamp is carried onto the tracked entity before the change, so
                // the update is made against the version the caller loaded.
                copy(tipo.TimeStamp, _tipo.TimeStamp);
                _tipo.Tipo               = tipo.Tipo;

                // Only a new entity is queued for insert; an existing one was loaded through this
                // context and is already tracked, so SubmitChanges updates it.
                if (_tipo.Id == 0)
                    db.GetTable<TipoDeDocumento>().InsertOnSubmit(_tipo);

                db.SubmitChanges();

                // The generated key is copied back so the caller's object can be saved again as an
                // update instead of a second insert.
                tipo.Id = _tipo.Id;
            }
            catch (Exception e)
            {
                // A unique-key violation on TIPODEDOCUMENTO_UK01 becomes a readable duplicate
                // message; any other failure is rethrown with its original stack.
                if (e.Message.ToUpper().Contains("TIPODEDOCUMENTO_UK01"))
                {
                    throw new Exception("Já existe este tipo de documento!");
                }

                throw;
            }
        }

        /// <summary>
        /// Busca o tipo de documento no banco de dados pelo id e remove o objeto.
        /// </summary>
        /// <param name="id">id do tipo de documento a ser deletado.</param>
        /// <exception cref="Exception">erro caso tipo de documento não exista.</exception>
        public void Exclui(int id)
        {
            IQueryable<TipoDeDocumento> resultado = db.GetTable<TipoDeDocumento>().Cast<TipoDeDocumento>()
                .Where(t => t.Id == id);

            TipoDeDocumento tipoDeDocumento = resultado.FirstOrDefault<TipoDeDocumento>();

            // Deleting an unknown id throws instead of silently doing nothing.
            if (tipoDeDocumento == null)
            {
                throw new Exception("Tipo de documento não encontrado!");
            }

            db.GetTable<TipoDeDocumento>().DeleteOnSubmit(tipoDeDocumento);
            db.SubmitChanges();
        }
    }
}
