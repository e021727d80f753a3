/*
 * Holds the criteria for an accounts-receivable query and turns them into labelled text for
 * display. Every date is stored with its Kind forced to Utc, and each date bound counts only when
 * its matching Has flag is set, because a DateTime always holds some value. Descriptions reads the
 * filter and builds label/value pairs from it. Copia and Clona duplicate a filter property by
 * property, with the copy sharing the id lists.
 */
using System;
using System.Collections.Generic;
using RENRAVO.Infra.TypeExtension;

namespace Domain.dto
{   
    public class FiltroContasAReceberDTO : FilterDTO
    {
        /// <summary>
        /// Values for Situacao. Descriptions labels each of the three, and any other number yields
        /// no situation entry.
        /// </summary>
        public const int EmAberto = 0;
        public const int Recebido = 1;
        public const int QualquerSituacao = 2;
        /// <summary>
        /// Values for Tipo are numbered separately from the Situacao constants, so 0 means EmAberto
        /// there and Previsao here.
        /// </summary>
        public const int Previsao = 0;
        public const int Titulo = 1;
        public const int QualquerTipo = 2;

        public int IdEmpresa { get; set; }
        public int Situacao { get; set; }
        public int Tipo { get; set; }
        /// <summary>
        /// Backing field for DataInicial. The setter below marks the value as Utc without shifting
        /// its clock time, and every date in this class follows the same pattern.
        /// </summary>
        private DateTime dataInicial;

        public DateTime DataInicial
        {
            get { return dataInicial; }
            set { dataInicial = DateTime.SpecifyKind(value,
                DateTimeKind.Utc);}
        }
        private DateTime dataFinal;

        public DateTime DataFinal
        {
          get { return dataFinal; }
          set { dataFinal = DateTime.SpecifyKind(value,
               DateTimeKind.Utc); }
        }
        /// <summary>
        /// These flags say whether DataInicial and DataFinal take part in the filter. The dates
        /// can't say so alone, since an unset DateTime still holds a value.
        /// </summary>
        public bool HasDataInicial { get; set; }
        public bool HasDataFinal { get; set; }

        private DateTime dataRecebimentoInicial;

        public DateTime DataRecebimentoInicial
        {
            get { return dataRecebimentoInicial; }
            set { dataRecebimentoInicial = DateTime.SpecifyKind(value,
                DateTimeKind.Utc);}
        }

        private DateTime dataRecebimentoFinal;

        public DateTime DataRecebimentoFinal
        {
            get { return dataRecebimentoFinal; }
            set { dataRecebimentoFinal = DateTime.SpecifyKind(value,
                DateTimeKind.Utc); }
        }
        public bool HasDataRecebimentoInicial { get; set; }
        public bool HasDataRecebimentoFinal { get; set; }
        /// <summary>
        /// Descriptions treats zero as no bound and lists these only when they are above zero.
        /// </summary>
        public decimal ValorInicial { get; set; }
        public decimal ValorFinal { get; set; }
        public List<int> IdsClientes { get; set; }
        public List<int> IdsUnidades { get; set; }
        public bool HasDataEmissaoInicial { get; set; }
        public bool HasDataEmissaoFinal { get; set; }

        
        private DateTime dataEmissaoInicial;

        public DateTime DataEmissaoInicial
        {
          get { return dataEmissaoInicial; }
          set { dataEmissaoInicial = DateTime.SpecifyKind(value,
                DateTimeKind.Utc); }
        }
        private DateTime dataEmissaoFinal;

        public DateTime DataEmissaoFinal
        {
          get { return dataEmissaoFinal; }
          set { dataEmissaoFinal = DateTime.SpecifyKind(value,
                DateTimeKind.Utc); }
        }
        /// <summary>
        /// When true, Descriptions shows a fixed any-unit label in place of NomesDasUnidades.
        /// </summary>
        public bool AnyUnidadeDeNegocio { get; set; }
        public string NomesDosClientes { get; set; }
        public string NomesDasUnidades { get; set; }

