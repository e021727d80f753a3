/*
 * A planting of a crop on a plot in an agricultural year, with seed, population, yield, harvest
 * and planting-date figures, each setter notifying only on a real change. The plot, crop and
 * variety ids back lazily loaded TalhaoBO, CulturaBO and VariedadeBO objects. These are fetched
 * through the inherited repositorio on first read and cached in private fields. Changing one of
 * those ids clears its cache and notifies the matching object property and Descricao, so bound
 * views rebuild the label. Descricao builds a display label from the farm name, plot code and
 * name, crop, variety and area.
 */
using System;

namespace Domain.bo
{
    public class LavouraBO : BasicBO
    {
        /// <summary>
        /// Caches for Talhao, Cultura and Variedade. Each is filled on first read and reset to null
        /// by the setter of its id, so the next read follows the new id.
        /// </summary>
        private TalhaoBO talhao;
        private CulturaBO cultura;
        private VariedadeBO variedade;

        private Int32 idAnoAgricola;
        public Int32 IdAnoAgricola
        {
            get
            {
                return idAnoAgricola;
            }
            set
            {
                if (idAnoAgricola == value)
                {
                    return;
                }

                idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        /// <summary>
        /// Ordinal comparison is case-sensitive: a change in letter case alone notifies, while null
        /// to null does not.
        /// </summary>
        private String safra;
        public String Safra
        {
            get
            {
                return safra;
            }
            set
            {
                if (String.Equals(safra, value, StringComparison.Ordinal))
                {
                    return;
                }

                safra = value;
                OnPropertyChanged("Safra");
            }
        }

        /// <summary>
        /// Not tied to Descricao, because the label reads the farm through Talhao.Fazenda and not
        /// through this id.
        /// </summary>
        private Int32 idFazenda;
        public Int32 IdFazenda
        {
            get
            {
                return idFazenda;
            }
            set
            {
                if (idFazenda == value)
                {
                    return;
                }

                idFazenda = value;
                OnPropertyChanged("IdFazenda");
            }
        }

        /// <summary>
        /// Also notifies Talhao and Descricao, because both depend on this id. The cached talhao
        /// field is cleared, so Talhao loads the new plot on the next read.
        /// </summary>
        private Int32 idTalhao;
        /// <summary>
        /// The cache is cleared before the notifications go out, so a listener that re-reads Talhao
        /// or Descricao in its handler already gets the new plot from the repository.
        /// </summary>
        public Int32 IdTalhao
        {
            get
            {
                return idTalhao;
            }
            set
            {
                if (idTalhao == value)
                {
                    return;
                }

                idTalhao = value;
                talhao = null;
                OnPropertyChanged("Talhao");
                OnPropertyChanged("Descricao");
                OnPropertyChanged("IdTalhao");
            }
        }

        private Int32 idCentroDeCusto;
        public Int32 IdCentroDeCusto
        {
            get
            {
                return idCentroDeCusto;
            }
            set
            {
                if (idCentroDeCusto == value)
                {
                    return;
                }

                idCentroDeCusto = value;
                OnPropertyChanged("IdCentroDeCusto");
            }
        }

        private Decimal area;
        /// <summary>
        /// Descricao depends on Area for both the zero check that blanks it and the area text,
        /// hence the extra notification. Decimal equality ignores scale, so 12.5 over 12.50
        /// notifies nothing.
        /// </summary>
        public Decimal Area
        {
            get
            {
                return area;
            }
            set
            {
                if (Decimal.Equals(area, value))
                {
                    return;
                }

                area = value;
                OnPropertyChanged("Descricao");
                OnPropertyChanged("Area");
            }
        }

        private Int32 ordemDePlantio;
        public Int32 OrdemDePlantio
        {
            get
            {
                return ordemDePlantio;
            }
            set
            {
                if (ordemDePlantio == value)
                {
                    return;
                }

                ordemDePlantio = value;
                OnPropertyChanged("OrdemDePlantio");
            }
        }

        private String tipoDeCultura;
        public String TipoDeCultura
        {
            get
            {
                return tipoDeCultura;
            }
            set
            {
                if (String.Equals(tipoDeCultura, value, StringComparison.Ordinal))
                {
                    return;
                }

                tipoDeCultura = value;
                OnPropertyChanged("TipoDeCultura");
            }
        }

        /// <summary>
        /// Notifies Cultura and Descricao. The cached cultura is cleared, so Cultura follows the
        /// new id.
        /// </summary>
        private Int32 idCultura;
        public Int32 IdCultura
        {
            get
            {
                return idCultura;
            }
            set
            {
                if (idCultura == value)
                {
                    return;
                }

                idCultura = value;
                // Cleared before notifying, for the same reason as in IdTalhao, so a handler that
                // reads Cultura sees the crop for the new id.
                cultura = null;
                OnPropertyChanged("Cultura");
                OnPropertyChanged("Descricao");
                OnPropertyChanged("IdCultura");
            }
        }

        private Int32? idVariedade;
        public Int32? IdVariedade
        {
            get
            {
                return idVariedade;
            }
            set
            {
                // Null to null is no change, while null to a value or a value to null notifies.
                // Once this is null, Variedade returns null without calling the repository.
                if (Nullable.Equals(idVariedade, value))
                {
                    return;
                }

                idVariedade = value;
                variedade = null;
                OnPropertyChanged("Variedade");
                OnPropertyChanged("Descricao");
                OnPropertyChanged("IdVariedade");
            }
        }

        private Int32 populacao;
        public Int32 Populacao
        {
            get
            {
                return populacao;
            }
            set
            {
                if (populacao == value)
                {
                    return;
                }

                populacao = value;
                OnPropertyChanged("Populacao");
            }
        }

        private Int32 pms;
        public Int32 Pms
        {
            get
            {
                return pms;
            }
            set
            {
                if (pms == value)
                {
                    return;
                }

                pms = value;
                OnPropertyChanged("Pms");
            }
        }

        private Int32? germinacao;
        public Int32? Germinacao
        {
            get
            {
                return germinacao;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and null as different from 0, so
                // clearing a 0 notifies.
                if (Nullable.Equals(germinacao, value))
                {
                    return;
                }

                germinacao = value;
                OnPropertyChanged("Germinacao");
            }
        }

        private Decimal coeficienteDeAjuste;
        public Decimal CoeficienteDeAjuste
        {
            get
            {
                return coeficienteDeAjuste;
            }
            set
            {
                if (Decimal.Equals(coeficienteDeAjuste, value))
                {
                    return;
                }

                coeficienteDeAjuste = value;
                OnPropertyChanged("CoeficienteDeAjuste");
            }
        }

        private Decimal quantidadeUnitariaDeSementes;
        public Decimal QuantidadeUnitariaDeSementes
        {
            get
            {
                return quantidadeUnitariaDeSementes;
            }
            set
            {
                if (Decimal.Equals(quantidadeUnitariaDeSementes, value))
                {
                    return;
                }

                quantidadeUnitariaDeSementes = value;
                OnPropertyChanged("QuantidadeUnitariaDeSementes");
            }
        }

        private Decimal quantidadeTotalDeSementes;
        public Decimal QuantidadeTotalDeSementes
        {
            get
            {
                return quantidadeTotalDeSementes;
            }
            set
            {
                if (Decimal.Equals(quantidadeTotalDeSementes, value))
                {
                    return;
                }

                quantidadeTotalDeSementes = value;
                OnPropertyChanged("QuantidadeTotalDeSementes");
            }
        }

        private Decimal produtividade;
        public Decimal Produtividade
        {
            get
            {
                return produtividade;
            }
            set
            {
                if (Decimal.Equals(produtividade, value))
                {
                    return;
                }

                produtividade = value;
                OnPropertyChanged("Produtividade");
            }
        }

        private Int32 idEmpresa;
        public Int32 IdEmpresa
        {
            get
            {
                return idEmpresa;
            }
            set
            {
                if (idEmpresa == value)
                {
                    return;
                }

                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        private Boolean situacao;
        public Boolean Situacao
        {
            get
            {
                return situacao;
            }
            set
            {
                if (situacao == value)
                {
                    return;
                }

                situacao = value;
                OnPropertyChanged("Situacao");
            }
        }

        private Decimal percentagemColhida;
        public Decimal PercentagemColhida
        {
            get
            {
                return percentagemColhida;
            }
            set
            {
                if (Decimal.Equals(percentagemColhida, value))
                {
                    return;
                }

                percentagemColhida = value;
                OnPropertyChanged("PercentagemColhida");
            }
        }

        private DateTime? dataDePlantioInicial;
        public DateTime? DataDePlantioInicial
        {
            get
            {
                return dataDePlantioInicial;
            }
            set
            {
                // Nullable.Equals over DateTime? compares ticks and ignores Kind, so only a change
                // of instant, or a change to or from null, notifies.
                if (Nullable.Equals(dataDePlantioInicial, value))
                {
                    return;
                }

                dataDePlantioInicial = value;
                OnPropertyChanged("DataDePlantioInicial");
            }
        }

        private DateTime? dataDePlantioFinal;
        public DateTime? DataDePlantioFinal
        {
            get
            {
                return dataDePlantioFinal;
            }
            set
            {
                if (Nullable.Equals(dataDePlantioFinal, value))
                {
                    return;
                }

                dataDePlantioFinal = value;
                OnPropertyChanged("DataDePlantioFinal");
            }
        }

        private DateTime? dataMedia;
        public DateTime? DataMedia
        {
            get
            {
                return dataMedia;
            }
            set
            {
                if (Nullable.Equals(dataMedia, value))
                {
                    return;
                }

                dataMedia = value;
                OnPropertyChanged("DataMedia");
            }
        }

        /// <summary>
        /// Returns the cached plot if there is one. Otherwise it asks the repository for the plot
        /// with IdTalhao and hands it this object's repository before caching it.
        /// </summary>
        public TalhaoBO Talhao
        {
            get
            {
                if (talhao != null)
                    return talhao;

                try
                {
                    talhao = repositorio.Talhoes.ConsultaTalhao(IdTalhao);
                    talhao.Repositorio = repositorio;
                    return talhao;
                }
                catch (Exception)
                {
                    // Any failure in the lookup, including the NullReferenceException raised when
                    // the repository returns null, is replaced by this exception, which carries no
                    // inner exception. The cache then holds null, so the next read tries the
                    // lookup again.
                    throw new Exception("Talhao não encontrado!");
                }
            }
        }

        /// <summary>
        /// Same lazy pattern as Talhao, keyed by IdCultura, with a failed lookup leaving the cache
        /// empty for a retry.
        /// </summary>
        public CulturaBO Cultura
        {
            get
            {
                if (cultura != null)
                    return cultura;

                try
                {
                    cultura = repositorio.Culturas.ConsultaCultura(IdCultura);
                    cultura.Repositorio = repositorio;
                    return cultura;
                }
                catch (Exception)
                {
                    throw new Exception("Cultura não encontrada!");
                }
            }
        }

        public VariedadeBO Variedade
        {
            get
            {
                if (variedade != null)
                    return variedade;

                // A null id returns before the repository is called, so a planting without a
                // variety gets null rather than an exception, and Descricao relies on that.
                if (IdVariedade == null)
                    return null;

                try
                {
                    variedade = repositorio.Variedades.ConsultaVariedade(IdVariedade.Value);
                    variedade.Repositorio = repositorio;
                    return variedade;
                }
                catch (Exception)
                {
                    throw new Exception("Variedade não encontrada!");
                }
            }
        }

        /// <summary>
        /// Talhao is read before the area check, so a plot that can't be loaded throws even when
        /// Area is 0 and the label would be empty. Cultura and Variedade are loaded only when Area
        /// is nonzero.
        /// </summary>
        public String Descricao
        {
            get
            {
                // The farm name is trimmed and uppercased before matching, so the prefixes below
                // match in any case. For example, "Fazenda Boa Vista" becomes "FAZENDA BOA VISTA"
                // and then "BOA VISTA".
                var fazenda = string.IsNullOrEmpty(Talhao.Fazenda.Nome) ? string.Empty : Talhao.Fazenda.Nome.Trim().ToUpper();
                if (!string.IsNullOrEmpty(fazenda))
                {
                    // Replace removes every occurrence wherever it sits in the name. The Trim that
                    // follows drops the space left where a leading prefix was removed.
                    fazenda = fazenda.Replace("FAZENDA", string.Empty);
                    fazenda = fazenda.Replace("FAZ.", string.Empty);
                    fazenda = fazenda.Replace("FAZ ", string.Empty);
                    fazenda = fazenda.Trim();
                }

                // Code and name are trimmed and uppercased the same way, so the code is found
                // inside the name whatever its original case.
                var codigo = string.IsNullOrEmpty(Talhao.Codigo) ? string.Empty : Talhao.Codigo.Trim().ToUpper();
                var nome = string.IsNullOrEmpty(Talhao.Nome) ? string.Empty : Talhao.Nome.Trim().ToUpper();
                if (!string.IsNullOrEmpty(nome))
                {
                    // Removes the plot code repeated inside the name, so code "T01" and name "T01
                    // - Soja" give "SOJA". An empty code is skipped, since Replace would throw
                    // on it.
                    if (!string.IsNullOrEmpty(codigo))
                        nome = nome.Replace(codigo, string.Empty);
                    // Removes every dash, not only the separator after the code.
                    nome = nome.Replace("-", string.Empty);
                    nome = nome.Trim();
                }

                // If nothing is left of the name, the plot shows as the code alone. Otherwise code
                // and cleaned name are joined by one space, e.g. "T01 SOJA".
                var talhao = (string.IsNullOrEmpty(nome)) ? codigo : string.Format("{0} {1}", codigo, nome);

                // A zero area blanks the whole label. For example, farm "BOA VISTA", plot "T01
                // SOJA", crop "Milho", no variety and area 12.5 give "BOA VISTA - T01 SOJA - Milho
                // - 12,5 ha". The crop name keeps its own case, and a missing variety leaves two
                // spaces. The area text follows the current culture, and any dot becomes a comma,
                // so it reads 12,5 either way.
                if (Area != 0)
                    return fazenda + " - " + talhao + " - " + Cultura.Nome + " " + (Variedade == null ? string.Empty : Variedade.Nome) + " - " + (Area + " ha").Replace(".",",");

                return string.Empty;
            }
        }
    }
}
