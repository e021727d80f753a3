using System;
using System.Collections.Generic;
using System.Linq;
using CobreBemX;
using Domain.bo;

namespace MitaLia
{
    /// <summary> Responsável tratar a criação do objeto Associado a ContaCorrente do COBREBEMX </summary>
    public class ContaCorrenteFactory
    {
        /// <summary> Cria o objeto ContaCorrenteClass do COBREBEMX </summary>
        /// <param name="licenca">Licenca para uso do DLL</param>
        /// <param name="boletos">Lista de boletos que serão gerados, os dados da conta corrente serão extraídos desta lista</param>
        /// <returns>Retorna o objeto propriamente dito</returns>
        public ContaCorrenteClass Cria(string licenca, List<BoletoBancario> boletos)
        {
            // Cria os objetos
            string pastaDoPrograma = AppDomain.CurrentDomain.BaseDirectory.EndsWith(@"\") ? AppDomain.CurrentDomain.BaseDirectory : AppDomain.CurrentDomain.BaseDirectory + @"\";
            // The base directory always ends in a backslash here. For example, "C:\app" gives
            // "C:\app\boletos\".
            string caminhoBoletos = pastaDoPrograma + @"boletos\";
            // First throws on an empty list, so callers check for emptiness beforehand. Account
            // data comes only from the first boleto, and the others are not compared.
            BoletoBancario primeiroBoleto = boletos.First();
            ContaCorrenteClass contaCorrente = new ContaCorrenteClass();

            // Chama a Licença
            contaCorrente.ArquivoLicencaTexto = licenca;

            // Define os dados que chegam da aplicação
            contaCorrente.CodigoAgencia = primeiroBoleto.CodigoDaAgencia;
            contaCorrente.NumeroContaCorrente = primeiroBoleto.NumeroDaContaCorrente;
            contaCorrente.CodigoCedente = primeiroBoleto.CodigoDoCedente;
            contaCorrente.PadroesBoleto.PadroesBoletoEmail.URLLogotipo = primeiroBoleto.NomeLogotipo;
            contaCorrente.PadroesBoleto.PadroesBoletoImpresso.CaminhoImagensCodigoBarras = caminhoBoletos;
            // The printed logo takes the full path under the boletos folder, while the email logo
            // takes the bare name. An empty name gives null.
            contaCorrente.PadroesBoleto.PadroesBoletoImpresso.ArquivoLogotipo = 
                String.IsNullOrEmpty(primeiroBoleto.NomeLogotipo) ? null : caminhoBoletos + primeiroBoleto.NomeLogotipo;
                
            return contaCorrente;
        }
    }
}
