using System;
using System.Collections.Generic;

namespace BusinessObjects.dataContext
{
    /// <summary>
    /// The settings ContextParametersManager reads from SelleZa.xml.
    /// </summary>
    public class ContextParameters
    {
        public String Host { get; set; }
        public String Instance { get; set; }
        public String UserId { get; set; }
        public String Password { get; set; }
        public String TrustedConnection { get; set; }

        /// <summary>
        /// The company databases the server serves, trimmed and upper-cased.
        /// </summary>
        public List<String> DatabaseNames { get; set; }

        public bool AtualizacaoAutomaticaDeVersao { get; set; }
        public int PortaDoServidorWeb { get; set; }
    }
}
