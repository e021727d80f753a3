/*
 * Describes a transfer of a quantity of one stock item between two storage locations, with an
 * optional lot number, and Valida checks it before use. Validation collects every failed rule into
 * one message and throws once, so callers see all problems together rather than only the first.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace Domain.bo
{
    public class TransferenciaDeEstoqueBO
    {
        DateTime dataDeReferencia;
        string numeroDoLote;

        public int Id { get; set; }
        public byte[] TimeStamp { get; set; }
        public DateTime DataReferencia 
        { 
            get
            {
                return dataDeReferencia;
            }
            // SpecifyKind only relabels the value as UTC without shifting the clock, so 10:00
            // local is stored as 10:00 UTC.
            set
            {
                dataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
            }
        }
        public int IdLocalDeOrigem { get; set; }
        public int IdLocalDeDestino { get; set; }
        public int IdItemDeEstoque { get; set; }
        public string NumeroDoLote
        {
            get
            {
                return numeroDoLote;
            }
            // An empty string is stored as null so later checks treat empty and missing alike, but
            // whitespace such as " " is kept.
            set
            {
                numeroDoLote = value == string.Empty ? null : value;
            }
        }
        public decimal Quantidade { get; set; }
        /// <summary>
        /// The three navigation objects are excluded from data-contract serialization, so after
        /// deserialization they stay null until reassigned, and Valida then reports both locations
        /// as missing.
        /// </summary>
        [IgnoreDataMember]
        public LocalDeArmazenagemBO LocalDeOrigem { get; set; }
        [IgnoreDataMember]
        public LocalDeArmazenagemBO LocalDeDestino { get; set; }
        [IgnoreDataMember]
        public ItemDeEstoqueBO ItemDeEstoque { get; set; }

        public void Valida(bool permitirTransferenciasEntreEmpresas)
        {
            StringBuilder erroMsg = new StringBuilder();

            if (LocalDeOrigem == null)
                erroMsg.AppendLine("Local de origem não informado!");

            if (LocalDeDestino == null)
                erroMsg.AppendLine("Local de destino não informado!");

            // The same-location and inter-company checks run only when both locations are present,
            // so a missing location yields just its own message.
            if (LocalDeOrigem != null && LocalDeDestino != null && LocalDeDestino.Id == LocalDeOrigem.Id)
                erroMsg.AppendLine("Local de destino igual ao de origem!");

            if (!permitirTransferenciasEntreEmpresas && 
                LocalDeOrigem != null && 
                LocalDeDestino != null && 
                LocalDeDestino.IdEmpresa != LocalDeOrigem.IdEmpresa)
                
                erroMsg.AppendLine("Transferência entre empresas não permitida!");

            // The item is checked through IdItemDeEstoque, while the lot rule below needs the
            // ItemDeEstoque object and is skipped when that object is null.
            if (IdItemDeEstoque == 0)
                erroMsg.AppendLine("Item de estoque não informado!");

            if (ItemDeEstoque != null && 
                ItemDeEstoque.ControlarEstoquePorLote &&
                string.IsNullOrEmpty(NumeroDoLote))

                erroMsg.AppendLine("Número do lote não informado!");

            // default(DateTime) equals MinValue, so an unassigned date fails here.
            if (dataDeReferencia <= DateTime.MinValue)
                erroMsg.AppendLine("Data de referência não informada!");

            if (Quantidade <= 0)
                erroMsg.AppendLine("Quantidade inválida!");

            if (erroMsg.Length > 0)
                throw new Exception(erroMsg.ToString());
        }
    }
}
