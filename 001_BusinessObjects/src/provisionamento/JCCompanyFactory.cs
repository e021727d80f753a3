/*
 * Builds a JCCompany from request entity data. It takes the first data fields whose first name
 * text is "companyAcronym" or "licenseNum".
 */
using System;
using System.Linq;

namespace BusinessObjects.provisionamento
{
    public class JCCompanyFactory
    {
        public JCCompany Create(request.entitydata entityData)
        {
            var company = new JCCompany();
            var companyAcronym = (from field in entityData.datafield
                                  where field.name.Text[0] == "companyAcronym"
                                  select field)
                                 .FirstOrDefault();
            var licenseNum = (from field in entityData.datafield
                              where field.name.Text[0] == "licenseNum"
                              select field)
                              .FirstOrDefault();
            // A missing acronym field leaves null, and a missing licence field gives 0.
            // Non-numeric licence text makes Convert.ToInt32 throw FormatException.
            company.CompanyAcronym = companyAcronym == null ? null : companyAcronym.value.Text[0];
            company.LicenceNum = (licenseNum == null ? 0 : Convert.ToInt32(licenseNum.value.Text[0]));
            return company;
        }
    }
}
