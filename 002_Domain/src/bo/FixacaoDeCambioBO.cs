/*
 * Groups a document-type string with a list of foreign-currency documents. Each setter returns
 * early on an unchanged value and otherwise calls OnPropertyChanged with the property name.
 */
using System;
using System.Collections.Generic;

namespace Domain.bo {
    public class FixacaoDeCambioBO : BusinessObjectBase {

        private String tipoDeDocumento;
        private List<DocumentoEmMoedaEstrangeira> documentos;

        public String TipoDeDocumento {
            get { return tipoDeDocumento; }
            set {
                // String == compares values ordinally, so assigning an equal string raises
                // nothing.
                if(tipoDeDocumento == value)
                    return;
                tipoDeDocumento = value;
                OnPropertyChanged("TipoDeDocumento");
            }
        }

        public List<DocumentoEmMoedaEstrangeira> Documentos {
            get { return documentos; }
            set {
                // Compared by reference, so editing the list's contents raises nothing; only
                // assigning another list does.
                if(documentos == value)
                    return;
                documentos = value;
                OnPropertyChanged("Documentos");
            }
        }
    }
}
