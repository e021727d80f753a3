/*
 * Plain holder for the company acronym and licence count that JCCompanyFactory fills.
 */
using Domain.entity;

namespace BusinessObjects.provisionamento
{
    public class JCCompany
    {
        public string CompanyAcronym { get; set; }
        public int LicenceNum { get; set; }
    }
}
