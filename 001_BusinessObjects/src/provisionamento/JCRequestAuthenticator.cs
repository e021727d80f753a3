/*
 * Checks provisioning credentials. A null authInfo, or a username or password that is empty or
 * whitespace, gives 400. Any pair other than the fixed one below gives 401.
 */
namespace BusinessObjects.provisionamento
{
	public class JCRequestAuthenticator
	{
        public void Authenticate(request.authinfo authInfo)
        {
            if (authInfo == null)
            {
                throw new JCException("Dados de autenticação não informados.", 400);
            }
            if (authInfo.username == null || authInfo.username.Trim().Length == 0)
            {
                throw new JCException("Nome do usuário não informado.", 400);
            }
            if (authInfo.password == null || authInfo.password.Trim().Length == 0)
            {
                throw new JCException("Senha não informada.", 400);
            }
            // This comparison is exact and untrimmed, so the correct values with surrounding
            // spaces still fail with 401.
            if (authInfo.username != "VC_RALBERA" || authInfo.password != "<PROVISIONING_PASSWORD>")
            {
                throw new JCException("Usuário e/ou senha incorretos.", 401);
            }
        }
	}
}
