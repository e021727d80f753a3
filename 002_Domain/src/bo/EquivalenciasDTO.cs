/*
 * Keeps a list of value mappings, each pairing a variable name and an original value with an
 * equivalent value held as text, and looks entries up by that pair. ConsultaEquivalencia finds or
 * creates: a missing pair is appended as a new, empty mapping, and the container flags that it now
 * holds changes. Each mapping exposes its text through typed read-only views. Its text setter
 * announces those views together with the text itself, so bound consumers re-read all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENRAVO.Infra.TypeExtension;
using Domain.dto;

namespace Domain.bo
{
    public class EquivalenciasDTO : DTOBase
    {
        /// <summary>
        /// This is a public field, so assigning it raises no notification. It must hold a list
        /// before ConsultaEquivalencia runs, since the lookup and the Add act on it directly.
        /// </summary>
        public List<Equivalencia> Equivalencias;

        private string _dominio;
        public string Dominio
        {
            get { return _dominio; }
            set
            {
                if (String.Equals(_dominio, value, StringComparison.Ordinal))
                    return;
                _dominio = value;
                OnPropertyChanged("Dominio");
            }
        }

        private bool _contemAlteracoes;
        public bool ContemAlteracoes
        {
            get { return _contemAlteracoes; }
            // The private setter means only this class can change the flag, and within it
            // ConsultaEquivalencia is the only writer, always setting true; nothing here clears
            // it.
            private set
            {
                if (_contemAlteracoes == value)
                    return;
                _contemAlteracoes = value;
                OnPropertyChanged("ContemAlteracoes");
            }
        }

        public Equivalencia ConsultaEquivalencia(string variavel, string valorOriginal)
        {
            // The match uses string ==, which is ordinal and case-sensitive, so "A"/"x" and
            // "a"/"x" are separate entries; if the list holds duplicates, the first match wins.
            var result = Equivalencias.FirstOrDefault(e => e.Variavel == variavel && e.ValorOriginal == valorOriginal);
            if (result != null)
                return result;

            // A new entry carries only the key pair: Id stays 0 and ValorEquivalente stays null
            // until someone fills it. The caller receives this same instance, so edits to it land
            // in the list.
            result = new Equivalencia();
            result.Variavel = variavel;
            result.ValorOriginal = valorOriginal;
            Equivalencias.Add(result);
            this.ContemAlteracoes = true;
            return result;
        }

        public class Equivalencia : DTOBase
        {

            private int _id;
            public int Id
            {
                get { return _id; }
                set
                {
                    if (_id == value)
                        return;
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }

            private byte[] _timeStamp;
            public byte[] TimeStamp
            {
                get { return _timeStamp; }
                set
                {
                    // There is no equality check here because arrays compare by reference, so
                    // every assignment, even of the same array, raises a notification.
                    _timeStamp = value;
                    OnPropertyChanged("TimeStamp");
                }
            }

            private string _variavel;
            public string Variavel
            {
                get { return _variavel; }
                set
                {
                    if (String.Equals(_variavel, value, StringComparison.Ordinal))
                        return;
                    _variavel = value;
                    OnPropertyChanged("Variavel");
                }
            }

            private string _valorOriginal;
            public string ValorOriginal
            {
                get { return _valorOriginal; }
                set
                {
                    if (String.Equals(_valorOriginal, value, StringComparison.Ordinal))
                        return;
                    _valorOriginal = value;
                    OnPropertyChanged("ValorOriginal");
                }
            }

            private string _valorEquivalente;
            public string ValorEquivalente
            {
                get { return _valorEquivalente; }
                set
                {
                    if (String.Equals(_valorEquivalente, value, StringComparison.Ordinal))
                        return;
                    _valorEquivalente = value;
                    // The derived As* properties have no setters of their own, so they are
                    // announced here, before "ValorEquivalente" itself.
                    OnPropertyChanged("ValorEquivalenteAsInt");
                    OnPropertyChanged("ValorEquivalenteAsNulableInt");
                    OnPropertyChanged("ValorEquivalenteAsDecimal");
                    OnPropertyChanged("ValorEquivalenteAsDateTime");
                    OnPropertyChanged("ValorEquivalenteAsBool");
                    OnPropertyChanged("ValorEquivalente");
                }
            }
        
            private string _dominio;
            /// <summary>
            /// Excluded when the entry is serialized through data contracts, so this value does not
            /// travel with it.
            /// </summary>
            [IgnoreDataMember]
            public string Dominio
            {
                get { return _dominio; }
                set
                {
                    if (String.Equals(_dominio, value, StringComparison.Ordinal))
                        return;
                    _dominio = value;
                    OnPropertyChanged("Dominio");
                }
            }

            /// <summary>
            /// Parsing is handed to MyInteger, MyDecimal and MyDate, and those decide how null or
            /// malformed text is treated.
            /// </summary>
            public int ValorEquivalenteAsInt
            {
                get { return MyInteger.ToInt(ValorEquivalente); }
            }

            public int? ValorEquivalenteAsNulableInt
            {
                get { return MyInteger.ToNulableInt(ValorEquivalente); }
            }

            public decimal ValorEquivalenteAsDecimal
            {
                get { return MyDecimal.ToDecimal(ValorEquivalente); }
            }

            public DateTime ValorEquivalenteAsDateTime
            {
                get { return MyDate.ToDateTime(ValorEquivalente); }
            }

            public bool ValorEquivalenteAsBool
            {
                get
                {
                    if (this.ValorEquivalente == null)
                        return false;
                    // Trimming and culture-sensitive ToUpper normalise the input: " sim " becomes
                    // "SIM" and returns true, and "não" becomes "NÃO" and returns false.
                    var retorno = this.ValorEquivalente.Trim().ToUpper();
                    if (retorno.Length == 0) return false;
                    if (retorno == "0") return false;
                    if (retorno == "1") return true;
                    if ((retorno == "NÃO") || (retorno == "NAO") || (retorno == "N")) return false;
                    if ((retorno == "SIM") || retorno == "S") return true;
                    // Anything unrecognised falls through to false, so "TRUE", "yes" and "2" all
                    // read as false.
                    return false;
                }
            } 
        }
    }
}
