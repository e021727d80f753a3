using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using BrinoVel;

namespace MitaLia
{
    /// <summary>Grava o arquivo de remessa</summary>
    public class ArquivoDeRemessaService
    {
        /// <summary>Gera o arquivo de remessa dos boletos</summary>
        /// <param name="mensagem">Objeto com os parametros de configuração do ContaCorrente para operação</param>
        /// <returns>Retorna a string de confirmação de sucesso</returns>
        public string GeraArquivo(Mensagem mensagem)
        {
            // Obtém o objeto com o conteúdo da mensagem
            if (mensagem.Conteudo.GetType() != typeof(List<BoletoBancario>))
                throw new Exception("Formato da mensagem desconhecido!");
            List<BoletoBancario> boletos = mensagem.Conteudo as List<BoletoBancario>;

            // Trata a validação que chega da aplicação
            if (boletos == null || !boletos.Any())
                throw new Exception("Nenhum boleto a imprimir!");

            // Cria o objeto ContaCorrentePlus.ContaCorrente
            var contaCorrente = new ContaCorrenteFactory().Cria(mensagem.Licenca, boletos);
            // Documents are appended in list order, and this must happen before the file is
            // written so that every boleto is included.
            new BoletoFactory().CriaBoletos(contaCorrente, boletos);
            // The full path is split for the component. For example, "C:\rem\r1.txt" becomes
            // directory "C:\rem" and file "r1.txt".
            contaCorrente.ArquivoRemessa.Diretorio = System.IO.Path.GetDirectoryName(mensagem.NomeDoArquivo);
            contaCorrente.ArquivoRemessa.Arquivo = System.IO.Path.GetFileName(mensagem.NomeDoArquivo);
            contaCorrente.ArquivoRemessa.Layout = mensagem.Layout;
            // Writing runs only after the directory, file name and layout are set.
            contaCorrente.GravaArquivoRemessa();

            // Retorna o objeto com o conteúdo da mensagem
            return "Sucesso";
        }
    }
}
