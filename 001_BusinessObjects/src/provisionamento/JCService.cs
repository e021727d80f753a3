/*
 * Carries the trimmed offer code that JCServiceFactory has validated.
 */
namespace BusinessObjects.provisionamento
{
	public class JCService
	{
        public string OfferCode { get; set; }
	}
}
