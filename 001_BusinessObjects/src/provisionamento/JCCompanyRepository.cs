/*
 * Applies company provisioning to the database. All three operations first store the licence
 * count, encrypted by LicencaController, in the NUMERO_DE_USUARIOS_LICENCIADOS system parameter.
 * Create then deletes every user, Update changes only the count, and Delete sets the count to
 * zero, marks all active users inactive and removes the database from the context parameters.
 */
using System.Linq;
using Domain.entity;
using BusinessObjects.repository;
using BusinessObjects.service;

namespace BusinessObjects.provisionamento
{
    public class JCCompanyRepository : RepositoryBase
    {
        public void Create(JCCompany company)
        {
            // updateLicenceNum submits on its own, so the licence change is committed before the
            // user deletion is submitted.
            updateLicenceNum(company.LicenceNum);
            var usuarios = from u in Db.GetTable<Usuario>()
                           select u;
            Db.GetTable<Usuario>().DeleteAllOnSubmit(usuarios);
            Db.SubmitChanges();
        }

        public void Update(JCCompany company)
        {
            updateLicenceNum(company.LicenceNum);
        }

        public void Delete(JCCompany company)
        {
            updateLicenceNum(0);
            var usuarios = from u in Db.GetTable<Usuario>()
                           where u.Ativo
                           select u;
            foreach (var usuario in usuarios)
            {
                usuario.Ativo = false;
            }
            Db.SubmitChanges();
            new ContextParametersManager().RemoveDatabase(company.CompanyAcronym);
        }

        /// <summary>
        /// A negative count is rejected with code 400 and a missing parameter row with 500. Zero is
        /// accepted, and Delete relies on that.
        /// </summary>
        private void updateLicenceNum(int licenceNum)
        {
            if (licenceNum < 0)
            {
                throw new JCException("Número de licenças incorreto.", 400);
            }
            var parameter = new ParametroDeSistemaRepository().ConsultaParametro("NUMERO_DE_USUARIOS_LICENCIADOS");
            if (parameter == null)
            {
                throw new JCException("Campo de armazenamento do número de licenças não encontrado.", 500);
            }
            parameter.Valor = new LicencaController().Criptografa(licenceNum);
            Db.SubmitChanges();
        }
    }
}
