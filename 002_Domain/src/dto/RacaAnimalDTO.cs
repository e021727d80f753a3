/*
 * Holds an id, a name and a timestamp, with copy and clone helpers and a check that the name is
 * not blank.
 */
namespace Domain.dto
{
    using System;
    using System.Text;

    public class RacaAnimalDTO
    {
        public int Id { get; set; }

        public byte[] TimeStamp { get; set; }

        public string Nome { get; set; }

        /// <summary>
        /// Copies the timestamp array reference, not its bytes, so origem and destino end up
        /// sharing one array. A null argument throws NullReferenceException.
        /// </summary>
        public static void Copia(RacaAnimalDTO origem, RacaAnimalDTO destino)
        {
            destino.Id = origem.Id;
            destino.Nome = origem.Nome;
            destino.TimeStamp = origem.TimeStamp;
        }

        public RacaAnimalDTO Clona()
        {
            RacaAnimalDTO clone = new RacaAnimalDTO();
            Copia(this, clone);
            return clone;
        }

        public void Valida()
        {
            StringBuilder message = new StringBuilder();

            // Trim makes a whitespace-only name fail too. Messages are gathered in a StringBuilder
            // and thrown together as a plain Exception.
            if (Nome == null || Nome.Trim().Length == 0)
            {
                message.AppendLine("Nome não informado!");
            }

            if (message.Length > 0)
            {
                throw new Exception(message.ToString());
            }
        }
    }
}
