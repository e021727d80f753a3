using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract(Name = "DC071", Namespace = "")]
    public class CustoComRacaoDTO
    {
        [DataMember(Name = "A")]
        public int IdGranja { get; set; }

        [DataMember(Name = "B")]
        public int IdItemDeEstoque { get; set; }

        [DataMember(Name = "C")]
        public decimal ConsumoDeProduto { get; set; }

        [DataMember(Name = "D")]
        public decimal ConsumoDeMilhoUmido { get; set; }

        [DataMember(Name = "E")]
        public decimal ConsumoDeMilhoSeco { get; set; }

        [DataMember(Name = "F")]
        public decimal CustoDoProduto { get; set; }

        [DataMember(Name = "G")]
        public decimal CustoDoMilhoUmido { get; set; }

        [DataMember(Name = "H")]
        public decimal CustoDoMilhoSeco { get; set; }

        [DataMember(Name = "I")]
        public decimal CustosIndiretos { get; set; }

        [IgnoreDataMember]
        public decimal ConsumoTeoricoDeMilhoUmido { get; set; }

        [IgnoreDataMember]
        public decimal ConsumoTeoricoDeMilhoSeco { get; set; }

        public decimal ConsumoTotal { get { return ConsumoDeProduto + ConsumoDeMilhoUmido + ConsumoDeMilhoSeco; } }
        public decimal CustoTotal { get { return CustoDoProduto + CustoDoMilhoUmido + CustoDoMilhoSeco + CustosIndiretos; } }
        public decimal CustoPorKg
        {
            get
            {
                // Zero total consumption yields 0 instead of throwing DivideByZeroException;
                // otherwise, for example, a total cost of 120 over a consumption of 40 gives 3.
                if (ConsumoTotal != 0)
                {
                    return CustoTotal / ConsumoTotal;
                }
                else
                {  
                    return 0;
                }
            }
        }
    }
}
