/*
 * Builds a JCService from the first data field named "offerCode". A missing field gives 400. The
 * value is trimmed and must match one of JCOfferCodes.Codes exactly, otherwise 400; for example, "
 * Avancado " passes but "avancado" fails.
 */
using System.Linq;

namespace BusinessObjects.provisionamento
{
	public class JCServiceFactory
	{
        public JCService Create(request.entitydata entityData)
        {
            var service = new JCService();
            var offerCode = (from field in entityData.datafield
                             where field.name.Text[0] == "offerCode"
                             select field)
                                .FirstOrDefault();
            if (offerCode == null)
            {
                throw new JCException("Código de oferta não informado.", 400);
            }
            service.OfferCode = offerCode.value.Text[0].Trim();
            if (!JCOfferCodes.Codes.Contains(service.OfferCode))
            {
                throw new JCException("Código de oferta desconhecido.", 400);
            }
            return service;
        }
	}
}
