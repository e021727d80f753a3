/*
 * Carries one fuel-consumption row for a fixed-asset item under short data-contract member names,
 * and derives the work done and two averages from it. Trabalho is the final reading minus the
 * initial one. ConsumoMedio applies only to the "Hora" unit and RendimentoMedio only to "Km"; each
 * returns 0 for any other unit.
 */
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract(Name = "DC119")]
    public class ConsumoDeCombustivelDTO
    {
        [DataMember(Name = "A")]
        public virtual int IdItemDeImobilizado { get; set; }
        [DataMember(Name = "B")]
        public virtual string NomeDaCategoriaDeImobilizado { get; set; }
        [DataMember(Name = "C")]
        public virtual string CodigoDeFrota { get; set; }
        [DataMember(Name = "D")]
        public virtual string NomeDoItemDeImobilizado { get; set; }
        [DataMember(Name = "E")]
        public virtual string NomeDaFazenda { get; set; }
        [DataMember(Name = "F")]
        public virtual decimal Consumo { get; set; }
        [DataMember(Name = "G")]
        public virtual int HorimetroOdometroInicial { get; set; }
        [DataMember(Name = "H")]
        public virtual int HorimetroOdometroFinal { get; set; }
        [DataMember(Name = "I")]
        public virtual string UnidadeDeTrabalho { get; set; }
        /// <summary>
        /// Has no DataMember attribute, so it is not serialized and is recomputed from the two
        /// readings wherever the object lives; e.g. readings 1200 and 1350 give 150.
        /// </summary>
        public virtual int Trabalho { get { return HorimetroOdometroFinal - HorimetroOdometroInicial; } }
        
        public virtual string TrabalhoAsString
        {
            get
            {
                return string.Format("{0} {1}", Trabalho, UnidadeDeTrabalho);
            }
        }
        
        public virtual decimal ConsumoMedio
        {
            get
            {
                // The unit match is exact and case-sensitive, so any other text gives 0. E.g.
                // Consumo 300 over Trabalho 150 gives 2.0. Zero work returns 0 instead of dividing
                // by zero. decimal.Round uses banker's rounding at one decimal.
                if (UnidadeDeTrabalho != "Hora")
                    return 0;
                    
                return Trabalho != 0? decimal.Round(Consumo / Trabalho, 1) : 0;
            } 
        }
        
        public virtual decimal RendimentoMedio
        {
            get
            {
                // Only "Km" counts. E.g. Trabalho 450 over Consumo 50 gives 9.0. Zero consumption
                // returns 0 rather than throwing on division by zero.
                if (UnidadeDeTrabalho != "Km")
                    return 0;
                    
                return Consumo != 0 ? decimal.Round(Trabalho / Consumo, 1) : 0;
            }        
        }
        
        public virtual bool IsSummary
        {
            get { return false; }
        }
    }
}
