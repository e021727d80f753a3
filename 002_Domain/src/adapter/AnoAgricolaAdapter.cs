/*
 * Fills an agricultural-year entity from its business object, including the preformatted year text
 * as given, then passes both timestamps to the base-class Copia helper.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class AnoAgricolaAdapter : AdapterBase
    {
        public void Adapta(AnoAgricolaBO anoAgricolaBO, AnoAgricola entity)
        {
            entity.Id = anoAgricolaBO.Id;
            entity.AnoInicial = anoAgricolaBO.AnoInicial;
            entity.AnoFinal = anoAgricolaBO.AnoFinal;
            entity.AnoFormatado = anoAgricolaBO.AnoFormatado;
            entity.Ativo = anoAgricolaBO.Ativo;

            Copia(anoAgricolaBO.TimeStamp, entity.TimeStamp);
        }
    }
}
