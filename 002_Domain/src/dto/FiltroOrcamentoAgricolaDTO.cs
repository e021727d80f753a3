/*
 * Holds one FiltroDTO with the chosen year, safra, level, empresas, fazendas, culturas and
 * account, next to option lists of years, safras, empresas, fazendas and culturas. The option
 * classes for empresas, fazendas and culturas carry an IsChecked flag for the caller to track a
 * selection. Nivel is the only computed value, and every list stays null until assigned.
 */
using System.Collections.Generic;

namespace Domain.dto
{
    public class FiltroOrcamentoAgricolaDTO
    {
        /// <summary>
        /// Selections are lists of ids, so more than one empresa, fazenda or cultura can be chosen;
        /// NomeFazenda and NomeCultura are separate strings not derived from those lists.
        /// </summary>
        public class FiltroDTO
        {
            private int idAno;
            private string nomeAno;
            private string safra;
            private bool isOperacional;
            private List<int> idsEmpresas;
            private List<int> idsFazendas;
            private string nomeFazenda;
            private List<int> idsCulturas;
            private string nomeCultura;
            private int idContaContabil;

            public int IdAno
            {
                get { return this.idAno; }
                set { this.idAno = value; }
            }

            public string NomeAno
            {
                get { return this.nomeAno; }
                set { this.nomeAno = value; }
            }

            public string Safra
            {
                get { return this.safra; }
                set { this.safra = value; }
            }

            public bool IsOperacional
            {
                get { return this.isOperacional; }
                set { this.isOperacional = value; }
            }

            /// <summary>
            /// Derived only from IsOperacional: true gives "OPERACIONAL", false gives "TATICO".
            /// </summary>
            public string Nivel
            {
                get { return (this.IsOperacional) ? "OPERACIONAL" : "TATICO"; }
                // The empty setter discards assigned values, so setting Nivel never changes
                // IsOperacional or the value read back.
                set { }
            }

            /// <summary>
            /// Null until assigned, like every list in this class.
            /// </summary>
            public List<int> IdsEmpresas
            {
                get { return this.idsEmpresas; }
                set { this.idsEmpresas = value; }
            }

            public List<int> IdsFazendas
            {
                get { return this.idsFazendas; }
                set { this.idsFazendas = value; }
            }

            public string NomeFazenda
            {
                get { return this.nomeFazenda; }
                set { this.nomeFazenda = value; }
            }

            public List<int> IdsCulturas
            {
                get { return this.idsCulturas; }
                set { this.idsCulturas = value; }
            }

            public string NomeCultura
            {
                get { return this.nomeCultura; }
                set { this.nomeCultura = value; }
            }

            public int IdContaContabil
            {
                get { return this.idContaContabil; }
                set { this.idContaContabil = value; }
            }
        }

        public class AnoDTO
        {
            private int id;
            private string nome;

            public int Id
            {
                get { return this.id; }
                set { this.id = value; }
            }

            public string Nome
            {
                get { return this.nome; }
                set { this.nome = value; }
            }
        }

        /// <summary>
        /// IsChecked is a plain field with no link to FiltroDTO.IdsEmpresas; keeping the two in
        /// step is left to the caller.
        /// </summary>
        public class EmpresaDTO
        {
            private int id;
            private string nome;
            bool isChecked;

            public int Id
            {
                get { return this.id; }
                set { this.id = value; }
            }

            public string Nome
            {
                get { return this.nome; }
                set { this.nome = value; }
            }

            public bool IsChecked
            {
                get { return this.isChecked; }
                set { this.isChecked = value; }
            }
        }

        /// <summary>
        /// Carries IdEmpresa, so a caller can show only the fazendas of the checked empresas.
        /// </summary>
        public class FazendaDTO
        {
            private int id;
            private int idEmpresa;
            private string nome;
            bool isChecked;

            public int Id
            {
                get { return this.id; }
                set { this.id = value; }
            }

            public int IdEmpresa
            {
                get { return this.idEmpresa; }
                set { this.idEmpresa = value; }
            }

            public string Nome
            {
                get { return this.nome; }
                set { this.nome = value; }
            }

            public bool IsChecked
            {
                get { return this.isChecked; }
                set { this.isChecked = value; }
            }
        }

        /// <summary>
        /// Each cultura lists the fazendas, safras and years it appears in, so a caller can filter
        /// culturas by the current filter's choices.
        /// </summary>
        public class CulturaDTO
        {
            private int id;
            /// <summary>
            /// These three lists start as null, not empty.
            /// </summary>
            List<int> idsFazendas;
            List<string> safras;
            List<int> idsAnos;
            private string nome;
            bool isChecked;

            public int Id
            {
                get { return this.id; }
                set { this.id = value; }
            }

            public string Nome
            {
                get { return this.nome; }
                set { this.nome = value; }
            }

            public bool IsChecked
            {
                get { return this.isChecked; }
                set { this.isChecked = value; }
            }

            public List<int> IdsFazendas
            {
                get { return this.idsFazendas; }
                set { this.idsFazendas = value; }
            }

            public List<string> Safras
            {
                get { return this.safras; }
                set { this.safras = value; }
            }

            public List<int> IdsAnos
            {
                get { return this.idsAnos; }
                set { this.idsAnos = value; }
            }
        }

        /// <summary>
        /// The filter and the option lists are plain get/set with no change notification and no
        /// defaults.
        /// </summary>
        FiltroDTO filtro;
        public FiltroDTO Filtro
        {
            get{ return this.filtro; }
            set { this.filtro = value; }
        }

        List<AnoDTO> anos;
        public List<AnoDTO> Anos
        {
            get { return this.anos; }
            set { this.anos = value; }
        }

        /// <summary>
        /// Safras are plain strings here, without the id/name pairs used for years and empresas.
        /// </summary>
        List<string> safras;
        public List<string> Safras
        {
            get { return this.safras; }
            set { this.safras = value; }
        }

        List<EmpresaDTO> empresas;
        public List<EmpresaDTO> Empresas
        {
            get { return this.empresas; }
            set { this.empresas = value; }
        }

        List<FazendaDTO> fazendas;
        public List<FazendaDTO> Fazendas
        {
            get { return this.fazendas; }
            set { this.fazendas = value; }
        }

        List<CulturaDTO> culturas;
        public List<CulturaDTO> Culturas
        {
            get { return this.culturas; }
            set { this.culturas = value; }
        }
    }
}
