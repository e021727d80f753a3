/*
 * Creates a FixacaoDeCambioBO from the given document type and list of documents, without checking
 * either argument.
 */
using System.Collections.Generic;
using Domain.bo;

namespace Domain.factory
{
    public class FixacaoDeCambioFactory
    {
        public FixacaoDeCambioBO Cria(string tipoDeDocumento, List<DocumentoEmMoedaEstrangeira> documentos)
        {
            return new FixacaoDeCambioBO()
            {
                TipoDeDocumento = tipoDeDocumento,
                Documentos = documentos
            };
        }
    }
}
