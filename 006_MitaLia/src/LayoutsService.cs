using System.Collections.Generic;
using CobreBemX;
using BrinoVel;

namespace MitaLia
{
    /// <summary>Consulta os layouts disponíveis</summary>
    public class LayoutsService
    {
        /// <summary>Lista layouts de remessa disponíveis</summary>
        /// <param name="mensagem">Mensagem com a licença de uso do componente</param>
        /// <returns>Lista de layouts</returns>
        public List<string> ListaLayoutsDeRemessaDisponiveis(Mensagem mensagem)
        {
            var contaCorrente = new ContaCorrenteClass();
            // The layouts are read after the license is set.
            contaCorrente.ArquivoLicencaTexto = mensagem.Licenca;
            var layouts = new List<string>();
            // The component collection is copied into a List<string>, which is what Program sends
            // back through the pipe.
            for (int i = 0; i < contaCorrente.LayoutsArquivoRemessa.Count; i++)
                layouts.Add(contaCorrente.LayoutsArquivoRemessa[i]);
            return layouts;
        }

        /// <summary>Lista layouts de retorno disponíveis</summary>
        /// <param name="mensagem">Mensagem com a licença de uso do componente</param>
        /// <returns>Lista de layouts</returns>
        public List<string> ListaLayoutsDeRetornoDisponiveis(Mensagem mensagem)
        {
            var contaCorrente = new ContaCorrenteClass();
            contaCorrente.ArquivoLicencaTexto = mensagem.Licenca;
            var layouts = new List<string>();
            for (int i = 0; i < contaCorrente.LayoutsArquivoRetorno.Count; i++)
            {
                layouts.Add(contaCorrente.LayoutsArquivoRetorno[i]);
            }
            return layouts;
        }
    }
}
