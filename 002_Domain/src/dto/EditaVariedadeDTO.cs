/*
 * Carries the editable fields of one variedade: its id, the IdCultura it belongs to, name, active
 * flag, cycle value and an error flag. Each property only stores and returns its backing field.
 */
namespace Domain.dto
{
    public class EditaVariedadeDTO
    {
        private int idVariedade;
        public int IdVariedade
        {
            get { return this.idVariedade; }
            set { this.idVariedade = value; }
        }

        private int idCultura;
        public int IdCultura
        {
            get { return this.idCultura; }
            set { this.idCultura = value; }
        }

        private string nome;
        public string Nome
        {
            get { return this.nome; }
            set { this.nome = value; }
        }

        private bool isAtiva;
        public bool IsAtiva
        {
            get { return this.isAtiva; }
            set { this.isAtiva = value; }
        }

        /// <summary>
        /// Plain flag with no logic here; it stays false until some caller sets it.
        /// </summary>
        private bool hasErrors;
        public bool HasErrors
        {
            get { return this.hasErrors; }
            set { this.hasErrors = value; }
        }

        /// <summary>
        /// An int with no unit or range check applied here.
        /// </summary>
        private int ciclo;
        public int Ciclo
        {
            get { return this.ciclo; }
            set { this.ciclo = value; }
        }
    }
}