        /// <summary>
        /// Each key is added at most once, so Dictionary.Add never meets a duplicate. Example:
        /// Situacao 1 and Tipo 1, with no Has flag set and both values zero, give only the
        /// "Situação:", "Clientes:" and "Unidades de negócio:" entries.
        /// </summary>
        public override Dictionary<string, string> Descriptions()
        {
            var descriptions = new Dictionary<string, string>();
            switch (Situacao)
            {
                case EmAberto:
                    descriptions.Add("Situação:",
                                     "Em aberto");
                    break;
                case Recebido:
                    descriptions.Add("Situação:",
                                     "Com recebimento programado");
                    break;
                case QualquerSituacao:
                    descriptions.Add("Situação:",
                                     "Qualquer situação");
                    break;
            }
            // Titulo has no branch, so a filter on titles alone shows no Tipo entry.
            if (Tipo==Previsao)
            {
                descriptions.Add("Tipo:",
                                 "Previsão");
            }else if(Tipo==QualquerTipo)
            {
                descriptions.Add("Tipo:",
                                 "Qualquer tipo");

            }
            if (HasDataEmissaoInicial)
            {
                // In the "dd/MM/yyyy" pattern, each slash is replaced by the current culture's
                // date separator.
                descriptions.Add("Data de emissão inicial:",
                                 DataEmissaoInicial.ToString("dd/MM/yyyy"));
            }
            if (HasDataEmissaoFinal)
            {
                descriptions.Add("Data de emissão final:",
                                 DataEmissaoFinal.ToString("dd/MM/yyyy"));
            }
            if (HasDataInicial)
            {
                descriptions.Add("Data de vencimento inicial:",
                                 DataInicial.ToString("dd/MM/yyyy"));
            }
            if (HasDataFinal)
            {
                descriptions.Add("Data de vencimento final:",
                                 DataFinal.ToString("dd/MM/yyyy"));
            }
            if (HasDataRecebimentoInicial)
            {
                descriptions.Add("Data de recebimento inicial:",
                                 DataRecebimentoInicial.ToString("dd/MM/yyyy"));
            }
            if (HasDataRecebimentoFinal)
            {
                descriptions.Add("Data de recebimento final:",
                                 DataRecebimentoFinal.ToString("dd/MM/yyyy"));
            }
            if (ValorInicial > 0)
            {
                descriptions.Add("Valor inicial:",
                                 ValorInicial.Formatted());
            }
            if (ValorFinal > 0)
            {
                descriptions.Add("Valor final:",
                                 ValorFinal.Formatted());
            }
            // This is added unconditionally, so the value is whatever NomesDosClientes holds, null
            // included.
            descriptions.Add("Clientes:",
                             NomesDosClientes );
            if(AnyUnidadeDeNegocio){
                descriptions.Add("Unidades de negócio:",
                             "Qualquer unidade de negócio");

            }else
            {
                descriptions.Add("Unidades de negócio:",
                             NomesDasUnidades);
            }
            return descriptions;
        }

        /// <summary>
        /// Copies each property declared in this class. The two id lists are assigned by reference,
        /// so a later change to either list shows through both filters. Dates pass through the
        /// setters again, which keeps them Utc.
        /// </summary>
        public static void Copia(FiltroContasAReceberDTO origem, 
            FiltroContasAReceberDTO destino)
        {
            destino.AnyUnidadeDeNegocio= origem.AnyUnidadeDeNegocio;
            destino.DataEmissaoFinal= origem.DataEmissaoFinal;
            destino.DataEmissaoInicial= origem.DataEmissaoInicial;
            destino.DataFinal= origem.DataFinal;
            destino.DataInicial= origem.DataInicial;
            destino.DataRecebimentoFinal= origem.DataRecebimentoFinal;
            destino.DataRecebimentoInicial = origem.DataRecebimentoInicial;
            destino.HasDataEmissaoFinal= origem.HasDataEmissaoFinal;
            destino.HasDataEmissaoInicial= origem.HasDataEmissaoInicial;
            destino.HasDataFinal = origem.HasDataFinal;
            destino.HasDataInicial = origem.HasDataInicial;
            destino.HasDataRecebimentoFinal = origem.HasDataRecebimentoFinal;
            destino.HasDataRecebimentoInicial = origem.HasDataRecebimentoInicial;
            destino.IdEmpresa = origem.IdEmpresa;
            destino.IdsClientes = origem.IdsClientes;
            destino.IdsUnidades = origem.IdsUnidades;
            destino.NomesDasUnidades = origem.NomesDasUnidades;
            destino.NomesDosClientes = origem.NomesDosClientes;
            destino.Situacao = origem.Situacao;
            destino.Tipo = origem.Tipo;
            destino.ValorFinal = origem.ValorFinal;
            destino.ValorInicial = origem.ValorInicial;
        }

        /// <summary>
        /// Returns a new filter filled by Copia, which shares IdsClientes and IdsUnidades with this
        /// one.
        /// </summary>
        public FiltroContasAReceberDTO Clona()
        {
            var clone = new FiltroContasAReceberDTO();
            Copia(this, clone);
            return clone;
        }
    }
}
