/*
 * Holds an IdEmpresa and IdContaCorrente pair; Valida adds a message for each id left at 0 and
 * throws one Exception when any is missing.
 */
using System;
using System.Text;


namespace Domain.bo
{
    public class ContaCorrenteParaDeposito
    {
        public int Id { get; set; }
        public byte[] TimeStamp { get; set; }

        public int IdEmpresa { get; set; }
        public int IdContaCorrente { get; set; }

        public void Valida()
        {
            var sb = new StringBuilder();

            if (IdEmpresa == 0)
                sb.AppendLine("Empresa não informada!");
            if (IdContaCorrente == 0)
                sb.AppendLine("Conta corrente não informada!");
            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }


    }
}
