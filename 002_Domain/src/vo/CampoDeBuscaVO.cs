/*
 * Holds a search field as a Nome and Tipo pair with value equality, so two instances with the same
 * Nome and Tipo compare equal through Equals, == and !=.
 */
namespace Domain.vo
{
    public class CampoDeBuscaVO
    {
        public string Nome { get; set; }
        public string Tipo { get; set; }

        public CampoDeBuscaVO()
        {
        }

        public CampoDeBuscaVO(string nome, string tipo)
        {
            Nome = nome;
            Tipo = tipo;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            CampoDeBuscaVO c = obj as CampoDeBuscaVO;
            if (ReferenceEquals(null, c))
            {
                return false;
            }
            return Nome == c.Nome && Tipo == c.Tipo;
        }

        /// <summary>
        /// Hashes only Nome, which stays consistent with Equals because equal instances always
        /// share Nome; Nome must be non-null here.
        /// </summary>
        public override int GetHashCode()
        {
            return Nome.GetHashCode();
        }
        public static bool operator ==(CampoDeBuscaVO left, CampoDeBuscaVO right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(CampoDeBuscaVO left, CampoDeBuscaVO right)
        {
            return !Equals(left, right);
        }
    }
}
