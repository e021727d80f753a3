using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// Income statement with one column per business unit: Unidades gives the columns in order
    /// and each line holds one value per unit (Valores, same order) and the total.
    /// </summary>
    public class DemonstrativoDeResultadoPorUnidadeBO
    {
        public List<Unidade> Unidades { get; set; }
        public List<Detalhe> Detalhes { get; set; }

        /// <summary>
        /// A data contract, since it has no parameterless constructor.
        /// </summary>
        [DataContract]
        public class Unidade
        {
            [DataMember]
            public int Id { get; set; }
            [DataMember]
            public string Nome { get; set; }

            public Unidade(int id, string nome)
            {
                Id = id;
                Nome = nome;
            }
        }

        public class Detalhe
        {
            public int IdConta { get; set; }
            public string NomeConta { get; set; }
            public int Grau { get; set; }
            public decimal[] Valores { get; set; }
            public decimal ValorTotal { get; set; }
        }
    }
}
