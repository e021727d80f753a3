/*
 * Builds a JCUser from the first "loginName" and "password" data fields. Either one missing gives
 * 400.
 */
using System.Linq;
using BusinessObjects.service;

namespace BusinessObjects.provisionamento
{
    public class JCUserFactory
    {
        public JCUser Create(request.entitydata entityData)
        {
            var user = new JCUser();
            var loginName = (from field in entityData.datafield
                             where field.name.Text[0] == "loginName" 
                             select field)
                            .FirstOrDefault();
            var password = (from field in entityData.datafield
                            where field.name.Text[0] == "password"
                            select field)
                            .FirstOrDefault();
            if (loginName == null)
            {
                throw new JCException("Nome de login não informado.", 400);
            }
            if (password == null)
            {
                throw new JCException("Senha não informada.", 400);
            }
            // The login is trimmed and upper-cased, for example " jdoe " becomes "JDOE". The
            // password is trimmed and lower-cased before asMD5, so passwords that differ only in
            // letter case give the same stored value.
            user.LoginName = loginName.value.Text[0].Trim().ToUpper();
            user.Password = CryptografyProvider.asMD5(password.value.Text[0].Trim().ToLower());
            return user;
        }
    }
}
