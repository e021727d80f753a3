/*
 * Passes list, lookup, save and delete requests for document types straight to TipoDeDocumentoDAO,
 * adding no rules of its own.
 */
using BusinessObjects.dao;
using Domain.entity;
using System.Collections.Generic;

namespace BusinessObjects.manager
{
    public class TipoDeDocumentoManager
    {
        public List<TipoDeDocumento> Lista()
        {
            return new TipoDeDocumentoDAO().Lista();
        }

        public TipoDeDocumento Consulta(int id)
        {
            TipoDeDocumento TipoDeDocumento = new TipoDeDocumentoDAO().Consulta(id);
            // A missing record yields null to the caller.
            if (TipoDeDocumento == null) return null;

            return TipoDeDocumento;
        }

        public void Salva(TipoDeDocumento tipo)
        {
            new TipoDeDocumentoDAO().Salva(tipo);
        }

        public void Exclui(int id)
        {
            new TipoDeDocumentoDAO().Exclui(id);
        }
    }
}
