/*
 * Fills the embedded login template with the database name, the form target "Login" and a logo URL
 * that passes the database name as a query parameter.
 */
using BusinessObjects.Properties;

namespace BusinessObjects.htmlBuilder
{
    public class LoginHtmlBuilder
    {
        public string Build(string nomeDoBancoDeDados)
        {
            var html = Resources.HtmlLogin;
            html = html.Replace("{nomeDoBancoDeDados}", nomeDoBancoDeDados);
            html = html.Replace("{url}", "Login");
            html = html.Replace("{logotipo}", string.Format("Logotipo?nomeDoBancoDeDados={0}", nomeDoBancoDeDados));
            return html;
        }
    }
}
