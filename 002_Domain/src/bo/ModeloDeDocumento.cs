/*
 * Holds a named document template of a given type together with its text, serialized as contract
 * DC028. Its setters store and notify only on real changes, except TimeStamp. Valida requires a
 * type found in TiposDeDocumentos.Tipos and a non-blank name and text, throwing one exception that
 * lists every failure. Clona and Copia produce a shallow copy.
 */
using System;
using System.Linq;
using System.Text;
using Domain.constants;

namespace Domain.bo
{
    [global::System.Runtime.Serialization.DataContract(Name = "DC028")]
    public class ModeloDeDocumento : BusinessObjectBase
    {
        #region Propriedades volateis
        [global::System.Runtime.Serialization.DataMember(Name = "A")]
        public int Id
        {
            get { return id; }
            set
            {
                if (id == value)
                    return;

                id = value;
                OnPropertyChanged("Id");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "B")]
        public byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "C")]
        public string TipoDeDocumento
        {
            get { return tipoDeDocumento; }
            set
            {
                if (string.Equals(tipoDeDocumento, value, StringComparison.Ordinal))
                    return;

                tipoDeDocumento = value;
                OnPropertyChanged("TipoDeDocumento");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "D")]
        public string Nome
        {
            get { return nome; }
            set
            {
                if (string.Equals(nome, value, StringComparison.Ordinal))
                    return;

                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "E")]
        public string Texto
        {
            get { return texto; }
            set
            {
                if (string.Equals(texto, value, StringComparison.Ordinal))
                    return;

                texto = value;
                OnPropertyChanged("Texto");
            }
        }
        #endregion

        #region Atributos
        private int id;
        private byte[] timeStamp;
        private string tipoDeDocumento;
        private string nome;
        private string texto;
        #endregion

        #region Regras
        public void Valida()
        {
            StringBuilder erros = new StringBuilder();

            // The null test comes first, so Contains is never asked about a null type. A type
            // absent from Tipos fails even when it is non-empty.
            if (TipoDeDocumento == null || !TiposDeDocumentos.Tipos.Contains(TipoDeDocumento))
                erros.AppendLine("Tipo de documento inválido!");

            // Trimming first means whitespace-only input fails, since "   " trims to length 0.
            // This is stricter than the IsNullOrEmpty check on LocalDeArmazenagemBO.Nome.
            if (Nome == null || Nome.Trim().Length == 0)
                erros.AppendLine("Nome inválido!");

            if (Texto == null || Texto.Trim().Length == 0)
                erros.AppendLine("Texto inválido!");

            if (erros.Length > 0)
                throw new Exception(erros.ToString());
        }
        #endregion

        /// <summary>
        /// New instance filled by Copia. The TimeStamp array is shared with the source, not
        /// duplicated.
        /// </summary>
        public ModeloDeDocumento Clona()
        {
            var retorno = new ModeloDeDocumento();
            Copia(this, retorno);
            return retorno;
        }

        /// <summary>
        /// Copies every property through the destination's setters, so destino notifies once for
        /// each value that differs. Both arguments must be non-null.
        /// </summary>
        public static void Copia(ModeloDeDocumento origem, ModeloDeDocumento destino)
        {
            destino.Id = origem.Id;
            destino.Nome = origem.Nome;
            destino.Texto = origem.Texto;
            destino.TimeStamp = origem.TimeStamp;
            destino.TipoDeDocumento = origem.TipoDeDocumento;
        }
    }
}
