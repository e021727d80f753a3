/*
 * Holds a client or supplier record's fields as plain settable properties and checks them in
 * Valida. Valida runs every check in turn, appends one message line per failure to a single
 * StringBuilder, and throws one Exception carrying all of them. If no check fails, it returns
 * without changing anything, so it should be called after all properties are set.
 */
using System;
using System.Text;
using RENRAVO.Infra.TypeExtension;
using Domain.service;

namespace Domain.ixverencao {
	/// <summary>
	/// Client or supplier record received from an ixverention and checked before use.
	/// </summary>
	public class ClienteFornecedorIxverendo {
		
		public int Id { get; set; }
		public string Nome { get; set; }
		public string NomeFantasia { get; set; }
		public bool Juridica { get; set; }
		public string Cnpj { get; set; }
		public string Cpf { get; set; }
		public string Rg { get; set; }
		public string InscricaoEstadual { get; set; }
		public string InscricaoMunicipal { get; set; }
		public string Logradouro { get; set; }
		public string Numero { get; set; }
		public string Complemento { get; set; }
		public string Bairro { get; set; }
		public string Cep { get; set; }
		public string NomeDoMunicipio { get; set; }
		public string SiglaDaUnidadeDaFederacao { get; set; }
		public string Email { get; set; }
		public string Telefone { get; set; }
		public string Telefone1 { get; set; }
		public string Telefone2 { get; set; }
		public string Fax { get; set; }
		public bool Cliente { get; set; }
		public bool Fornecedor { get; set; }
		public bool Ativo { get; set; }
		
		/// <summary>
		/// Checks never stop at the first failure: a blank Nome on a Juridica record with a null
		/// Cnpj produces two lines.
		/// </summary>
		public void Valida() {
			var sb = new StringBuilder();
			// Null or whitespace-only names are rejected; the 60-character limit is measured after
			// Trim, so surrounding spaces do not count.
			if (Nome == null || Nome.Trim().Length == 0) {
				sb.AppendLine("Razão social não informada");
			}
			
			if (Nome != null && Nome.Trim().Length > 60) {
				sb.AppendLine("Razão social contém mais que 60 caracteres");
			}
			
			if (NomeFantasia == null || NomeFantasia.Trim().Length == 0) {
				sb.AppendLine("Nome fantasia não informado");
			}
			
			if (NomeFantasia != null && NomeFantasia.Trim().Length > 60) {
				sb.AppendLine("Nome fantasia contém mais que 60 caracteres");
			}
			
			if (!Cliente && !Fornecedor) {
				sb.AppendLine("Falta informar se é cliente e/ou fornecedor");
			}
			
			// Juridica decides which document is checked: CNPJ must trim to 14 digits and CPF to
			// 11, and the other field is ignored. The null test comes first, so the later calls
			// never see null.
			if (Juridica) {
				if (Cnpj == null || Cnpj.Trim().Length != 14 || !Cnpj.Trim().IsNumber() || !ValidadorDeCnpj.Valida(Cnpj)) {
					sb.AppendLine("CNPJ inválido");
				}
			}
			
			if (!Juridica) {
				if (Cpf == null || Cpf.Trim().Length != 11 || !Cpf.Trim().IsNumber() || !ValidadorDeCpf.Valida(Cpf)) {
					sb.AppendLine("CPF inválido");
				}
			}
			
			// E-mail is optional: null or blank skips the format check.
			if (Email != null  &&  Email.Trim().Length > 0 && !ValidadorDeEmail.Valida(Email)) {
				sb.AppendLine("E-mail inválido");
			}
			
			if (Email != null  &&  Email.Length > 255 && !ValidadorDeEmail.Valida(Email)) {
				sb.AppendLine("E-mail contém mais que 255 caracteres");
			}
			
			// From here, most fields are optional, and null passes; a present value only has its
			// length checked, untrimmed, except where noted.
			if (InscricaoEstadual != null && InscricaoEstadual.Length > 20) {
				sb.AppendLine("Inscrição estadual contém mais que 20 caracteres");
			}
			
			if (Logradouro != null && Logradouro.Length > 60) {
				sb.AppendLine("Logradouro contém mais que 60 caracteres");
			}
			
			if (Complemento != null && Complemento.Length > 40) {
				sb.AppendLine("Complemento contém mais que 40 caracteres");
			}
			
			// A null municipality passes, but a present blank one fails.
			if (NomeDoMunicipio != null && NomeDoMunicipio.Trim().Length == 0) {
				sb.AppendLine("Nome do município inválido");
			}
			
			// When given, the state abbreviation must be exactly 2 characters after trimming.
			if (SiglaDaUnidadeDaFederacao != null && SiglaDaUnidadeDaFederacao.Trim().Length != 2) {
				sb.AppendLine("Sigla da unidade da federação inválida");
			}
			
			
			if (Cep != null) {
				// CEP is not trimmed, so it must be at most 8 characters and all numeric as given.
				if (Cep.Length > 8 || !Cep.IsNumber()) {
					sb.AppendLine("CEP inválido");
				}
			}
			
			if (Telefone != null && Telefone.Length > 14) {
				sb.AppendLine("Primeiro telefone inválido");
			}
			
			if (Telefone1 != null && Telefone1.Length > 14) {
				sb.AppendLine("Segundo telefone inválido");
			}
			
			if (Telefone2 != null && Telefone2.Length > 14) {
				sb.AppendLine("Terceiro telefone inválido");
			}
			
			if (Fax != null && Fax.Length > 14) {
				sb.AppendLine("Fax inválido");
			}
			if (Rg != null && Rg.Length > 20) {
				sb.AppendLine("RG contém mais que 20 caracteres");
			}
			if (Bairro != null && Bairro.Length > 40) {
				sb.AppendLine("Bairro contém mais que 40 caracteres");
			}
			if (InscricaoMunicipal != null && InscricaoMunicipal.Length > 40) {
				sb.AppendLine("Inscrição municipal contém mais que 20 caracteres");
			}
			if (Numero != null && Numero.Length > 10) {
				sb.AppendLine("Número (no endereço) contém mais que 10 caracteres");
			}
			
			// Callers get a plain System.Exception whose message lists every failure, one per
			// line.
			if (sb.Length > 0) {
				throw new Exception(sb.ToString());
			}
		}
	}
}
