/*
 * Lists the three accepted offer codes. Codes builds a new list on every read, and List.Contains
 * on it compares strings case-sensitively.
 */
using System.Collections.Generic;

namespace BusinessObjects.provisionamento
{
	public class JCOfferCodes
	{
        public const string Essencial = "Essencial";
        public const string Intermediario = "Intermediario";
        public const string Avancado = "Avancado";
        
        public static List<string> Codes
        {
            get
            {
                return new List<string>
                {
                    Essencial,
                    Intermediario,
                    Avancado
                };
            }
        }
	}
}
